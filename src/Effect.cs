/*
 * A pooled visual effect driven by a TableEffect row. EffectMgr calls Create once to bind the row
 * and remember the prefab's local rotation and scale. Play then positions, rotates and shows the
 * effect and plays its sound. Update counts game time from TimeMgr, grows the scale for splash
 * effects, and hands the effect back to EffectMgr once LifeTime has passed, where Clear hides it.
 */
using UnityEngine;
using System;

public class Effect : MonoBehaviour {
  public enum EMultiType {
    None,
    Direction,
  }

  // Variables
  private TableEffect.Param m_effectData = null;
  private float m_time = 0f;
  [SerializeField]
  private bool m_randomRot = false;
  [SerializeField]
  private bool m_isSplash = false;
  [SerializeField]
  private Vector2 m_splashSpeed = Vector2.one;
  private Quaternion m_originRot = Quaternion.identity;
  private Vector3 m_originScale = Vector3.one;

  // Property
  public TableEffect.Param EffectData {
    get { return m_effectData; }
  }

  // Functions
  public bool IsActive() {
    return gameObject.activeSelf;
  }

  private void Awake() {
  }

  public void Clear() {
    gameObject.SetActive(false);

    m_time = 0f;
  }

  public bool Create(TableEffect.Param effectData) {
    Clear();

    m_effectData = effectData;
    // These captured values are restored at the start of every Play, so scale grown by a splash in
    // one run does not carry into the next.
    m_originRot = transform.localRotation;
    m_originScale = transform.localScale;

    return true;
  }

  public void Destroy() {
  }

  public void Play(Vector3 pos) {
    Play(pos, m_originRot);
  }

  public void Play(Vector3 pos, Quaternion rot) {
    transform.localRotation = m_originRot;
    transform.localScale = m_originScale;

    gameObject.SetActive(true);

    gameObject.transform.position = pos;

    if(m_randomRot) {
      Quaternion temp = gameObject.transform.rotation;
      // Only the x, y and z components are taken from random rotations; w stays from the current
      // rotation.
      temp.x = UnityEngine.Random.rotation.x;
      temp.y = UnityEngine.Random.rotation.y;
      temp.z = UnityEngine.Random.rotation.z;
      gameObject.transform.rotation = temp;
    } else {
      gameObject.transform.rotation = rot;
    }

    if(!string.IsNullOrEmpty(m_effectData.Sound)) {
      SingletonMono<SoundMgr>.Instance.Play(m_effectData.Sound);
    }

    m_time = 0f;
  }

  public void Stop() {
    SingletonMono<EffectMgr>.Instance.AddPool(this);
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
    if(m_effectData == null) {
      return;
    }

    if(m_time > m_effectData.LifeTime) {
      Stop();
    }

    float fTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
    if(m_isSplash)
    {
    	Vector3 scale = transform.localScale;
    	// Example: m_splashSpeed (1, -2) with a 0.1 s step adds 0.1 to x and takes 0.2 from y. y
    	// is held at 0, so a negative speed cannot flip it.
    	scale.x += m_splashSpeed.x * fTime;
    	scale.y += m_splashSpeed.y * fTime;
    	if(scale.y < 0)
    	{
    		scale.y = 0;
    	}
    	transform.localScale = scale;
    }
    m_time += fTime;
  }
}
