/*
 * Each frame the main camera is placed at the player's position plus an offset, and an optional
 * random shake is added on top. ShakePlay sets up a shake with a delay, a duration and a strength,
 * all counted in TimeMgr's "Game" delta time. The shake ends when the duration runs out or
 * ShakeStop zeroes the amount. The camera does not move until SetPlayer supplies a player.
 */
using UnityEngine;

public class CameraMgr : SingletonMono<CameraMgr> {

	Vector3 m_cameraOffset = Vector3.zero;
	public Vector3 CameraOffset {
		set { m_cameraOffset = value; }
	}
	float m_shakeStartTime;
	float m_shakeLifeTime;
	float m_shakeAmount;

	public void ShakePlay(float startTime, float lifeTime, float amount)
	{
		m_shakeStartTime = startTime;
		m_shakeLifeTime = lifeTime;
		m_shakeAmount = amount;
	}

	public void ShakeStop()
	{
		m_shakeAmount = 0;
	}

    private Player m_player;

	// Use this for initialization
	void Start () {
    }
    public void SetPlayer(Player player) {
        m_player = player;
    }

	// Update is called once per frame
	void Update () {
        if (m_player == null) return;
		// The position is rebuilt from the player every frame, so the previous frame's shake
		// offset never builds up.
		Camera.main.transform.position = m_player.transform.position + m_cameraOffset;
		UpdateShake ();
	}

	void UpdateShake()		
	{
		// An amount of zero or less means no shake is active.
		if (m_shakeAmount > 0) {
			float deltaTime = Singleton<TimeMgr>.Instance.GetDeltaTime ("Game");
			float gameTimeScale = Singleton<TimeMgr>.Instance.GetTimeScale ("Game");

			if (m_shakeStartTime > 0) {
				m_shakeStartTime -= deltaTime;
			}

			// Example: ShakePlay(0.5, 1, 0.2) waits 0.5 s of game time, then jitters within radius
			// 0.2 for 1 s, then stops. Shaking starts in the same frame the delay reaches zero.
			if (m_shakeStartTime <= 0) {
				if (m_shakeLifeTime > 0) {
					m_shakeLifeTime -= deltaTime;
					// Scaling by the game time scale means a scale of 0 produces no jitter.
					Camera.main.transform.position +=  Random.insideUnitSphere * m_shakeAmount * gameTimeScale;
				} else {
					ShakeStop ();
				}
			}
		}
	}
}
