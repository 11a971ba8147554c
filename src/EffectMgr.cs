/*
 * Owns every Effect instance. PreLoad builds the per-row counts from the effect table up front,
 * and GetPool reuses an inactive effect with the same Name or instantiates a new one. Play shows
 * either one effect or, for Direction rows, a timed row of them from a coroutine. Effects return
 * themselves through AddPool, which only hides them. Stop hides all active effects and cancels
 * pending rows, while Clear destroys every instance and empties the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EffectMgr : SingletonMono<EffectMgr> {
  // list
  private List<Effect> m_effectList = new List<Effect>();

  // Functions
  public void AddPool(Effect effect) {
    effect.Clear();
  }

  public Effect GetPool(TableEffect.Param effectData) {
    Effect effect = null;
    for(int i = 0; i < m_effectList.Count; i++) {
      effect = m_effectList[i];
      // Pools are keyed by Name, so each table row has its own pool. When none is free, a new
      // instance is added and the list grows without limit.
      if(!effect.IsActive() &&
         effect.EffectData.Name.Equals(effectData.Name)) {
        effect.Clear();

        return effect;
      }
    }

    return CreateEffect(effectData);
  }

  public void PreLoad() {
    foreach(var param in SingletonMono<TableMgr>.Instance.m_tableEffect.m_list) {
      if(param == null)
        continue;

      for(int i = 0; i < param.PreLoad; i++) {
        this.CreateEffect(param);
      }
    }
  }

  public void Clear() {
    StopAllCoroutines();

    for(int i = 0; i < m_effectList.Count; i++) {
      Effect effect = m_effectList[i];
      if(effect != null) {
        Destroy(effect.gameObject);
      }
    }
    m_effectList.Clear();
  }

  private Effect CreateEffect(TableEffect.Param effectData) {
    if(effectData == null) {
      return null;
    }
    UnityEngine.Object prefab = SingletonMono<AssetBundleMgr>.Instance.Load(effectData.Prefab, typeof(GameObject));
    if(prefab == null) {
      return null;
    }
    GameObject obj = Instantiate(prefab) as GameObject;
    if(obj == null) {
      return null;
    }
    
    Effect effect = obj.GetComponent<Effect>();
    // If Create fails or the component is missing, the instance is destroyed instead of listed.
    if(effect != null && effect.Create(effectData)) {
      effect.gameObject.transform.parent = gameObject.transform;
      m_effectList.Add(effect);
    } else {
      Destroy(obj);
      return null;
    }

    return effect;
  }

  public void Play(TableEffect.Param effectData, Vector3 pos, Transform tmOwner) {
    // IsOwnerRot makes the effect face the owner's rotation; otherwise it keeps the rotation its
    // prefab had at Create.
    if(effectData.MultiType == Effect.EMultiType.None) {
      Effect effect = GetPool(effectData);
      if(effect != null) {
        if(effectData.IsOwnerRot){
          effect.Play(pos, tmOwner.rotation);
        }else{
          effect.Play(pos);
        }
      }
    } else if(effectData.MultiType == Effect.EMultiType.Direction) {
      StartCoroutine(PlayMulti(effectData, pos, tmOwner));
    }
  }

  public void Stop() {
    StopAllCoroutines();

    for(int i = 0; i < m_effectList.Count; i++) {
      Effect effect = m_effectList[i];
      if(effect.IsActive()) {
        AddPool(effect);
      }
    }
  }

  public void TimeScale(float timeScale) {
    for(int i = 0; i < m_effectList.Count; i++) {
      Effect effect = m_effectList[i];
      if(effect.IsActive()) {
        effect.TimeScale(timeScale);
      }
    }
  }

  IEnumerator PlayMulti(TableEffect.Param effectData, Vector3 pos, Transform tmOwner) {
    for(int i = 0; i < effectData.Multi; i++) {
      Effect effect = this.GetPool(effectData);
      if(effect != null) {
        // Copies step one unit along the owner's forward per index. With Multi 3 they appear at
        // pos, pos + forward and pos + 2 × forward, MultiDelay seconds apart in Unity's scaled
        // time, with no wait after the last.
        Vector3 spawnPos = pos + tmOwner.forward * i;
        if(effectData.IsOwnerRot){
          effect.Play(spawnPos, tmOwner.rotation);
        }else{
          effect.Play(spawnPos);
        }
      }
      if(i < effectData.Multi - 1) {
        yield return new WaitForSeconds(effectData.MultiDelay);
      }
    }

    yield return null;
  }

  private void Update() {
  }
}
