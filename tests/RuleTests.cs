// The rules and error paths the jobs rest on, one case per branch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Every test calls Start, which deletes the previous test's temp folder and makes a new one, so
/// each case begins from its own save; the tests run one at a time because Play.cs turns off
/// parallel runs for the assembly. Most cases end by asserting that Engine.ErrorCount is 0.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Db from Play is the save data (m_db). This property is the manager around it, used for
	/// AddMission, Save and the BigInteger Gold.
	/// </summary>
	static UserDataMgr Data { get { return Singleton<UserDataMgr>.Instance; } }

	// Each level bought (stat, equipment, skill, costume) or reached (user level, floor) changes the
	// formula built on it, and only that one: the value at a new game with other kinds bought, then
	// with the level given.
	[Theory]
	[InlineData("stat Atk", 25f, 35f)]			// + level 2 * Stat 5
	[InlineData("stat Def", 3f, 9f)]
	[InlineData("stat Hp", 400f, 440f)]
	[InlineData("stat CriPower", 0f, 20f)]
	[InlineData("stat CriRate", 10f, 12f)]
	[InlineData("stat GoldDrop", 10f, 11f)]		// GoldAdd 10 at floor 1, + 10 %
	[InlineData("stat RunSpeed", 5f, 5.2f)]		// + 4 %
	[InlineData("stat EvadeRate", 5f, 7f)]
	[InlineData("level", 25f, 27f)]				// hero Atk + 5 % per level above 1
	[InlineData("level exp", 100f, 200f)]
	[InlineData("floor hp", 60f, 210f)]			// + 10 per floor, + 50 from floor 10
	[InlineData("floor exp", 10f, 110f)]
	[InlineData("weapon", 0f, 10f)]
	[InlineData("armor", 0f, 6f)]
	[InlineData("skill", 0f, 20f)]
	[InlineData("costume gold", 10f, 20f)]		// hero 0 owned from the start: 10 % per level
	[InlineData("costume exp", 0f, 20f)]
	[InlineData("skill price", 100f, 300f)]
	[InlineData("equipment price", 200f, 600f)]
	public void Func_LevelsChangeTheirFormulas(string what, float atNewGame, float atLevel)
	{
		// Start runs without Enter, so the game stays on the title. Each check depends on the
		// formulas reading Db whenever value() is called, so rows added later count straight away.
		Start(save: Save());
		TableHero.Param hero = Tables.m_tableHero.Find(0);
		// These helpers append a row with an index and a level to the matching save list. Calling
		// one twice with the same index adds a duplicate row.
		Action<int, int> item = (i, l) => Db.itemDataList.Add(new ItemData { index = i, level = l });
		Action<int, int> skill = (i, l) => Db.skillDataList.Add(new SkillData { index = i, level = l });
		Action<int, int> costume = (i, l) => Db.heroDataList.Add(new HeroData { index = i, level = l });
		// value is the formula under test. others adds the rows of other kinds, and its default
		// does nothing. raise adds the level the case is about. Every InlineData case sets both
		// value and raise.
		Func<float> value = null;
		Action others = () => { }, raise = null;
		if (what.StartsWith("stat "))
		{
			// For "stat Atk", Substring(5) leaves "Atk", which is parsed to TableStat.EType.Atk.
			TableStat.EType type = Enum.Parse<TableStat.EType>(what.Substring(5));
			Dictionary<TableStat.EType, Func<float>> formulas = new Dictionary<TableStat.EType, Func<float>>
			{
				{ TableStat.EType.Atk, () => Func.GetPlayerAtk(hero) }, { TableStat.EType.Def, () => Func.GetPlayerDef(hero) },
				{ TableStat.EType.Hp, () => Func.GetPlayerHp(hero) }, { TableStat.EType.CriPower, () => Func.GetPlayerCriPower(hero) },
				{ TableStat.EType.CriRate, () => Func.GetPlayerCriRate(hero) }, { TableStat.EType.GoldDrop, () => Func.GetDropGoldAdd() },
				{ TableStat.EType.RunSpeed, () => Func.GetPlayerMoveSpeed(hero) }, { TableStat.EType.EvadeRate, () => Func.GetPlayerEvadeRate(hero) },
			};
			// GoldDrop is read through the drop-gold formula, not a player stat. Its expected 10 →
			// 11 is GoldAdd 10 plus 10 %.
			value = formulas[type];
			foreach (TableStat.Param stat in Tables.m_tableStat.m_list)
			{
				// All other stat rows get level 3 at once, so the first assertion shows they leave
				// this formula alone. The chosen row is added only later, by raise, at level 2.
				// Each foreach pass has its own stat variable, so raise captures the matching row.
				if (stat.Type == type)
					raise = () => Db.statDataList.Add(new StatData { index = stat.Index, level = 2 });
				else
					Db.statDataList.Add(new StatData { index = stat.Index, level = 3 });
			}
		}
		// Strings starting with "stat " match no case and keep the value and raise set by the loop
		// above.
		switch (what)
		{
			case "level": value = () => Func.GetPlayerAtk(hero); raise = () => Db.userInfo.level = 3; break;
			case "level exp": value = () => Func.GetLevelUpExp(); raise = () => Db.userInfo.level = 2; break;
			// Floor 1 to floor 11 is ten floors: 60 + 10 × 10 + 50 (from floor 10) = 210.
			case "floor hp": value = () => Func.GetMonsterHp(Tables.m_tableMonster.m_list[0]); raise = () => Db.dungeonData.floor = 11; break;
			// The expected values go from 10 at floor 1 to 110 at floor 11.
			case "floor exp": value = () => Func.GetDropExp(); raise = () => Db.dungeonData.floor = 11; break;
			// Item 102 at level 3 is armour (the fight test below gives it defence), so weapon
			// attack must still be 0. Item 0 at level 2 gives 10.
			case "weapon": value = () => Func.GetItemAtk(); others = () => item(102, 3); raise = () => item(0, 2); break;
			// The mirror of the weapon case: weapon 2 at level 3 must leave defence at 0, and
			// armour 100 at level 2 gives 6.
			case "armor": value = () => Func.GetItemDef(); others = () => item(2, 3); raise = () => item(100, 2); break;
			// Skill 2 at level 3 is a different skill and must leave Whirlwind at 0. Skill 1 at
			// level 2 gives 20.
			case "skill": value = () => Func.GetPlayerSkillPower(hero, "Whirlwind"); others = () => skill(2, 3); raise = () => skill(1, 2); break;
			// The base is 100. Hero 0 starts at level 1, giving 10 %, which is 10. Raising it to
			// level 2 gives 20. Costume 1 at level 3 must not change the gold bonus.
			case "costume gold": value = () => Func.GetCostumeRewardGold(100); others = () => costume(1, 3); raise = () => costume(0, 2); break;
			case "costume exp": value = () => Func.GetCostumeRewardExp(100); raise = () => costume(1, 2); break;
			// Before raise, FindSkillData(1) is null, so ?? passes level 0 and the price is 100.
			// With the row at level 2 the price is 300. The cast lets the same float check with 3
			// decimal places serve both cases.
			case "skill price": value = () => (float)Func.GetSkillUpPrice(Db.FindSkillData(1)?.level ?? 0, Tables.m_tableSkill.m_list[0]); raise = () => skill(1, 2); break;
			case "equipment price": value = () => (float)Func.GetEquipmentUpPrice(Db.FindItemData(0)?.level ?? 0, Tables.m_tableEquipment.m_list[0]); raise = () => item(0, 2); break;
		}
		// The order matters. Other kinds are added first, then the new-game value is checked, then
		// only the tested level is added and checked again. The 3 is decimal precision, so 5.2 is
		// compared to three places.
		others();
		Assert.Equal(atNewGame, value(), 3);
		raise();
		Assert.Equal(atLevel, value(), 3);
	}

	// What is bought reaches the fight: the weapon's attack is in every hit on a monster, and
	// defence (hero, stat, armour) brings a monster's hit down to the least, 1.
	[Fact]
	public void Fight_BoughtAttackAndDefenceReachTheDamage()
	{
		UserData save = Save();
		// The attack and defence notes are the values the items give at these levels.
		save.itemDataList.Add(new ItemData { index = 2, level = 10 });	// attack 250
		save.itemDataList.Add(new ItemData { index = 102, level = 5 });	// defence 75
		save.statDataList.Add(new StatData { index = 1, level = 20 });	// defence 60
		Start(save: save);
		Enter();
		HashSet<(int type, int damage)> shown = new HashSet<(int, int)>();
		// Watch is used here only to run 15 seconds of frames. The condition gathers every
		// distinct (type, damage) pair shown on the active damage labels, and its true result is
		// ignored.
		Watch(15f, () =>
		{
			foreach (GuiDamageNumber number in Mgr<DamageNumberMgr>().GetComponentsInChildren<GuiDamageNumber>())
				shown.Add((number.Type, int.Parse(number.GetComponent<UILabel>().text)));
			return true;
		});
		// This requires at least one monster hit on screen; without it the next Assert.All would
		// pass on an empty set.
		Assert.Contains(shown, n => n.type == 1);
		Assert.All(shown.Where(n => n.type == 1), n => Assert.Equal(1, n.damage));
		// Only a lower bound is checked for hits on monsters, so hits above 220 still pass.
		Assert.All(shown.Where(n => n.type == 2), n => Assert.True(n.damage >= 220));	// (25 + 250) * 0.8
		Assert.Equal(0, Engine.ErrorCount);
	}

	// Costume levels raise the drops picked up and the exp of each kill; blue drops pay too.
	[Fact]
	public void Rewards_DropsAndExpCarryTheCostumeBonus()
	{
		UserData save = Save();
		save.heroDataList.Add(new HeroData { index = 0, level = 3 });	// gold + 30 %: 13 a coin at floor 1
		save.heroDataList.Add(new HeroData { index = 1, level = 2 });	// exp + 20 %: 12 a kill at floor 1
		save.statDataList.Add(new StatData { index = 0, level = 20 });
		Start(save: save);
		Enter();
		// Waits until the first kill exp and the first coin have both arrived; gold is kept as a
		// string.
		Assert.True(Until(() => Db.userInfo.exp > 0 && Db.userInfo.gold != "0", 15f));
		// Each kill pays 12 and each coin 13 here, so the running totals must be whole multiples
		// of those amounts.
		Assert.Equal(0, Db.userInfo.exp % 12);
		Assert.Equal(0, int.Parse(Db.userInfo.gold) % 13);
		// Blue drops can take much longer to appear, so this wait is 60 seconds.
		Assert.True(Until(() => Db.userInfo.blueStone > 0, 60f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	/// <summary>
	/// 12345 is 12.345 thousands, shown with two decimals and a K. The 16-digit value falls in the
	/// first unit after T.
	/// </summary>
	[Theory]
	[InlineData("9999", "9999")]
	[InlineData("12345", "12.34K")]
	[InlineData("1234567890123456", "1.23aa")]	// past T the units go aa, ab, ...
	public void Func_ConvertGold(string gold, string shown)
	{
		Assert.Equal(shown, Func.ConvertGold(gold));
	}

	[Fact]
	public void Missions_CountByTableIndexAndPayOnlyWhenComplete()
	{
		Start(save: Save());
		Enter();
		// An index missing from the mission table creates no row.
		Data.AddMission(1);	// not in the mission table
		Assert.Null(Db.FindMissionData(1));
		// The type overload and the index overload both count onto row 5, so the count is 2.
		Data.AddMission(TableMission.EType.ItemUp);
		Data.AddMission(5);
		Assert.Equal(2, Db.FindMissionData(5).count);
		Assert.False(Obj("GuiMenu/MissionNew").activeSelf);
		Data.AddMission(5);	// its Size is 3
		// The new-mission marker appears only when the count reaches the row's Size.
		Assert.True(Obj("GuiMenu/MissionNew").activeSelf);

		Db.missionDataList.Add(new MissionData { index = 3, count = 2 });
		Tap("GuiMenu/BtnMission");
		Assert.False(Enabled("GuiMission/Grid/#2/BtnOk"));
		// Calling the handler directly shows the refusal happens in the handler itself: no luby is
		// paid and the count of 2 is kept.
		Obj("GuiMission/Grid/#2").GetComponent<GuiMission_GridMission>().OnButton_Ok();	// past the disabled button
		Assert.Equal(0, Db.userInfo.luby);
		Assert.Equal(2, Db.FindMissionData(3).count);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AdRewards_DailyLimitCoolTimeAndNewDay()
	{
		UserData save = Save();
		// Setting today to the current day stops the load from treating the save as a new day, so
		// the full count and the cooldown survive.
		save.today = Singleton<TimeMgr>.Instance.GetToday();
		save.unityAdsCount = AppDef.UNITY_ADS_TODAY_SIZE;
		save.unityAdsLubyCount = 3;
		save.unityAdsLubyRemainTime = 1f;
		Start(save: save);
		Enter();
		Tap("GuiMenu/BtnShop");
		Assert.Equal("Watched 10/10", Text("GuiShop/Grid/#0/LabelAdsCount"));
		Assert.False(Enabled("GuiShop/Grid/#0/BtnBuy"));
		// SendMessage calls the buy handler even though its button is disabled. The handler still
		// refuses, adds no gold and asks for no ad.
		Obj("GuiShop/Grid/#0").SendMessage("funcBuy");	// past the disabled button: still refused
		Assert.Equal("0", Db.userInfo.gold);
		Assert.DoesNotContain("[Advertisement] Show", Out);

		Assert.False(Enabled("GuiShop/Grid/#1/BtnBuy"));	// cooling down
		// With under one second left, the time label reads 00:00. The 1.5-second wait lets that
		// second run out.
		Assert.Equal("00:00", Text("GuiShop/Grid/#1/LabelTime"));
		Assert.True(Until(() => Enabled("GuiShop/Grid/#1/BtnBuy"), 1.5f));
		Assert.False(Obj("GuiShop/Grid/#1/LabelTime").activeSelf);

		Tap("GuiShop/BtnClose");
		// A past date makes reopening the shop count as a new day. This clears both ad counts and
		// the remaining time, and sets today to the current day.
		Db.today = "20000101";
		Db.unityAdsRemainTime = 100f;
		Tap("GuiMenu/BtnShop");
		Assert.Equal(0, Db.unityAdsCount);
		Assert.Equal(0, Db.unityAdsLubyCount);
		Assert.Equal(0f, Db.unityAdsRemainTime);
		Assert.Equal(Singleton<TimeMgr>.Instance.GetToday(), Db.today);
		Assert.Equal("Watched 0/10", Text("GuiShop/Grid/#0/LabelAdsCount"));
		Assert.True(Enabled("GuiShop/Grid/#0/BtnBuy"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	// Cash items go to the store of the platform and store type; the stand-ins answer unpaid.
	[Theory]
	[InlineData(RuntimePlatform.Android, AppDef.EStore.SAMSUNG, false, "[SamsungMgr] Purchase luby_100_ios", "0.99")]
	[InlineData(RuntimePlatform.Android, AppDef.EStore.ONE, false, "[OneStoreIapManager] Purchase luby_100_one", "1200")]
	[InlineData(RuntimePlatform.IPhonePlayer, AppDef.EStore.GOOGLE, true, "[IOSIAPMgr] buyItem luby_100_ios:", "0.99")]
	[InlineData(RuntimePlatform.IPhonePlayer, AppDef.EStore.GOOGLE, false, "[IOSIAPMgr] buyItem luby_100_ios_adv", "0.99")]
	[InlineData(RuntimePlatform.LinuxPlayer, AppDef.EStore.GOOGLE, false, null, "0.99")]
	public void Store_UnpaidPurchaseGrantsNothing(RuntimePlatform platform, AppDef.EStore store, bool free, string request, string price)
	{
		// Platform, store and free go in by position; the save is named.
		Start(platform, store, free, save: Save());
		Enter();
		Tap("GuiMenu/BtnShop");
		// The ONE store shows its own price. Every other case shows 0.99.
		Assert.Equal(price, Text("GuiShop/Grid/#4/LabelPrice"));
		Tap("GuiShop/Grid/#4/BtnBuy");
		if (request != null)
			Assert.Contains(request, Out);
		// On Linux no store is asked at all: no Purchase or buyItem line appears.
		Assert.Equal(request != null, Out.Contains("Purchase") || Out.Contains("buyItem"));
		Assert.Equal(0, Db.userInfo.luby);
		Assert.Null(MsgBox());
		Assert.Equal(0, Engine.ErrorCount);
	}

	// At RebirthFloor it is played in JobTests.Rebirth.
	[Fact]
	public void Rebirth_RefusedBelowRebirthFloor()
	{
		// Floor 9 is one below the rebirth floor named in the refusal message.
		Start(save: Save(floor: 9, kills: 3));
		Enter();
		Tap("GuiMenu/BtnRebirth");
		Assert.Equal("Reward: 0 Blue Stones", Text("GuiRebirth/LabelReward"));
		Tap("GuiRebirth/BtnOk");
		Assert.Equal("You can be reborn from floor 10.", MsgBox());
		Assert.True(Open("GuiRebirth"));
		Assert.Equal(0, Db.userInfo.blueStone);
		Assert.Equal(9, Db.dungeonData.floor);
		// A refused rebirth creates no row for mission 0.
		Assert.Null(Db.FindMissionData(0));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Save_NewGameWithoutSaveAndRoundTrip()
	{
		// With no save file, Start builds a default game and writes nothing until Save is called.
		string folder = Start();
		// A default UserData with only the language set to English serialises the same as the
		// loaded game.
		Assert.Equal(JsonUtility.ToJson(new UserData { language = "English" }), JsonUtility.ToJson(Db));
		Assert.Equal(1, Db.userInfo.level);
		Assert.Equal(1, Db.dungeonData.floor);
		Assert.True(Db.optionData.bgmOn && Db.optionData.sfxOn);
		Assert.False(File.Exists(Path.Combine(folder, "userdata.json")));

		// A 30-digit value is far beyond the long range, so this checks that big gold survives a
		// save and reload.
		Data.Gold = System.Numerics.BigInteger.Parse("123456789012345678901234567890");
		Db.optionData.sfxOn = false;
		Db.heroDataList.Add(new HeroData { index = 1, level = 3 });
		Db.itemDataList.Add(new ItemData { index = 101, level = 2 });
		Db.skillDataList.Add(new SkillData { index = 5, level = 4 });
		Db.statDataList.Add(new StatData { index = 6, level = 7 });
		Db.missionDataList.Add(new MissionData { index = 4, count = 1 });
		Data.Save();
		string saved = JsonUtility.ToJson(Db);

		// Passing the folder skips the delete-and-create branch in Start, so the file written by
		// Data.Save is loaded again.
		Start(folder: folder);
		Assert.Equal(saved, JsonUtility.ToJson(Db));
		Assert.Equal(System.Numerics.BigInteger.Parse("123456789012345678901234567890"), Data.Gold);
		Assert.Equal(7, Db.FindStatData(6).level);
	}

	[Fact]
	public void TableFsm_InitGroupsRowsByUnitStateAndName()
	{
		TableFsm fsm = ScriptableObject.CreateInstance<TableFsm>();
		foreach (string row in new[] { "Knight Attack Attack1 a", "Goblin Attack Attack1 b", "Knight Attack Attack1 c", "Knight Skill Smash d", "Knight Attack Attack2 e" })
		{
			string[] f = row.Split(' ');
			fsm.m_list.Add(new TableFsm.Param { Unit = f[0], State = f[1], Name = f[2], Collider = f[3] });
		}
		// Init groups rows by Unit, then State, then Name, keeping the m_list order within each
		// list. A second call must not append the rows again.
		fsm.Init();
		fsm.Init();	// again: nothing doubled
		Assert.Equal(new[] { "Goblin", "Knight" }, fsm.m_listMap.Keys.OrderBy(k => k));
		Assert.Equal(new[] { "a", "c" }, fsm.m_listMap["Knight"]["Attack"]["Attack1"].Select(p => p.Collider));
		Assert.Equal(2, fsm.m_listMap["Knight"]["Attack"].Count);
		Assert.Equal("d", fsm.m_listMap["Knight"]["Skill"]["Smash"].Single().Collider);
		Assert.Single(fsm.m_listMap["Goblin"]["Attack"]["Attack1"]);
	}

	[Fact]
	public void BossFloor_SpawnsTheBossAndEndsAfterFiveKills()
	{
		// Floor 5 is a boss floor, so the 4 saved kills are dropped when the boss wave begins.
		Start(save: Save(floor: 5, kills: 4));
		Enter();
		Assert.True(Stage.IsBossFloor());
		Assert.Equal(0, Db.dungeonData.killMonster);	// the boss wave starts the count again
		List<Monster> monsters = SingletonMono<UnitManager>.Instance.MonsterList;
		Assert.Equal("GoblinKing", monsters[0].name);
		Assert.All(monsters.Skip(1), m => Assert.False(m.MonsterData.IsBoss));
		Assert.Equal("Boss", Text("GuiFloor/LabelFloor"));
		Assert.NotNull(Mgr<SoundMgr>().transform.Find("Warning"));	// played once
		Assert.Equal("0/5", Text("GuiMenu/LabelMonsterCount"));

		// The kill count is set straight in the save before each call. With 4 the floor stays, and
		// with 5 it ends and moves to 6.
		Db.dungeonData.killMonster = 4;
		Stage.OnDeathMonster();
		Assert.Equal(5, Db.dungeonData.floor);
		Db.dungeonData.killMonster = 5;
		Stage.OnDeathMonster();
		Assert.Equal(6, Db.dungeonData.floor);
		Assert.False(Stage.IsBossFloor());
		// Up to 6 seconds are allowed for the next wave to spawn and the floor label to read 6.
		Assert.True(Until(() => monsters.Count > 0 && monsters.All(m => !m.MonsterData.IsBoss) && Text("GuiFloor/LabelFloor") == "6", 6f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	// One floor back is played in JobTests.PlayerDeath.
	[Fact]
	public void Death_NeverBelowFloorOne()
	{
		Start(save: Save(floor: 1, kills: 5));
		Enter();
		// Dying on floor 1 keeps the floor at 1 but still clears the kills.
		Stage.OnDeathPlayer();
		Assert.Equal(1, Db.dungeonData.floor);
		Assert.Equal(0, Db.dungeonData.killMonster);
		// A normal floor shows a target of 8 kills.
		Assert.True(Until(() => Text("GuiMenu/LabelMonsterCount") == "0/8" && Text("GuiMenu/LabelFloor") == "1F", 3f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	// Korean from the system is played in JobTests.StartAtTitle.
	[Theory]
	[InlineData(SystemLanguage.Japanese, "", "Japan", "タッチしてスタート")]
	[InlineData(SystemLanguage.French, "", "English", "Touch to Start")]
	[InlineData(SystemLanguage.English, "Korean", "Korean", "터치하여 시작")]	// a stored choice stays
	public void Language_FromSystemWhenUnsetWithEnglishFallback(SystemLanguage system, string saved, string language, string start)
	{
		// An empty saved language means none is stored, so the system language decides. French
		// falls back to English.
		Start(language: system, save: Save(language: saved));
		// The short wait lets the title set its start label.
		Wait(0.1f);
		Assert.Equal(language, Db.language);
		Assert.Equal(start, Text("BtnStart/Label"));
	}

	// Each screen refuses an upgrade or purchase the player cannot pay for, and charges nothing.
	[Theory]
	[InlineData("Skill", "GuiSkill/Grid/#0/BtnUp", "Not enough Gold.")]
	[InlineData("Item", "GuiItem/GridWeapon/#0/BtnUp", "Not enough Gold.")]
	[InlineData("Stat", "GuiStat/Grid/#0/BtnUp", "Not enough Blue Stones.")]
	[InlineData("Shop", "GuiShop/Grid/#2/BtnBuy", "Not enough Luby.")]
	[InlineData("Costume", "GuiCostume/BtnUp", "Not enough Luby.")]
	public void NotEnoughCurrency_RefusedWithMessage(string screen, string button, string message)
	{
		Start(save: Save());
		Enter();
		Tap("GuiMenu/Btn" + screen);
		// A snapshot of the currencies is taken before the tap, so any charge shows as a
		// difference.
		string before = JsonUtility.ToJson(Db.userInfo);
		Tap(button);
		Assert.Equal(message, MsgBox());
		Assert.Equal(before, JsonUtility.ToJson(Db.userInfo));
		// Any upgrade rows that exist after the tap must still be at level 0. Hero 0 stays at its
		// starting level 1.
		Assert.All(Db.itemDataList.Select(d => d.level).Concat(Db.skillDataList.Select(d => d.level)).Concat(Db.statDataList.Select(d => d.level)), l => Assert.Equal(0, l));
		Assert.Equal(1, Db.FindHeroData(0).level);
		Assert.Equal(0, Engine.ErrorCount);
	}

	// At its LevelMax a row shows MAX and an upgrade charges nothing.
	[Theory]
	[InlineData("Skill", "GuiSkill/Grid/#0/BtnUp", "GuiSkill/Grid/#0/LabelPrice")]
	[InlineData("Item", "GuiItem/GridWeapon/#0/BtnUp", "GuiItem/GridWeapon/#0/LabelPrice")]
	[InlineData("Stat", "GuiStat/Grid/#0/BtnUp", "GuiStat/Grid/#0/LabelPrice")]
	public void MaxLevel_NoFurtherUpgrade(string screen, string button, string price)
	{
		UserData save = Save();
		// Plenty of every currency makes the level cap the only reason left for a refusal.
		save.userInfo = new UserInfo { gold = "1000000", blueStone = 1000, luby = 1000 };
		save.skillDataList.Add(new SkillData { index = 1, level = 10 });
		save.itemDataList.Add(new ItemData { index = 0, level = 5 });
		save.statDataList.Add(new StatData { index = 0, level = 50 });
		Start(save: save);
		Enter();
		Tap("GuiMenu/Btn" + screen);
		Assert.Equal("MAX", Text(price));
		// The whole save, not just the currencies, must stay unchanged after the tap.
		string before = JsonUtility.ToJson(Db);
		Tap(button);
		Assert.Equal(before, JsonUtility.ToJson(Db));
		Assert.Equal(0, Engine.ErrorCount);
	}
}
