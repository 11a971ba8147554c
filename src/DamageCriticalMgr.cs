/*
 * Plays critical-damage popups over units from a pool of GuiDamageCritical objects. Play picks
 * type 1 for a Player and type 2 for a Monster, and ignores any other unit. GetPool then reuses an
 * inactive pooled popup of that type, or creates a new one from the asset bundle prefab, parents
 * it under this object and adds it to the list. An inactive GameObject counts as free, and Stop
 * halts every active popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageCriticalMgr : SingletonMono<DamageCriticalMgr> {
    List<GuiDamageCritical> m_damageList = new List<GuiDamageCritical>();

    public void Play(Unit unit) {
        int type = 0;
        
        if (unit.GetComponent<Player>() != null) {
            type = 1;
        }
        else if (unit.GetComponent<Monster>() != null) {
            type = 2;
        }
        else {
            return;
        }

        // GetPool returns null when the prefab fails to load or lacks the component, and then
        // nothing is shown.
        GuiDamageCritical damage = GetPool(type);
        if(damage == null) 
            return;

        damage.Play(unit);
    }

    public void Stop() {
        for (int i = 0; i < m_damageList.Count; ++i) {
            var damage = m_damageList[i];
            if (damage.gameObject.activeSelf) {
                damage.Stop();
            }
        }
    }

    /// <summary>
    /// Returning a popup to the pool only means deactivating it, because GetPool treats inactive
    /// objects as free.
    /// </summary>
    void AddPool(GuiDamageCritical damage) {
        damage.gameObject.SetActive(false);
    }

    GuiDamageCritical GetPool(int type) {
        for (int i=0; i < m_damageList.Count; ++i) {
            var damage = m_damageList[i];
            if (!damage.gameObject.activeSelf) {
                if (damage.Type == type)
                    return damage;
            }
        }

        GameObject obj = null;
        // Both types currently load the same prefab path.
        if (type == 1) {
            obj = Instantiate(SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiDamageCritical", typeof(GameObject))) as GameObject;
        }
        else if (type == 2) {
            obj = Instantiate(SingletonMono<AssetBundleMgr>.Instance.Load("Gui/GuiDamageCritical", typeof(GameObject))) as GameObject;
        }
        
        if (obj == null) 
            return null;

        // A new popup starts inactive, so it stays free until Play activates it.
        obj.SetActive(false);
        obj.transform.parent = gameObject.transform;

        GuiDamageCritical script = obj.GetComponent<GuiDamageCritical>();
        // Only objects that carry the component join the pool.
        if (script != null) {
            m_damageList.Add(script);
        }
        return script;
    }
}
