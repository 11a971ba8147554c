/*
 * Drives a WeaponTrail. Enabling the object restarts the trail with the time values cached in
 * Awake, and disabling it fades the trail out. LateUpdate advances the trail in small fixed steps
 * of game time.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(WeaponTrail))]
[AddComponentMenu("Game/Trail")]
public class Trail : MonoBehaviour {
  // Variables
  private WeaponTrail m_trail;
	private float m_tempT;
	private float m_trailTime;
	private float m_desiredTime;
	protected float m_animationIncrement = 0.003f;

  [SerializeField]
	private float m_fadeInTime = 0.4f;
  [SerializeField]
	private float m_fadeOutTime = 0.5f;

  // Functions
	public void Awake() {
		m_trail = GetComponent<WeaponTrail>();

    if(m_trail != null) {
		  m_trailTime = m_trail.time;
		  m_desiredTime = m_trail.desiredTime;
    }
	}
	
	public void Start() {
	}
	
  public void OnEnable() {
		StartTrail();
	}
	
	public void OnDisable() {
		EndTrail();
	}
	
	public void StartTrail() {
    if(m_trail == null) {
      return;
    }
    
		m_trail.SetTime(m_trailTime, m_desiredTime, 1.0f);
		m_trail.StartTrail(m_desiredTime, m_fadeInTime);
	}
	
	public void EndTrail() {
    if(m_trail == null) {
      return;
    }

		m_trail.FadeOut(m_fadeOutTime);
	}
	
	public void ClearTrail() {
    if(m_trail == null) {
      return;
    }

		m_trail.ClearTrail();
	}
	
	public void LateUpdate() {
    if(m_trail == null) {
      return;
    }

    float deltatime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
		// The step is the Game delta times Unity's time scale, capped at 0.066 s, so one frame
		// does at most about 22 increments of 0.003.
		float timeDelta = Mathf.Clamp(deltatime * Time.timeScale, 0.0f, 0.066f);
		if(timeDelta > 0.0f) {
			// Store old time and subtract it from the new one
			while (m_tempT < timeDelta) {
				m_tempT += m_animationIncrement;
				if (m_trail.time > 0.0f) {
					m_trail.Itterate(Time.time - timeDelta + m_tempT);
				} else {
					m_trail.ClearTrail();
				}
			}
			// Overshoot carries to the next frame: a 0.01 s frame runs four increments to 0.012
			// and keeps 0.002.
			m_tempT -= timeDelta;
			if (m_trail.time > 0.0f) {
				m_trail.UpdateTrail(Time.time, timeDelta);
			}
		}
	}
}
