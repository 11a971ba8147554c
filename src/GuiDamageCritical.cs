/*
 * Floats a critical-hit marker over a hit unit on the UI. Play records the unit's collider
 * position and sets Type to 1 for a Player or 2 for a Monster, starting at zero scale. Each
 * LateUpdate samples the position and scale curves at normalized time, projects the point onto the
 * UI camera, and hides the object once elapsed "Game" time passes m_lifeTime.
 */
using UnityEngine;

public class GuiDamageCritical : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve m_posCurve = null;

	[SerializeField]
	private AnimationCurve m_scaleCurve = null;

	private Camera		m_uiCamera = null;
	private Unit		m_unit = null;

	private float		m_currentTime;
	private int			m_type;

	[SerializeField]
	private float		m_lifeTime = 1f;

	private Vector3		m_spawnPos	= Vector3.zero;
	private Vector3		m_pos		= Vector3.zero;
	private Vector3		m_scale		= Vector3.one;

	public int Type { get { return m_type; } }

	void Init()
	{
		m_unit = null;

		m_currentTime = 0f;
		m_type = 0;

		// The UI camera is found by path once and cached; if it is missing, LateUpdate returns
		// early and the marker never animates or stops.
		if (m_uiCamera == null)
		{
			GameObject uiCameraObj = GameObject.Find("UI Root/Camera");
			if (uiCameraObj != null)
			{
				m_uiCamera = uiCameraObj.GetComponent<Camera>();
			}
		}
	}

	void OnEnable()
	{}

	public void Play(Unit unit)
	{
		Init();

		gameObject.SetActive(true);
		m_unit = unit;

		// A unit that is neither Player nor Monster keeps Type 0 and the previous m_spawnPos.
		if (m_unit.GetComponent<Player>() != null)
		{
			m_type = 1;

			m_spawnPos = m_unit.GetComponent<Player>().Collider.transform.position;
		}
		else if (m_unit.GetComponent<Monster>() != null)
		{
			m_type = 2;

			m_spawnPos = m_unit.GetComponent<Monster>().Collider.transform.position;
		}

		SetPos(0f);
		SetScale(0f);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	void SetPos(float curve)
	{
		m_pos = m_spawnPos;
		// The curve value is a world-space upward offset from the spawn point.
		m_pos.y += curve;

		// World to main-camera viewport, then back out through the UI camera; z is zeroed to place
		// the result on the UI plane.
		m_pos = Camera.main.WorldToViewportPoint(m_pos);
		m_pos = m_uiCamera.ViewportToWorldPoint(m_pos);
		m_pos.z = 0f;

		gameObject.transform.position = m_pos;
	}

	void SetScale(float curve)
	{
		m_scale.Set(curve, curve, curve);
		gameObject.transform.localScale = m_scale;
	}

	void LateUpdate()
	{
		if (m_uiCamera == null)
			return;

		if (m_currentTime > m_lifeTime)
		{
			Stop();
			return;
		}

		// Time is normalized by lifetime, so 0.5 s into a 1 s life samples both curves at 0.5.
		float posProcessTime = m_posCurve.Evaluate(m_currentTime / m_lifeTime);
		float scaleProcessTime = m_scaleCurve.Evaluate(m_currentTime / m_lifeTime);

		SetPos(posProcessTime);
		SetScale(scaleProcessTime);

		float deltaTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
		m_currentTime += deltaTime;
	}
}
