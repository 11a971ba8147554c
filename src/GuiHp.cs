/*
 * Draws an HP bar that follows a unit on the UI camera. Play binds the unit, sets Type 1 for a
 * Player or 2 for a Monster, and places the bar. Each LateUpdate moves the bar m_offsetY above the
 * unit and sets its fill from current over max HP. A bar whose Type is not 1 expires after
 * m_lifeTime of "Game" time, while a Player bar stays. Any bar stops when its unit reaches Death
 * or End, and Stop reports this through OnStopHp.
 */
using UnityEngine;

public class GuiHp : MonoBehaviour
{
	private UISprite m_spriteHp = null;

	private Camera m_uiCamera = null;
	private Unit m_unit = null;

	private float m_currentTime;

	[SerializeField]
	private float m_offsetY;

	private int m_type;

	[SerializeField]
	private float m_lifeTime = 1f;

	private Vector3 m_pos = Vector3.zero;

	public int Type { get { return m_type; } }

	void Init()
	{
		m_unit = null;

		m_currentTime = 0f;
		m_type = 0;

		if (m_spriteHp == null)
		{
			m_spriteHp = gameObject.GetComponent<UISprite>();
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

	public void Play(Unit unit)
	{
		Init();

		gameObject.SetActive(true);
		m_unit = unit;

		if (m_unit.GetComponent<Player>() != null)
		{
			m_type = 1;

			m_pos = m_unit.GetComponent<Player>().Collider.transform.position;
		}
		else if (m_unit.GetComponent<Monster>() != null)
		{
			m_type = 2;

			m_pos = m_unit.GetComponent<Monster>().Collider.transform.position;
		}

		SetPos(m_offsetY);
	}

	public void Stop()
	{
		gameObject.SetActive(false);

		// Guards a Stop called before any Play.
		if (m_unit != null)
		{
			m_unit.OnStopHp();
		}
	}

	void SetHp(int curHp, int maxHp)
	{
		if (m_unit == null || m_spriteHp == null)
			return;

		// The float cast keeps the division from truncating, so 30 of 120 HP fills 0.25 rather
		// than 0.
		m_spriteHp.fillAmount = (float)curHp / maxHp;
	}

	void SetPos(float offsetY)
	{
		m_pos = m_unit.transform.position;
		m_pos.y += offsetY;

		m_pos = Camera.main.WorldToViewportPoint(m_pos);
		m_pos = m_uiCamera.ViewportToWorldPoint(m_pos);
		m_pos.z = 0f;

		gameObject.transform.position = m_pos;
	}

	void LateUpdate()
	{
		if (m_unit == null)
			return;

		if (m_uiCamera == null)
			return;

		// Only Player bars skip the lifetime limit and stay for as long as the unit lives.
		if (m_type != 1)
		{
			if (m_currentTime > m_lifeTime)
			{
				Stop();
				return;
			}
		}

		if (m_unit.State == Unit.EState.Death || m_unit.State == Unit.EState.End)
		{
			Stop();
			return;
		}

		SetPos(m_offsetY);
		SetHp(m_unit.CurHp, m_unit.Hp);

		float deltaTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
		if (m_type != 1)
		{
			m_currentTime += deltaTime;
		}
	}
}
