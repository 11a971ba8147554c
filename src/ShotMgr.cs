/*
 * Owns every Shot instance and fires bursts of them. PreLoad builds the per-row counts from the
 * shot table, and GetPool reuses an inactive shot with the same Name or instantiates a new one.
 * Each Play overload starts a coroutine that fires Multi shots MultiDelay seconds apart. Shots
 * return through AddPool, which only hides them. Stop cancels pending bursts and hides active
 * shots, while Clear destroys them all.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShotMgr : SingletonMono<ShotMgr> {
  // list
  private List<Shot> m_shotList = new List<Shot>();

  // Functions
  public void AddPool(Shot shot) {
    shot.Clear();
  }

  public Shot GetPool(TableShot.Param shotData) {
    Shot shot = null;
    for(int i = 0; i < m_shotList.Count; i++) {
      shot = m_shotList[i];
      if(!shot.IsActive() && shot.ShotData.Name.Equals(shotData.Name)) {
        shot.Clear();

        return shot;
      }
    }

    return CreateShot(shotData);
  }

  public void PreLoad() {
    foreach(var param in SingletonMono<TableMgr>.Instance.m_tableShot.m_list) {
      if(param == null)
        continue;

      for(int i = 0; i < param.PreLoad; i++) {
        this.CreateShot(param);
      }
    }
  }

  public void Clear() {
    StopAllCoroutines();

    for(int i = 0; i < m_shotList.Count; i++) {
      Shot shot = m_shotList[i];
      if(shot != null) {
        Destroy(shot.gameObject);
      }
    }
    m_shotList.Clear();
  }

  private Shot CreateShot(TableShot.Param shotData) {
    if(shotData == null) {
      return null;
    }
    UnityEngine.Object prefab = SingletonMono<AssetBundleMgr>.Instance.Load(shotData.Prefab, typeof(GameObject));
    if(prefab == null) {
      return null;
    }
    GameObject obj = Instantiate(prefab) as GameObject;
    if(obj == null) {
      return null;
    }
    
    Shot shot = obj.GetComponent<Shot>();
    if(shot != null && shot.Create(shotData)) {
      shot.gameObject.transform.parent = gameObject.transform;
      m_shotList.Add(shot);
    } else {
      Destroy(obj);
      return null;
    }

    return shot;
  }

  public void Play(TableShot.Param shotData, Unit owner, Vector3 startPos, Vector3 pos) {
    StartCoroutine(PlayMulti(shotData, owner, startPos, pos));
  }

  public void Play(TableShot.Param shotData, Unit owner, Vector3 startPos, Unit targetUnit) {
    // A dead or ended target is rejected here before any coroutine starts; later shots in a burst
    // check the target again in Shot.Play.
    if(targetUnit == null ||
       targetUnit.State == Unit.EState.Death ||
       targetUnit.State == Unit.EState.End) {
      return;
    }
    StartCoroutine(PlayMulti(shotData, owner, startPos, targetUnit));
  }

  public void Stop() {
    StopAllCoroutines();

    for(int i = 0; i < m_shotList.Count; i++) {
      Shot shot = m_shotList[i];
      if(shot.IsActive()) {
        AddPool(shot);
      }
    }
  }

  public void TimeScale(float timeScale) {
    for(int i = 0; i < m_shotList.Count; i++) {
      Shot shot = m_shotList[i];
      if(shot.IsActive()) {
        shot.TimeScale(timeScale);
      }
    }
  }

  IEnumerator PlayMulti(TableShot.Param shotData, Unit owner, Vector3 startPos, Vector3 pos) {
    Vector3 _startPos = Vector3.zero;
    Vector3 _targetPos = Vector3.zero;
    // Each shot starts at a random x and z within a square of side RandomSpawnSize centred on
    // startPos, keeping startPos.y. RandomSpawnSize 4 gives offsets from -2 to 2.
    float randomSpawnSizeHalf = shotData.RandomSpawnSize / 2f;
    for(int i = 0; i < shotData.Multi; i++) {
      Shot shot = this.GetPool(shotData);
      if(shot != null) {
        _startPos.x = UnityEngine.Random.Range(startPos.x - randomSpawnSizeHalf, startPos.x + randomSpawnSizeHalf);
        _startPos.z = UnityEngine.Random.Range(startPos.z - randomSpawnSizeHalf, startPos.z + randomSpawnSizeHalf);
        _startPos.y = startPos.y;
        // The target keeps the shot's own x and z and takes only the height of pos, so every shot
        // flies straight up or down. From y 10 toward pos.y 0, each shot falls vertically.
        _targetPos.x = _startPos.x;
        _targetPos.z = _startPos.z;
        _targetPos.y = pos.y;
        shot.Play(owner, _startPos, _targetPos);
      }
      // There is no wait after the last shot. Multi 3 with MultiDelay 0.2 fires at 0, 0.2 and 0.4
      // seconds of Unity's scaled time, and Multi 0 fires nothing.
      if(i < shotData.Multi - 1) {
        yield return new WaitForSeconds(shotData.MultiDelay);
      }
    }

    yield return null;
  }

  IEnumerator PlayMulti(TableShot.Param shotData, Unit owner, Vector3 startPos, Unit targetUnit) {
    Vector3 _startPos = Vector3.zero;
    // Starts are scattered the same way, but each shot aims at the target unit's collider instead
    // of straight down.
    float randomSpawnSizeHalf = shotData.RandomSpawnSize / 2f;
    for(int i = 0; i < shotData.Multi; i++) {
      Shot shot = this.GetPool(shotData);
      if(shot != null) {
        _startPos.x = UnityEngine.Random.Range(startPos.x - randomSpawnSizeHalf, startPos.x + randomSpawnSizeHalf);
        _startPos.z = UnityEngine.Random.Range(startPos.z - randomSpawnSizeHalf, startPos.z + randomSpawnSizeHalf);
        _startPos.y = startPos.y;
        shot.Play(owner, _startPos, targetUnit);
      }

      if(i < shotData.Multi - 1) {
        yield return new WaitForSeconds(shotData.MultiDelay);
      }
    }

    yield return null;
  }
}
