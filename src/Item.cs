/*
 * A pooled pickup that, once played, bobs up and down for one second and then homes in on the
 * player. Touching the player returns it to its manager's pool and credits a reward. Create binds
 * a table row and leaves the object inactive, Play positions and activates it, and Update drives
 * movement only while it is active. Gold, luby or sapphire is added to user data according to the
 * row's Type, and then the menu is refreshed.
 */
using UnityEngine;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class Item : MonoBehaviour
public class Item : MonoBehaviour
{
///////////////////////////////////////////////////////////
// define
		
	public enum EType
	{
		Gold, Luby, Sapphire, 
	}

	private Player				m_player = null;
	private float				m_speed;
	private float				m_delayTime;
	/// <summary>
	/// Phase angle in degrees for the bobbing sine; Play seeds it in 0–180 and Update advances it
	/// by 180 per second.
	/// </summary>
	private float				m_theta;

	[SerializeField]
	private bool				m_isBillboard = false;

	private TableItem.Param		m_itemData = null;

	public TableItem.Param	ItemData		{ get { return m_itemData; } }




	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public void Clear()
	{
		gameObject.SetActive(false);
	}

	public bool Create(TableItem.Param itemData)
	{
		Clear();

		m_itemData = itemData;
		return true;
	}

	public void Destroy()
	{
	
	}

	public void Play(Vector3 pos, Quaternion rot)
	{
		m_player = UnitManager.Instance.Player;

		gameObject.SetActive(true);
		gameObject.transform.position = pos;
		gameObject.transform.rotation = rot;

		m_speed = m_itemData.MoveSpeed;
		// One second of bobbing before homing, so theta sweeps 180 degrees: starting at 0 the item
		// rises by about 2/π ≈ 0.64 units, while starting at 90 it rises and falls back to where
		// it began.
		m_delayTime = 1.0f;
		m_theta = Random.Range(0, 180.0f);

		if(!string.IsNullOrEmpty(m_itemData.Sound))	SoundMgr.Instance.Play(m_itemData.Sound);
	}

	private void Stop()
	{
		ItemMgr.Instance.AddPool(this);
	}

	void OnTriggerEnter(Collider other)
	{
		Player player = other.transform.GetComponentInParent<Player>();
		if(player != null) {
			// Returning to the pool first deactivates the item, so it cannot trigger again while
			// the rewards are applied.
			Stop();

			if(! string.IsNullOrEmpty(m_itemData.HitEffect)) {
				TableEffect.Param eftData = TableMgr.Instance.m_tableEffect.FindEffect(m_itemData.HitEffect);
				if(eftData != null)	EffectMgr.Instance.Play(eftData, transform.position, transform);
			}

			if(! string.IsNullOrEmpty(m_itemData.HitSound))	SoundMgr.Instance.Play(m_itemData.HitSound);

			if(m_itemData.Type == EType.Gold) {
				int gold = Func.GetDropGoldAdd();
				// The costume bonus is computed from the base drop and added on top of it.
				gold += Func.GetCostumeRewardGold(gold);
				Singleton<UserDataMgr>.Instance.Gold += gold;
			}
			else if(m_itemData.Type == EType.Luby) {
				Singleton<UserDataMgr>.Instance.m_db.userInfo.luby += 1;
			}
			else if(m_itemData.Type == EType.Sapphire) {
				int sapphire = Func.GetDropBlueStoneAdd();
				Singleton<UserDataMgr>.Instance.m_db.userInfo.blueStone += sapphire;
			}

			SingletonUi<GuiMenu>.Instance.RefreshUserData();
		}
	}

	void Update()
	{
		float deltaTime = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");

		if(m_delayTime <= 0) {
			m_player = UnitManager.Instance.Player;

			// The direction is normalized, so the item approaches at m_speed units per second
			// whatever the distance.
			Vector3 dir = m_player.Collider.transform.position - transform.position;
			transform.position += dir.normalized * deltaTime * m_speed;
		}
		else {
			float theta = m_theta * Mathf.Deg2Rad;
			float s1 = Mathf.Sin(theta);
			transform.position += Vector3.up * s1 * 1.0f * deltaTime;
			m_theta += (180.0f * deltaTime);

			m_delayTime -= deltaTime;
		}
	}

	void LateUpdate()
	{
		// Runs after Update's movement, so the facing uses this frame's final position.
		if(m_isBillboard) {
			transform.LookAt(Camera.main.transform.position);
		}
	}
}
