/*
 * Shows a pooled miss popup over a unit. Play sorts the unit into type 1 if it has a Player
 * component or type 2 if it has a Monster. GetPool returns an inactive popup of that type, or
 * instantiates a new one under this manager, and the popup's own Play runs it. Stop calls Stop on
 * every popup whose GameObject is still active. A unit with neither component gets nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DamageMissMgr : SingletonMono<DamageMissMgr> {
  // Variables
  private List<GuiDamageCritical> m_damageList = new List<GuiDamageCritical>();

  // Functions
  public void Play(Unit unit) {
    int type = 0;
    // Player is checked first, so a unit carrying both components is treated as type 1.
    if(unit.GetComponent<Player>() != null) {
      type = 1;
    } else if(unit.GetComponent<Monster>() != null) {
      type = 2;
    } else {
      return;
    }

    GuiDamageCritical guiDamage = this.GetPool(type);
    if(guiDamage == null) {
      return;
    }

    guiDamage.Play(unit);
  }

  public void Stop() {
    for(int i = 0; i < m_damageList.Count; i++) {
      GuiDamageCritical damage = m_damageList[i];
      if(damage.gameObject.activeSelf) {
        damage.Stop();
      }
    }
  }

  private void AddPool(GuiDamageCritical damage) {
    damage.gameObject.SetActive(false);
  }

  private GuiDamageCritical GetPool(int type) {
    for(int i = 0; i < m_damageList.Count; i++) {
      GuiDamageCritical damage = m_damageList[i];
      if(!damage.gameObject.activeSelf && damage.Type == type) {
        return damage;
      }
    }

    GameObject obj = null;
    if(type == 1) {
      obj = Instantiate(SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiDamageMiss", typeof(GameObject))) as GameObject;
    } else if(type == 2) {
      obj = Instantiate(SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiDamageMiss", typeof(GameObject))) as GameObject;
    }

    if(obj == null) {
      return null;
    }

    obj.SetActive(false);
    obj.transform.parent = gameObject.transform;
    
    GuiDamageCritical guiDamage = obj.GetComponent<GuiDamageCritical>();
    if(guiDamage != null) {
      m_damageList.Add(guiDamage);
    }
    return guiDamage;
  }
}
