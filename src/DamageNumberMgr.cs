/*
 * Shows pooled damage numbers over units, with the same flow as the miss popups. Play picks type 1
 * for a Player and type 2 for a Monster, and GetPool reuses or creates a GuiDamageNumber. The
 * number's Play then receives the unit and the damage value. Stop halts every active number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DamageNumberMgr : SingletonMono<DamageNumberMgr> {
  // Variables
  private List<GuiDamageNumber> m_damageNumberList = new List<GuiDamageNumber>();

  // Functions
  public void Play(Unit unit, int damage) {
    int type = 0;
    if(unit.GetComponent<Player>() != null) {
      type = 1;
    } else if(unit.GetComponent<Monster>() != null) {
      type = 2;
    } else {
      return;
    }

    GuiDamageNumber guiDamageNumber = this.GetPool(type);
    if(guiDamageNumber == null) {
      return;
    }

    guiDamageNumber.Play(unit, damage);
  }

  public void Stop() {
    for(int i = 0; i < m_damageNumberList.Count; i++) {
      GuiDamageNumber damageNumber = m_damageNumberList[i];
      if(damageNumber.gameObject.activeSelf) {
        damageNumber.Stop();
      }
    }
  }

  private void AddPool(GuiDamageNumber damage) {
    damage.gameObject.SetActive(false);
  }

  /// <summary>
  /// A number is free while its GameObject is inactive, and it is reused only when its Type equals
  /// the requested one. So the Type reported by each prefab's component decides which pool that
  /// instance joins.
  /// </summary>
  private GuiDamageNumber GetPool(int type) {
    for(int i = 0; i < m_damageNumberList.Count; i++) {
      GuiDamageNumber pooled = m_damageNumberList[i];
      if(!pooled.gameObject.activeSelf && pooled.Type == type) {
        return pooled;
      }
    }

    GameObject obj = null;
    // Players get the GuiDamageNumber1 prefab and monsters get the GuiDamageNumber one.
    if(type == 1) {
      obj = Instantiate(SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiDamageNumber1", typeof(GameObject))) as GameObject;
    } else if(type == 2) {
      obj = Instantiate(SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiDamageNumber", typeof(GameObject))) as GameObject;
    }

    if(obj == null) {
      return null;
    }

    obj.SetActive(false);
    obj.transform.parent = gameObject.transform;
    
    GuiDamageNumber damageNumber = obj.GetComponent<GuiDamageNumber>();
    if(damageNumber != null) {
      m_damageNumberList.Add(damageNumber);
    }
    return damageNumber;
  }
}
