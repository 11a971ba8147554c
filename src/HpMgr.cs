/*
 * Gives units pooled health bars. Play maps a Player to type 1 and a Monster to type 2. It takes a
 * free bar of that type or builds one from the GuiHpPlayer or GuiHpEnemy prefab, starts it on the
 * unit and returns it to the caller. Stop halts every active bar.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HpMgr : SingletonMono<HpMgr> {
  // Variables
  private List<GuiHp> m_hpList = new List<GuiHp>();

  public GuiHp Play(Unit unit) {
    int type = 0;
    if(unit.GetComponent<Player>() != null) {
      type = 1;
    } else if(unit.GetComponent<Monster>() != null) {
      type = 2;
    } else {
      return null;
    }
    
    GuiHp guiHp = this.GetPool(type);
    if(guiHp == null) {
      return null;
    }

    guiHp.Play(unit);

    return guiHp;
  }

  public void Stop() {
    for(int i = 0; i < m_hpList.Count; i++) {
      GuiHp hp = m_hpList[i];
      if(hp.gameObject.activeSelf) {
        hp.Stop();
      }
    }
  }

  private GuiHp GetPool(int type) {
    for(int i = 0; i < m_hpList.Count; i++) {
      GuiHp pooled = m_hpList[i];
      if(!pooled.gameObject.activeSelf && pooled.Type == type) {
        return pooled;
      }
    }

    GameObject preload = null;
    if(type == 1) {
      preload = SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiHpPlayer", typeof(GameObject)) as GameObject;
    } else if(type == 2) {
      preload = SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiHpEnemy", typeof(GameObject)) as GameObject;
    }

    if(preload == null) {
      return null;
    }

    GameObject obj = GameObject.Instantiate(preload);
    
    if(obj == null) {
      return null;
    }

    obj.SetActive(false);
    obj.transform.parent = gameObject.transform;
    // Assigning transform.parent keeps the world transform, so the prefab's local rotation and
    // scale are copied back to undo the change relative to this manager.
    obj.transform.localRotation = preload.transform.localRotation;
    obj.transform.localScale = preload.transform.localScale;
    
    GuiHp hp = obj.GetComponent<GuiHp>();
    if(hp != null) {
      m_hpList.Add(hp);
    }
    return hp;
  }
}
