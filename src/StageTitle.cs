/*
 * Sets up the title scene. Awake registers this stage with StageMgr, initializes App and mutes or
 * unmutes the title music from the saved BGM option. Start shows the hero at the origin and signs
 * into the platform game service: Play Games on Android builds outside the Samsung and Amazon
 * stores, or the iOS service on iPhone.
 */
using UnityEngine;

public class StageTitle : StageBase
{
	[SerializeField]
	AudioSource m_audioBgm;

	Player m_player;
	
	void Awake()
	{
		SingletonMono<StageMgr>.Instance.CurrentStage = this;

		SingletonMono<App>.Instance.Init();

		if (Singleton<UserDataMgr>.Instance.m_db.optionData.bgmOn)
		{
			m_audioBgm.volume = 1.0f;
		}
		else
		{
			m_audioBgm.volume = 0.0f;
		}
	}

	void Start()
	{
		CreatePlayer(Vector3.zero, Quaternion.identity);

		if (Application.platform == RuntimePlatform.Android)
		{
			if (AppDef.STORE_TYPE != AppDef.EStore.SAMSUNG &&
				AppDef.STORE_TYPE != AppDef.EStore.AMAZON)
			{
				SingletonMono<AndroidPlayGameMgr>.Instance.Login();	
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			SingletonMono<IOSMgr>.Instance.Login();
		}
	}
	
	void Update()
	{

	}

	void CreatePlayer(Vector3 pos, Quaternion rot)
	{
		// Reuses a player UnitManager already holds. Unlike StageGame, it adds no targeting and
		// never repositions an existing player.
		m_player = SingletonMono<UnitManager>.Instance.Player;
		if (m_player == null)
		{
			int heroIndex = Singleton<UserDataMgr>.Instance.m_db.heroIndex;
			TableHero.Param param = SingletonMono<TableMgr>.Instance.m_tableHero.Find(heroIndex);
			if (param != null)
			{
				m_player = SingletonMono<UnitManager>.Instance.CreatePlayer(param);
				m_player.transform.position = pos;
				m_player.transform.rotation = rot;

				SingletonMono<UnitManager>.Instance.Player = m_player;
			}
		}
	}
}
