/*
 * Runs the dungeon floor loop for the game scene. Awake turns the children of each spawn-list
 * object into numbered spawn groups and registers this stage with StageMgr; Start seeds the first
 * hero record, preloads pools and calls Init. Init creates the player once per session, guarded by
 * UserDataMgr.m_initData, then respawns it, advances the floor when enough kills are counted and
 * spawns a boss or a wave. Floor clears and player death switch m_eState to Next and start a fade
 * whose callbacks, OnFinishFadeIn and OnFinishFadeOut, clear and rebuild the floor. m_eState gates
 * every spawn so that waves only appear while the state is Game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

public class StageGame : StageBase
{
	/// <summary>
	/// Game allows spawning and floor progress; Next holds them back while a fade or rebirth is in
	/// flight.
	/// </summary>
	public enum EState
	{
		Intro,
		Game,
		Next,
	}

	Player m_player;

	[SerializeField]
	List<GameObject> m_spawnList = new List<GameObject>();

	/// <summary>
	/// Keyed by the index in m_spawnList, so keys run 0..Count-1 and a Random.Range over Count
	/// always hits a key.
	/// </summary>
	Dictionary<int, List<Transform>> m_spawnGroupList = new Dictionary<int, List<Transform>>();

	[SerializeField]
	List<Transform> m_playerSpawnList = new List<Transform>();

	/// <summary>
	/// Camera position minus the first player spawn point; CameraMgr uses it to follow the player.
	/// </summary>
	Vector3 m_cameraOffset = Vector3.zero;

	EState m_eState;

	void Awake()
	{
		SingletonMono<App>.Instance.Init();

		SingletonMono<StageMgr>.Instance.CurrentStage = this;

		for (int i = 0; i < m_spawnList.Count; ++i)
		{
			List<Transform> spawnList = new List<Transform>();
			// Only direct children are collected, in hierarchy order; SpawnBoss relies on that
			// order because the first child gets the boss.
			foreach (Transform child in m_spawnList[i].transform)
			{
				spawnList.Add(child);
			}

			m_spawnGroupList.Add(i, spawnList);
		}
	}

	void Start()
	{
		if (AppDef.FREE_VERSION)
		{
			SingletonMono<AdmobMgr>.Instance.Init();
		}

		SingletonMono<UnityAdsMgr>.Instance.Init();

		// 첫 번째 겜.
		int heroIndex = 0;
		HeroData data = Singleton<UserDataMgr>.Instance.m_db.FindHeroData(heroIndex);
		if (data == null)
		{
			data = new HeroData();
			data.index = heroIndex;
			data.level = 1;
			Singleton<UserDataMgr>.Instance.m_db.heroDataList.Add(data);
		}

		// Set before Init so that the first Init on scene load spawns monsters directly, without
		// waiting for a fade-out.
		m_eState = EState.Game;

		PreLoad();
		Init();
	}

	public bool IsBossFloor()
	{
		// Every Nth floor is a boss floor. With BossFloor 5, floor 10 gives 10 % 5 == 0 (boss) and
		// floor 7 gives 2 (normal). BossFloor must be nonzero, because int % 0 throws.
		int bossFloor = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].BossFloor;
		int floor = Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor;
		if (floor % bossFloor == 0)
		{
			return true;
		}

		return false;
	}

	// 초기화.
	public void Init()
	{
		// The player, camera offset, music and tutorial are set up only on the first Init after
		// ClearAll resets the flag. Later Inits, after fades or a rebirth, skip straight to
		// respawning.
		if (!Singleton<UserDataMgr>.Instance.m_initData)
		{
			Singleton<UserDataMgr>.Instance.m_initData = true;

			SingletonMono<SoundMgr>.Instance.RefreshOption();
			SingletonMono<SoundMgr>.Instance.Play("Field");

			// 플레이어 생성.
			int randomIndex = UnityEngine.Random.Range(0, m_playerSpawnList.Count);
			Transform playerSpawnTm = m_playerSpawnList[randomIndex];
			CreatePlayer(playerSpawnTm);

			// Must run after CreatePlayer so that CameraMgr has an offset before SetPlayer is
			// called below.
			InitCamera();

			if (!Singleton<UserDataMgr>.Instance.m_db.isTutorial)
			{
				Singleton<UserDataMgr>.Instance.m_db.isTutorial = true;
				
				// 튜토리얼.
				SingletonUi<GuiHelp>.Instance.Open();
			}

			SingletonUi<GuiMenu>.Instance.RefreshBtn();
		}

		// 플레이어 스폰.
		SpawnPlayer();

		// After a fade-in the state is still Next, so this block is skipped and OnFinishFadeOut
		// does the spawning instead.
		if (m_eState == EState.Game)
		{
			// Catches kill counts that already reached the quota, e.g. MonsterSize 10 with
			// killMonster 10: floor goes up by one and the count restarts at 0.
			if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster >= SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].MonsterSize)
			{
				Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor++;
				Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster = 0;

				// 미션 갱신.
				Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.FloorClear);
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				// Leaderboards are posted only for Android builds outside the Samsung and Amazon
				// stores, or on iPhone, and only when the floor beats the stored topFloor.
				if (AppDef.STORE_TYPE != AppDef.EStore.SAMSUNG &&
					AppDef.STORE_TYPE != AppDef.EStore.AMAZON)
				{
					if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor > Singleton<UserDataMgr>.Instance.m_db.topFloor)
					{
						Singleton<UserDataMgr>.Instance.m_db.topFloor = Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor;
						SingletonMono<AndroidPlayGameMgr>.Instance.PostLeaderboard(Singleton<UserDataMgr>.Instance.m_db.topFloor);
					}
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
                if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor > Singleton<UserDataMgr>.Instance.m_db.topFloor)
                {
                    Singleton<UserDataMgr>.Instance.m_db.topFloor = Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor;
                    SingletonMono<IOSMgr>.Instance.PostLeaderboard(Singleton<UserDataMgr>.Instance.m_db.topFloor);
                }
            }

			if (IsBossFloor())
			{
				SpawnBoss();
			}
			else
			{
				// 몬스터 스폰.
				SpawnMonster();
			}
		}

		SingletonUi<GuiMenu>.Instance.RefreshUserData();
		SingletonUi<GuiMenu>.Instance.RefreshFloor();

		bool isNew = Singleton<UserDataMgr>.Instance.m_db.IsNewMission();
		SingletonUi<GuiMenu>.Instance.NewActive(isNew);

		// Runs on every Init because ChangePlayer and rebirth can replace or reset the player the
		// camera follows.
		SingletonMono<CameraMgr>.Instance.SetPlayer(m_player);

		int floor = Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor;
		if (IsBossFloor())
		{
			SingletonUi<GuiFloor>.Instance.Play("Boss");
			SingletonMono<SoundMgr>.Instance.Play("Warning");
		}
		else
		{
			SingletonUi<GuiFloor>.Instance.Play(floor.ToString());
		}
	}

	void Clear()
	{
		// Stops transient effects, projectiles, damage popups, HP bars and items and removes the
		// monsters, but keeps the player. This is why fades can rebuild a floor around the same
		// player.
		SingletonMono<EffectMgr>.Instance.Stop();
		SingletonMono<ShotMgr>.Instance.Stop();
		SingletonMono<DamageNumberMgr>.Instance.Stop();
		SingletonMono<DamageCriticalMgr>.Instance.Stop();
		SingletonMono<DamageMissMgr>.Instance.Stop();
		SingletonMono<HpMgr>.Instance.Stop();
		SingletonMono<ItemMgr>.Instance.Stop();
		SingletonMono<UnitManager>.Instance.ClearMonster();
	}

	// 모든 클리어.
	public void ClearAll()
	{
		// Full teardown before leaving for the title. It also empties the effect and shot pools,
		// destroys the player and resets m_initData so the next Init creates a new player.
		// ShowMenu(false) restores time scale 1 and hides the banner.
		SingletonMono<SoundMgr>.Instance.Stop("Field");

		Clear();

		SingletonMono<EffectMgr>.Instance.Clear();
		SingletonMono<ShotMgr>.Instance.Clear();

		SingletonMono<UnitManager>.Instance.DestroyPlayer();

		Singleton<UserDataMgr>.Instance.m_initData = false;

		SingletonMono<StageMgr>.Instance.ShowMenu(false);
	}

	void PreLoad()
	{
		SingletonMono<EffectMgr>.Instance.PreLoad();
		SingletonMono<ShotMgr>.Instance.PreLoad();
		SingletonMono<ItemMgr>.Instance.PreLoad();
		SingletonMono<SoundMgr>.Instance.PreLoad();
	}

	void InitCamera()
	{
		// The offset always comes from spawn point 0, not from the random spawn, so it stays the
		// same between runs. E.g. camera (0,10,-8) minus spawn (2,0,0) gives (-2,10,-8).
		Transform playerSpawnTm = m_playerSpawnList[0];
		m_cameraOffset = Camera.main.transform.position - playerSpawnTm.position;

		SingletonMono<CameraMgr>.Instance.CameraOffset = m_cameraOffset;
	}

	void CreatePlayer(Transform tm)
	{
		CreatePlayer(tm.position, tm.rotation);
	}

	void CreatePlayer(Vector3 pos, Quaternion rot)
	{
		// An existing UnitManager player is reused and only moved; otherwise one is built from the
		// hero table row for m_db.heroIndex. If that row is missing, m_player stays null.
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

				m_player.CreateTargeting();
			}
		}
		else
		{
			m_player.transform.position = pos;
			m_player.transform.rotation = rot;
			
			m_player.CreateTargeting();
		}
	}

	public void ChangePlayer()
	{
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		if (m_player != null)
		{
			pos = m_player.transform.position;
			rot = m_player.transform.rotation;
			// DestroyImmediate makes the old object compare equal to null at once under Unity's ==
			// overload. CreatePlayer therefore sees UnitManager.Player as null and builds the new
			// hero. A deferred Destroy would still be alive here and would be reused.
			GameObject.DestroyImmediate(m_player.gameObject);
			m_player = null;
		}

		// With no previous player, the new one appears at the origin with identity rotation.
		CreatePlayer(pos, rot);
		m_player.Spawn(pos, rot);
		
		SingletonMono<CameraMgr>.Instance.SetPlayer(m_player);
	}

	void SpawnPlayer()
	{
		// 플레이어 스폰.
		int randomIndex = UnityEngine.Random.Range(0, m_playerSpawnList.Count);
		Transform playerSpawnTm = m_playerSpawnList[randomIndex];
		// Needs m_player to be non-null; the player is placed at a random spawn point on every
		// Init.
		m_player.Spawn(playerSpawnTm.position, playerSpawnTm.rotation);
	}

	void SpawnMonster()
	{
		List<TableMonster.Param> tableMonsterListNormal = new List<TableMonster.Param>();

		foreach (TableMonster.Param param in SingletonMono<TableMgr>.Instance.m_tableMonster.m_list)
		{
			if (!param.IsBoss)
			{
				tableMonsterListNormal.Add(param);
			}
		}

		// One random spawn group is used per wave.
		int randomSpawn = UnityEngine.Random.Range(0, m_spawnGroupList.Count);
		int monsterSize = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].MonsterSize;
		// Only the kills still missing from the quota are spawned, e.g. MonsterSize 10 with 3
		// kills gives 7. The group's size also caps it, so a group of 5 spawns 5.
		int size = monsterSize - Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster;

		int i = 0;
		List<Transform> tmList = m_spawnGroupList[randomSpawn];
		foreach (Transform tm in tmList)
		{
			if (i >= size)
			{
				break;
			}

			// 몬스터 생성 정보.
			int monsterIndex = UnityEngine.Random.Range(0, tableMonsterListNormal.Count);
			// An empty list of normal monsters makes Random.Range return 0 and this index throw.
			TableMonster.Param param = tableMonsterListNormal[monsterIndex];
			SingletonMono<UnitManager>.Instance.SpawnMonster(param, tm);
			
			++i;
		}
	}

	void SpawnBoss()
	{
		// Resets the kill count, so on a boss floor OnDeathMonster counts toward its fixed quota
		// from zero.
		Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster = 0;

		List<TableMonster.Param> tableMonsterListNormal = new List<TableMonster.Param>();

		List<TableMonster.Param> tableMonsterListBoss = new List<TableMonster.Param>();
		
		foreach (TableMonster.Param param in SingletonMono<TableMgr>.Instance.m_tableMonster.m_list)
		{
			if (!param.IsBoss)
			{
				tableMonsterListNormal.Add(param);
			}
			else
			{
				tableMonsterListBoss.Add(param);
			}
		}

		int randomSpawn = UnityEngine.Random.Range(0, m_spawnGroupList.Count);

		int i = 0;
		List<Transform> tmList = m_spawnGroupList[randomSpawn];
		// The first transform of the group gets a random boss and every other one a normal
		// monster; a group of 6 spawns 1 boss and 5 normals.
		foreach (Transform tm in tmList)
		{
			if (i == 0)
			{
				// 몬스터 생성 정보.
				int monsterIndex = UnityEngine.Random.Range(0, tableMonsterListBoss.Count);
				TableMonster.Param param = tableMonsterListBoss[monsterIndex];
				SingletonMono<UnitManager>.Instance.SpawnMonster(param, tm);
			}
			else
			{
				// 몬스터 생성 정보.
				int monsterIndex = UnityEngine.Random.Range(0, tableMonsterListNormal.Count);
				TableMonster.Param param = tableMonsterListNormal[monsterIndex];
				SingletonMono<UnitManager>.Instance.SpawnMonster(param, tm);
			}
			
			++i;
		}
	}

	// 죽었다.
	public void OnDeathMonster()
	{
		// 경험치 얻기.
		int exp = Func.GetDropExp();
		// The costume bonus is computed from the base drop and added to it, e.g. drop 100 with
		// bonus 20 gives 120.
		exp += Func.GetCostumeRewardExp(exp);
		Singleton<UserDataMgr>.Instance.m_db.userInfo.exp += exp;

        // 레벨업
        if (Singleton<UserDataMgr>.Instance.m_db.userInfo.exp >= Func.GetLevelUpExp())
        {
            int exceedExp = Singleton<UserDataMgr>.Instance.m_db.userInfo.exp - Func.GetLevelUpExp();
            Singleton<UserDataMgr>.Instance.m_db.userInfo.level++;
            Singleton<UserDataMgr>.Instance.m_db.userInfo.exp = exceedExp;

			// 미션 갱신.
			Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.LevelUp);
        }

		SingletonUi<GuiMenu>.Instance.RefreshUserData();

		if (m_eState == EState.Game)
		{
			int monsterSize = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].MonsterSize;
			if (IsBossFloor())
			{
				// A boss floor ends after 5 kills, whatever the table's MonsterSize.
				monsterSize = 5;
			}

			if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster >= monsterSize)
			{
				Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor++;
				Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster = 0;

				if (Application.platform == RuntimePlatform.Android)
				{
					if (AppDef.STORE_TYPE != AppDef.EStore.SAMSUNG &&
						AppDef.STORE_TYPE != AppDef.EStore.AMAZON)
					{
						if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor > Singleton<UserDataMgr>.Instance.m_db.topFloor)
						{
							Singleton<UserDataMgr>.Instance.m_db.topFloor = Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor;
							SingletonMono<AndroidPlayGameMgr>.Instance.PostLeaderboard(Singleton<UserDataMgr>.Instance.m_db.topFloor);
						}
					}
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
                    if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor > Singleton<UserDataMgr>.Instance.m_db.topFloor)
                    {
                        Singleton<UserDataMgr>.Instance.m_db.topFloor = Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor;
                        SingletonMono<IOSMgr>.Instance.PostLeaderboard(Singleton<UserDataMgr>.Instance.m_db.topFloor);
                    }
				}

				// 미션 갱신.
				Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.FloorClear);

				// Switching to Next before the coroutine stops later deaths on this floor from
				// advancing again. It also makes OnAllDeathMonster skip spawning a new wave.
				m_eState = EState.Next;

				StartCoroutine(NextStage());
			}
		}
	}

	public void OnDeathPlayer()
	{
		m_eState = EState.Next;

        // The player loses one floor on death but never drops below floor 1; the floor restarts
        // from a zero kill count.
        if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor > 1) Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor--;
        Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster = 0;

        SingletonUi<GuiFade>.Instance.Open();
		// The method names passed are this class's fade callbacks: OnFinishFadeIn rebuilds the
		// floor and OnFinishFadeOut spawns it.
		SingletonUi<GuiFade>.Instance.Play(gameObject, "OnFinishFadeIn", "OnFinishFadeOut");
	}

	IEnumerator NextStage()
	{
		// Gives a 3-second pause after the floor is cleared before the fade starts.
		yield return new WaitForSeconds(3.0f);

		SingletonUi<GuiFade>.Instance.Open();
		SingletonUi<GuiFade>.Instance.Play(gameObject, "OnFinishFadeIn", "OnFinishFadeOut");
	}

	// 환생.
	public void Rebirth()
	{
		SingletonUi<GuiFade>.Instance.Open();
		SingletonUi<GuiFade>.Instance.Play(gameObject, "OnFinishFadeIn_Rebirth", "OnFinishFadeOut");

		// Clear runs at once, so the rebirth fade-in callback only resets data and calls Init.
		Clear();

		m_eState = EState.Next;
		m_player.Rebirth();
	}

	/// <summary>
	/// Resets level, exp, floor, kills, items and skills. Init then reuses the existing player
	/// because m_initData is still set, and because the state is Next it spawns nothing;
	/// OnFinishFadeOut spawns the wave.
	/// </summary>
	void OnFinishFadeIn_Rebirth()
	{
		// The reward was paid by GuiRebirth before the fade.
		Singleton<UserDataMgr>.Instance.m_db.userInfo.level = 1;
		Singleton<UserDataMgr>.Instance.m_db.userInfo.exp = 0;
		Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor = 1;
		Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster = 0;
		Singleton<UserDataMgr>.Instance.m_db.itemDataList.Clear();
		Singleton<UserDataMgr>.Instance.m_db.skillDataList.Clear();

		// 미션 갱신.
		Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.Rebirth);

		Init();
	}

	void OnFinishFadeIn()
	{
		Clear();
		Init();
	}

	void OnFinishFadeOut()
	{
		// Re-enables spawning and progress once the screen is visible again, then spawns the
		// current floor's boss or wave.
		m_eState = EState.Game;

		if (IsBossFloor())
		{
			SpawnBoss();
		}
		else
		{
			// 몬스터 스폰.
			SpawnMonster();
		}
	}

	public void OnAllDeathMonster()
	{
		// Refills a wave only while in Game, so a wave cleared during a floor transition is not
		// replaced.
		if (m_eState == EState.Game)
		{
			// 몬스터 스폰.
			SpawnMonster();
		}
	}

	public void ChangeState(EState eState)
	{
		switch (eState)
		{
			// Game is a no-op, and neither case changes m_eState; Next reloads the dungeon scene
			// through StageMgr.
			case EState.Game:
				break;
			case EState.Next:
				SingletonMono<StageMgr>.Instance.ChangeStage(EStage.Game);
				break;
		}
	}

	void Update()
	{
		
	}
}
