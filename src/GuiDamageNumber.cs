/*
 * Floats a damage number over a hit unit. Play writes the damage into the label, records the
 * unit's collider position and sets Type to 1 for a Player or 2 for a Monster. Each LateUpdate
 * moves and scales the number from two curves sampled at elapsed over lifetime, mapped through the
 * main and UI cameras. The object deactivates once "Game" time exceeds m_lifeTime, and stays
 * frozen if no UI camera was found.
 */
using UnityEngine;

public class GuiDamageNumber : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label = null;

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

		// If no label was assigned, it falls back to a UILabel on the same object.
		if (m_label == null)
		{
			m_label = gameObject.GetComponent<UILabel>();
		}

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

	public void Play(Unit unit, int damage)
	{
		Init();

		gameObject.SetActive(true);
		m_unit = unit;

		m_label.text = damage.ToString();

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
		// The number starts at zero scale, so it appears only as the scale curve grows.
		SetScale(0f);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	void SetPos(float curve)
	{
		m_pos = m_spawnPos;
		// The position curve's value is added as a world-space height above the collider.
		m_pos.y += curve;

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

		// The strict comparison lets a frame at exactly m_lifeTime still draw before Stop.
		if (m_currentTime > m_lifeTime)
		{
			Stop();
			return;
		}

		float posProcessTime = m_posCurve.Evaluate(m_currentTime / m_lifeTime);
		float scaleProcessTime = m_scaleCurve.Evaluate(m_currentTime / m_lifeTime);

		SetPos(posProcessTime);
		SetScale(scaleProcessTime);

		float deltaTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
		m_currentTime += deltaTime;
	}
}
