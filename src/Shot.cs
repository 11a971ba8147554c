/*
 * A pooled projectile configured by a TableShot row. ShotMgr calls Create once to bind the row,
 * then one of the Play overloads aims the shot at a fixed point or at a target unit. Each frame,
 * Update moves it in a straight line or homing, and after LifeTime seconds of game time it returns
 * itself to ShotMgr. OnTriggerEnter filters hits, spawns the hit effect and sound, and spends the
 * shot's hit count.
 */
using UnityEngine;
using System;

public class Shot : MonoBehaviour {
  public enum EType : int {
    Line,
    Homing,
  }
  // Variables
  private Unit m_owner = null;
  private Unit m_targetUnit = null;
  private TableShot.Param m_shotData = null;
  private float m_time = 0f;
  private string m_attackName = System.String.Empty;

  private int m_hp = 0;

  // Property
  public Unit Owner {
    get { return m_owner; }
  }

  public Unit TargetUnit {
    get { return m_targetUnit; }
  }

  public string AttackName {
    get { return m_attackName; }
  }

  public TableShot.Param ShotData {
    get { return m_shotData; }
  }

  // Functions
  public bool IsActive() {
    return gameObject.activeSelf;
  }

  public void Clear() {
    gameObject.SetActive(false);

    m_time = 0f;
  }

  public bool Create(TableShot.Param shotData) {
    Clear();
    
    m_shotData = shotData;

    return true;
  }

  public void Destroy() {
  }

  public void Play(Unit owner, Vector3 pos, Vector3 targetPos) {
    m_owner = owner;
    m_attackName = owner.AttackName;
    m_targetUnit = null;

    gameObject.SetActive(true);

    gameObject.transform.position = pos;
    // A fixed-point shot has no target unit, so any hit that passes the faction check counts.
    gameObject.transform.forward = (targetPos - gameObject.transform.position).normalized;

    m_time = 0f;

    // Regist number shot hitting
    m_hp = m_shotData.Life;
  }

  public void Play(Unit owner, Vector3 pos, Unit targetUnit) {
    // A dead or ended target makes this overload return without activating the shot.
    if(targetUnit == null ||
       targetUnit.State == Unit.EState.Death ||
       targetUnit.State == Unit.EState.End) {
      return;
    }
    
    m_owner = owner;
    m_attackName = owner.AttackName;
    m_targetUnit = targetUnit;

    gameObject.SetActive(true);

    gameObject.transform.position = pos;
    gameObject.transform.forward = (targetUnit.Collider.transform.position - gameObject.transform.position).normalized;

    m_time = 0f;

    // Regist number shot hitting
    m_hp = m_shotData.Life;
  }

  public void Stop() {
    SingletonMono<ShotMgr>.Instance.AddPool(this);
  }

  public void TimeScale(float timeScale)
  {
    ParticleSystem[] arrParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
    foreach(var particleSystem in arrParticleSystems)
    {
      particleSystem.playbackSpeed = timeScale;
    }
  }

  private void Update() {
    if(m_shotData == null)
      return;

    // Unknown types fall back to straight-line movement.
    switch(m_shotData.Type) {
      case EType.Line:
        UpdateLine();
        break;
      case EType.Homing:
        UpdateHoming();
        break;
      default:
        UpdateLine();
        break;
    }

    if(m_time > m_shotData.LifeTime) {
      Stop();
    }
    
    float fTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
    // Time is counted with the Game delta from TimeMgr, the same delta UpdateLine and UpdateHoming
    // use for movement.
    m_time += fTime;
  }

  private void UpdateLine() {
    float fTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
    transform.position += transform.forward * m_shotData.Speed * fTime;
  }

  private void UpdateHoming() {
    if(m_targetUnit == null) {
      return;
    }
    // Only the End state stops a homing shot early; a target in Death is still chased.
    if(m_targetUnit.State == Unit.EState.End) {
      Stop();
      return;
    }

    float fTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");

    // Re-aiming is skipped when the shot sits exactly on the target, where the direction would be
    // a zero vector.
    if(m_targetUnit.Collider.transform.position != gameObject.transform.position) {
      transform.forward = (m_targetUnit.Collider.transform.position - gameObject.transform.position).normalized;
    }
    transform.position += transform.forward * m_shotData.Speed * fTime;
  }

  void OnTriggerEnter(Collider other) {
    // Shots never hit their own side. A Player's shot ignores colliders under any Player, and a
    // Monster's shot ignores colliders under any Monster.
    Player player = m_owner.GetComponent<Player>();
    if(player != null) {
      Player comparePlayer = other.transform.GetComponentInParent<Player>();
  
      if(comparePlayer != null) {
        return;
      }
    }

    Monster monster = m_owner.GetComponent<Monster>();
    if(monster != null) {
      Monster compareMonster = other.transform.GetComponentInParent<Monster>();
      if(compareMonster != null) {
        return;
      }
    }

    // With a target unit, only colliders belonging to that exact unit count as hits.
    if(m_targetUnit != null) {
      if(m_targetUnit.GetComponent<Player>()) {
        Player comparePlayer = other.transform.GetComponentInParent<Player>();

        if(m_targetUnit != comparePlayer) {
          return;
        }
      } else if(m_targetUnit.GetComponent<Monster>()) {
        Monster compareMonster = other.transform.GetComponentInParent<Monster>();

        if(m_targetUnit != compareMonster) {
          return;
        }
      }
    }
    
    // Effect
    if(!string.IsNullOrEmpty(m_shotData.HitEffect)) {
      TableEffect.Param effectParam = SingletonMono<TableMgr>.Instance.m_tableEffect.FindEffect(m_shotData.HitEffect);
      if(effectParam != null) {
        SingletonMono<EffectMgr>.Instance.Play(effectParam, this.transform.position, this.transform);
      }
    }
    
    // Sound
    if(!string.IsNullOrEmpty(m_shotData.HitSound)) {
      SingletonMono<SoundMgr>.Instance.Play(m_shotData.HitSound);
    }

    // Life
    if(m_shotData.Life > 0) {
      if(m_hp > 0) {
        m_hp -= 1;
      }

      if(m_hp <= 0) {
        Stop();
      }
    }
  }
}
