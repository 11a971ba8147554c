// One test per job the game offers, each played through the host: its scenes, screens, prefabs,
// frame loop and taps.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test builds a save, starts the game, drives it only through taps, keys and waiting, then
/// checks both the stored data (Db) and the text on screen. Every test ends by asserting that the
/// engine logged no errors during the run.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Shorthand for the unit manager singleton. Tests read its MonsterList to count spawned
	/// monsters or to inspect them.
	/// </summary>
	static UnitManager Units { get { return SingletonMono<UnitManager>.Instance; } }

	[Fact]
	public void StartAtTitle()
	{
		// The save picks hero 1 but leaves the language empty. The asserts below therefore check
		// that the language is taken from the system language passed to Start.
		UserData save = new UserData { heroIndex = 1 };	// language unset
		save.optionData.bgmOn = false;
		Start(language: SystemLanguage.Korean, save: save);
		Wait(0.2f);
		Assert.Equal("StageTitle", Scene);
		Assert.Equal(1, Db.heroIndex);
		Assert.Equal("Korean", Db.language);
		// With background music switched off in the save, the title stage's private music source
		// is expected to sit at volume zero.
		Assert.Equal(0f, Field<AudioSource>(Object.FindObjectOfType<StageTitle>(), "m_audioBgm").volume);
		Assert.Equal("Mage", Hero.name);
		Assert.Equal(Unit.EState.Idle, Hero.State);
		// The start button label is expected in Korean, because the language came from the system
		// setting.
		Assert.Equal("터치하여 시작", Text("BtnStart/Label"));
		Assert.False(Open("GuiMenu"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void EnterDungeon()
	{
		Start();
		Assert.True(Tap("BtnStart"));
		// Tapping start brings up the loading panel. The test then allows up to three seconds for
		// it to close before checking the dungeon scene.
		Assert.True(Open("GuiLoading"));
		Assert.True(Until(() => !Open("GuiLoading"), 3f));
		Wait(0.1f);
		Assert.Equal("Dungeon_1", Scene);
		Assert.False(Obj("BtnStart").activeSelf);
		Assert.True(Open("GuiMenu"));
		// A first play opens the help panel by itself and sets GameScale to 0. Closing help at the
		// tap below restores it to 1.
		Assert.True(Open("GuiHelp"));
		Assert.True(Db.isTutorial);
		Assert.Equal(0f, GameScale);
		Assert.Equal("1", Text("GuiFloor/LabelFloor"));
		Assert.True(Sound("Field").isPlaying && Sound("Field").loop);
		// The number of monsters spawned must lie between one and the first game table row's
		// MonsterSize.
		Assert.InRange(Units.MonsterList.Count, 1, Tables.m_tableGame.m_list[0].MonsterSize);
		// Shot pools are filled in advance. The shot manager's child count must equal the sum of
		// PreLoad over every shot table row.
		Assert.Equal(Tables.m_tableShot.m_list.Sum(r => r.PreLoad), Mgr<ShotMgr>().transform.childCount);	// pools preloaded
		Vector3 offset = Field<Vector3>(Mgr<CameraMgr>(), "m_cameraOffset");
		Assert.NotEqual(Vector3.zero, offset);
		// The camera must sit at the hero's position plus its private offset, within 1e-3.
		Assert.True(Vector3.Distance(Hero.transform.position + offset, Camera.main.transform.position) < 1e-3f);
		Tap("GuiHelp/BtnClose");
		Assert.Equal(1f, GameScale);
		// Once help is closed, the hero is expected to reach the Attack state within five seconds.
		Assert.True(Until(() => Hero.State == Unit.EState.Attack, 5f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AutoBattleAndFloors()
	{
		// Floor 4 with 7 kills out of the floor's 8, matching the "2/8" seen in MenuHud. Only one
		// kill is left before floor 5.
		UserData save = Save(floor: 4, kills: 7);
		save.userInfo.exp = 90;
		foreach (int stat in new[] { 0, 2, 4, 7 })	// atk, hp, critical and evade rate: a sure, quick fight
			save.statDataList.Add(new StatData { index = stat, level = 20 });
		Start(save: save);
		Enter();
		Assert.Single(Units.MonsterList);	// only the kill the floor still needs
		Assert.True(Until(() => Db.dungeonData.floor == 5, 20f));
		Assert.Equal(0, Db.dungeonData.killMonster);
		// Worked: 90 + 40 = 130 exp. Level 2 with 30 exp left means level 1 consumed 100.
		Assert.Equal(2, Db.userInfo.level);	// 90 + 40 exp at floor 4
		Assert.Equal(30, Db.userInfo.exp);
		// Floor 5 is the boss floor: its label reads "Boss" and its counter starts at 0/5.
		Assert.True(Until(() => Units.MonsterList.Any(m => m.name == "GoblinKing"), 8f));
		Assert.Equal("Boss", Text("GuiFloor/LabelFloor"));
		Assert.Equal("0/5", Text("GuiMenu/LabelMonsterCount"));

		System.Numerics.BigInteger gold = Singleton<UserDataMgr>.Instance.Gold;
		// One flag comes back for each probe, in order. The fight is expected to show normal,
		// critical and miss numbers, more than one HP bar, effects, shots, a knocked-back monster
		// and dropped items.
		bool[] seen = Watch(20f,
			() => Active(Mgr<DamageNumberMgr>()) > 0,
			() => Active(Mgr<DamageCriticalMgr>()) > 0,
			() => Active(Mgr<DamageMissMgr>()) > 0,
			() => Active(Mgr<HpMgr>()) > 1,
			() => Active(Mgr<EffectMgr>()) > 0,
			() => Active(Mgr<ShotMgr>()) > 0,
			() => Units.MonsterList.Any(m => m != null && Field<Unit.EShot>(m, "m_eShot") == Unit.EShot.KnockBack),
			() => Active(Mgr<ItemMgr>()) > 0);
		Assert.Equal(new[] { true, true, true, true, true, true, true, true }, seen);
		// Gold is compared with the value read before watching, so it must grow during those
		// twenty seconds.
		Assert.True(Singleton<UserDataMgr>.Instance.Gold > gold);
		Assert.True(Db.dungeonData.floor >= 6);	// the boss floor ended
		Assert.True(Db.FindMissionData((int)TableMission.EType.FloorClear).count >= 2);
		Assert.True(Db.FindMissionData((int)TableMission.EType.LevelUp).count >= 1);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void PlayerDeath()
	{
		Start(save: Save(floor: 60, kills: 3));	// monsters there beat a new hero
		Enter();
		Player player = Hero;
		// The local captures the hero before death, so the same Player object is followed through
		// its respawn.
		Assert.True(Until(() => player.State == Unit.EState.Death, 30f));
		// Dying sends the hero back one floor (60 to 59) and resets the kill count.
		Assert.True(Until(() => Db.dungeonData.floor == 59, 5f));
		Assert.Equal(0, Db.dungeonData.killMonster);
		// The hero counts as back once it is out of the End and Death states and monsters have
		// spawned again. At that point its current HP must be full.
		Assert.True(Until(() => player.State != Unit.EState.End && player.State != Unit.EState.Death && Units.MonsterList.Count > 0, 5f));
		Assert.Equal(player.Hp, player.CurHp);
		Assert.Equal("59F", Text("GuiMenu/LabelFloor"));
		Assert.Equal("0/8", Text("GuiMenu/LabelMonsterCount"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Skills()
	{
		Start(save: Save());
		Enter();
		const string slot = "GuiMenu/GuiPlayerSkill/BtnSkill_";
		// The half-second wait comes before the first skill tap. The cooldown checks below are
		// timed from that tap.
		Wait(0.5f);
		Tap(slot + "1");
		Assert.Equal(Unit.EState.Skill, Hero.State);
		Assert.Equal("Whirlwind", Hero.AttackName);
		Assert.InRange(Fill(slot + "1/SprCoolTime"), 0.99f, 1f);
		// Slot 1's cooldown is 8 seconds, so the fill starts near 1. Worked: after 2 of the 8
		// seconds pass, the fill should be about 0.75, which lies inside the 0.5 to 0.9 range
		// asserted below.
		Assert.Equal("8.0", Text(slot + "1/LabelCoolTime"));
		Wait(2f);
		Assert.InRange(Fill(slot + "1/SprCoolTime"), 0.5f, 0.9f);
		Assert.True(Until(() => Hero.State != Unit.EState.Skill, 2f));
		Tap(slot + "1");	// still cooling down
		Assert.NotEqual(Unit.EState.Skill, Hero.State);

		Tap("GuiMenu/ToggleAutoSkill");
		Assert.True(Hero.IsAutoSkill);
		// With auto skill on, the hero uses slot 2 by itself, a skill named Charge. This is seen
		// by slot 2's cooldown fill rising above zero.
		Assert.True(Until(() => Fill(slot + "2/SprCoolTime") > 0f, 5f));
		Assert.Equal("Charge", Hero.AttackName);
		// Within 8 seconds slot 1's cooldown ends. Its label hides and its fill returns to 0.
		Assert.True(Until(() => !Obj(slot + "1/LabelCoolTime").activeSelf, 8f));
		Assert.Equal(0f, Fill(slot + "1/SprCoolTime"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, AppDef.EStore.SAMSUNG, "Korean", "4층", "스킬")]
	[InlineData(RuntimePlatform.LinuxPlayer, AppDef.EStore.GOOGLE, "English", "4F", "Skill")]
	public void MenuHud(RuntimePlatform platform, AppDef.EStore store, string language, string floor, string skill)
	{
		// Level 3, 150 exp and 2 kills on floor 4 are set so every HUD value below can be worked
		// out from the save.
		UserData save = Save(floor: 4, kills: 2, language: language);
		save.userInfo = new UserInfo { level = 3, exp = 150, gold = "123456", blueStone = 7, luby = 9 };
		save.missionDataList.Add(new MissionData { index = 2, count = 20 });
		Start(platform, store, save: save);
		Enter();
		Assert.Equal("3", Text("GuiMenu/LabelLevel"));
		// Worked: 150 exp fills half the bar, so level 3 needs 300. Likewise 2 of 8 kills gives
		// the 0.25 monster progress.
		Assert.Equal(0.5f, Fill("GuiMenu/LabelExpProgress"));
		// Worked: gold 123456 is shown as 123.45K, cut to two decimals rather than rounded up to
		// 123.46K.
		Assert.Equal("123.45K", Text("GuiMenu/LabelGold"));
		Assert.Equal("7", Text("GuiMenu/LabelBlueStone"));
		Assert.Equal("9", Text("GuiMenu/LabelLuby"));
		Assert.Equal(floor, Text("GuiMenu/LabelFloor"));
		Assert.Equal("2/8", Text("GuiMenu/LabelMonsterCount"));
		Assert.Equal(0.25f, Fill("GuiMenu/LabelMonsterProgress"));
		Assert.True(Obj("GuiMenu/MissionNew").activeSelf);
		Assert.Equal(skill, Text("GuiMenu/BtnSkill/Label"));
		bool korean = language == "Korean";
		// Two menu buttons appear only when the language is Korean. The ranking button is hidden
		// only for the store value in the first data row.
		Assert.Equal(korean, Obj("GuiMenu/BtnNaver").activeSelf);
		Assert.Equal(korean, Obj("GuiMenu/BtnCoupon").activeSelf);
		Assert.Equal(store != AppDef.EStore.SAMSUNG, Obj("GuiMenu/BtnRanking").activeSelf);

		Assert.True(Until(() => Db.userInfo.exp > 150, 15f));	// one kill counted
		Assert.Equal("3/8", Text("GuiMenu/LabelMonsterCount"));
		// Worked: one kill adds 40 exp at floor 4, giving 190 of 300. That is the same 40 seen in
		// AutoBattleAndFloors.
		Assert.Equal(190f / 300f, Fill("GuiMenu/LabelExpProgress"), 3);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void SkillUpgrade()
	{
		UserData save = Save();
		save.userInfo.gold = "1000";
		Start(save: save);
		Enter();
		Tap("GuiMenu/BtnSkill");
		Assert.True(Open("GuiSkill"));
		// Opening the skill panel pauses the game (GameScale 0), as every panel tested here does
		// until it is closed.
		Assert.Equal(0f, GameScale);
		Assert.Equal("LV. 0/10", Text("GuiSkill/Grid/#0/LabelLevel"));
		Assert.Equal("100", Text("GuiSkill/Grid/#0/LabelPrice"));
		// Worked: the first level costs 100 gold (1000 to 900), adds +10, and the next level's
		// price doubles to 200.
		Tap("GuiSkill/Grid/#0/BtnUp");
		Assert.Equal("900", Db.userInfo.gold);
		Assert.Equal(1, Db.FindSkillData(1).level);
		Assert.Equal("LV. 1/10", Text("GuiSkill/Grid/#0/LabelLevel"));
		Assert.Equal("+10", Text("GuiSkill/Grid/#0/LabelStat"));
		Assert.Equal("200", Text("GuiSkill/Grid/#0/LabelPrice"));
		Assert.Equal("900", Text("GuiMenu/LabelGold"));
		// A skill upgrade also counts one toward mission index 6.
		Assert.Equal(1, Db.FindMissionData(6).count);
		Tap("GuiSkill/BtnClose");
		Assert.Equal(1f, GameScale);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Equipment()
	{
		UserData save = Save();
		save.userInfo.gold = "10000";
		Start(save: save);
		Enter();
		Tap("GuiMenu/BtnItem");
		// Each weapon row stays locked until the row before it reaches its maximum level.
		Assert.False(Enabled("GuiItem/GridWeapon/#1/BtnUp"));	// locked until the first one is maxed
		int gold = 10000;
		// Each tap is charged the price the row showed just before it. Five taps reach the
		// weapon's maximum, after which the price reads MAX.
		for (int i = 0; i < 5; ++i)
		{
			gold -= int.Parse(Text("GuiItem/GridWeapon/#0/LabelPrice"));
			Tap("GuiItem/GridWeapon/#0/BtnUp");
			Assert.Equal(gold.ToString(), Db.userInfo.gold);
		}
		Assert.Equal(5, Db.FindItemData(0).level);
		Assert.Equal("MAX", Text("GuiItem/GridWeapon/#0/LabelPrice"));
		Assert.Equal("ATK. 25", Text("GuiItem/GridWeapon/#0/LabelStat"));
		Assert.True(Enabled("GuiItem/GridWeapon/#1/BtnUp"));
		Assert.False(Enabled("GuiItem/GridWeapon/#2/BtnUp"));

		Tap("GuiItem/TabArmor");
		gold -= int.Parse(Text("GuiItem/GridArmor/#0/LabelPrice"));
		Tap("GuiItem/GridArmor/#0/BtnUp");
		Assert.Equal(gold.ToString(), Db.userInfo.gold);
		Assert.Equal(1, Db.FindItemData(100).level);
		Assert.Equal("LV. 1/5", Text("GuiItem/GridArmor/#0/LabelLevel"));
		Assert.Equal("DEF. 3", Text("GuiItem/GridArmor/#0/LabelStat"));
		// Worked: five weapon upgrades plus one armor upgrade gives the ItemUp mission count of 6.
		Assert.Equal(6, Db.FindMissionData((int)TableMission.EType.ItemUp).count);
		Tap("GuiItem/BtnClose");
		Assert.Equal(1f, GameScale);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Stats()
	{
		UserData save = Save();
		save.userInfo.blueStone = 5;
		Start(save: save);
		Enter();
		// The hero's attack is read before buying, so the +5 from one Attack stat level can be
		// checked through the same function afterwards.
		int atk = Func.GetPlayerAtk(Hero.HeroData);
		Tap("GuiMenu/BtnStat");
		Assert.Equal("Attack", Text("GuiStat/Grid/#0/LabelName"));
		Assert.Equal("1", Text("GuiStat/Grid/#0/LabelPrice"));
		Tap("GuiStat/Grid/#0/BtnUp");
		Assert.Equal(4, Db.userInfo.blueStone);
		Assert.Equal("4", Text("GuiMenu/LabelBlueStone"));
		Assert.Equal("LV. 1/50", Text("GuiStat/Grid/#0/LabelLevel"));
		Assert.Equal("+5", Text("GuiStat/Grid/#0/LabelStat"));
		Assert.Equal(atk + 5, Func.GetPlayerAtk(Hero.HeroData));
		// The second price is read from the row rather than fixed, so the check holds however the
		// cost grows.
		int price = int.Parse(Text("GuiStat/Grid/#0/LabelPrice"));
		Tap("GuiStat/Grid/#0/BtnUp");
		Assert.Equal(4 - price, Db.userInfo.blueStone);	// charged what the row shows
		Tap("GuiStat/BtnClose");
		Assert.Equal(1f, GameScale);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Costumes()
	{
		UserData save = Save();
		save.userInfo.luby = 100;
		Start(save: save);
		Enter();
		Tap("GuiMenu/BtnCostume");
		// Grid row #1 is the Mage. Selecting it spawns a preview under Spawn. Buying is offered,
		// and equipping stays disabled until the costume is owned.
		Tap("GuiCostume/Grid/#1");	// preview the Mage
		Assert.NotNull(Obj("GuiCostume/Spawn/Mage"));
		Assert.True(Obj("GuiCostume/BtnBuy").activeSelf);
		Assert.False(Enabled("GuiCostume/BtnEquip"));
		Assert.Equal("50", Text("GuiCostume/LabelPrice"));
		Tap("GuiCostume/BtnBuy");
		// Worked: buying costs 50 luby (100 to 50). The upgrade below costs 20 more (50 to 30) and
		// raises the level to 2.
		Assert.Equal(50, Db.userInfo.luby);
		Assert.Equal(1, Db.FindHeroData(1).level);
		Assert.False(Obj("GuiCostume/BtnBuy").activeSelf);
		Tap("GuiCostume/BtnUp");
		Assert.Equal(30, Db.userInfo.luby);
		Assert.Equal(2, Db.FindHeroData(1).level);
		Assert.Equal("Exp +20%", Text("GuiCostume/LabelStat"));
		Assert.Equal("LV. 2/10", Text("GuiCostume/Grid/#1/LabelLevel"));
		Assert.True(Enabled("GuiCostume/BtnEquip"));
		// Equipping switches the live hero to the Mage and marks row #1 as equipped. The hero
		// resumes attacking after the panel closes.
		Tap("GuiCostume/BtnEquip");
		Assert.Equal(1, Db.heroIndex);
		Assert.Equal("Mage", Hero.name);
		Assert.Equal(1, Hero.HeroData.Index);
		Assert.True(Obj("GuiCostume/Grid/#1/ObjEquip").activeSelf);
		Tap("GuiCostume/BtnClose");
		Assert.True(Until(() => Hero.State == Unit.EState.Attack, 8f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Shop()
	{
		UserData save = Save();
		save.userInfo.luby = 20;
		save.userInfo.blueStone = 5;
		Start(RuntimePlatform.Android, save: save);
		Enter();
		Tap("GuiMenu/BtnShop");
		Assert.Equal(0f, GameScale);
		// Luby: asks first; cancel keeps everything, OK buys.
		Tap("GuiShop/Grid/#2/BtnBuy");
		// Row #2 costs luby and asks first. The cancelled try must leave the 20 luby untouched,
		// and the confirmed one takes 10 for 100,000 gold.
		Assert.Equal("Buy 100,000 Gold?", MsgBox());
		Tap("GuiMsgBox/TypeOkCancel/BtnCancel");
		Assert.Equal(20, Db.userInfo.luby);
		Tap("GuiShop/Grid/#2/BtnBuy");
		Tap("GuiMsgBox/TypeOkCancel/BtnOk");
		Assert.Equal(10, Db.userInfo.luby);
		Assert.Equal("100000", Db.userInfo.gold);
		Assert.Equal("Purchase complete.", MsgBox());
		Tap("GuiMsgBox/TypeOk/BtnOk");
		// Blue stone price: granted at once (the buy flow has no balance check).
		Tap("GuiShop/Grid/#3/BtnBuy");
		// Row #3 adds 50,000 gold, taking 100,000 to 150,000.
		Assert.Equal("150000", Db.userInfo.gold);
		Tap("GuiMsgBox/TypeOk/BtnOk");
		// A rewarded ad, then its cool time.
		Tap("GuiShop/Grid/#0/BtnBuy");
		Assert.Contains("[Advertisement] Show", Out);
		// The ad reward adds 5,000 gold, taking 150,000 to 155,000.
		Assert.Equal("155000", Db.userInfo.gold);
		Assert.Equal("You received the ad reward.", MsgBox());
		Tap("GuiMsgBox/TypeOk/BtnOk");
		Assert.Equal("Watched 1/10", Text("GuiShop/Grid/#0/LabelAdsCount"));
		Assert.False(Enabled("GuiShop/Grid/#0/BtnBuy"));
		// After the ad, its button is disabled and a 10:00 countdown starts. Either the full time
		// or a few seconds into the last minute are accepted.
		Assert.Matches("^(10:00|09:5[0-9])$", Text("GuiShop/Grid/#0/LabelTime"));
		// Cash goes to the platform's store, which answers unpaid.
		Assert.Equal("0.99", Text("GuiShop/Grid/#4/LabelPrice"));
		Tap("GuiShop/Grid/#4/BtnBuy");
		// The cash purchase is handed to the platform store manager with the product id. Luby
		// stays at 10 because no payment completes.
		Assert.Equal("luby_100", Mgr<SamsungMgr>().LastPurchase);
		Assert.Equal(10, Db.userInfo.luby);
		Assert.Null(Object.FindObjectOfType<AdmobMgr>());	// no banner in the paid version
		Tap("GuiShop/BtnClose");
		Assert.Equal(1f, GameScale);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Missions()
	{
		UserData save = Save();
		// Mission 2 starts one kill short of its goal of 20. The indicator is expected to turn on
		// within 15 seconds.
		save.missionDataList.Add(new MissionData { index = 2, count = 19 });
		Start(save: save);
		Enter();
		Assert.False(Obj("GuiMenu/MissionNew").activeSelf);
		Assert.True(Until(() => Obj("GuiMenu/MissionNew").activeSelf, 15f));
		int count = Db.FindMissionData(2).count;
		// A second kill can land before the count is read, so 20 or 21 is accepted. The label
		// below uses the read value.
		Assert.InRange(count, 20, 21);
		Tap("GuiMenu/BtnMission");
		Assert.Equal("Defeat monsters", Text("GuiMission/Grid/#1/LabelName"));
		Assert.Equal(count + " / 20", Text("GuiMission/Grid/#1/LabelCount"));
		Assert.True(Enabled("GuiMission/Grid/#1/BtnOk"));
		Tap("GuiMission/Grid/#1/BtnOk");
		// Claiming pays 5 luby, resets the count to 0, disables the button and clears the menu's
		// new-mission mark.
		Assert.Equal(5, Db.userInfo.luby);
		Assert.Equal("5", Text("GuiMenu/LabelLuby"));
		Assert.Equal(0, Db.FindMissionData(2).count);
		Assert.Equal("0 / 20", Text("GuiMission/Grid/#1/LabelCount"));
		Assert.False(Enabled("GuiMission/Grid/#1/BtnOk"));
		Assert.False(Obj("GuiMenu/MissionNew").activeSelf);
		Tap("GuiMission/BtnClose");
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Rebirth()
	{
		UserData save = Save(floor: 10);
		save.userInfo.level = 5;
		// Item, skill and stat levels are seeded so the rebirth check can tell which progress is
		// wiped and which survives.
		save.itemDataList.Add(new ItemData { index = 0, level = 3 });
		save.skillDataList.Add(new SkillData { index = 1, level = 2 });
		save.statDataList.Add(new StatData { index = 0, level = 4 });
		Start(save: save);
		Enter();
		Tap("GuiMenu/BtnRebirth");
		Assert.Equal("Current floor: 10F", Text("GuiRebirth/LabelFloor"));
		// Rebirth from floor 10 pays 1 blue stone.
		Assert.Equal("Reward: 1 Blue Stones", Text("GuiRebirth/LabelReward"));
		Tap("GuiRebirth/BtnOk");
		Assert.False(Open("GuiRebirth"));
		Assert.Equal(1, Db.userInfo.blueStone);
		Assert.True(Until(() => Db.dungeonData.floor == 1 && Units.MonsterList.Count > 0, 5f));
		Assert.Equal(1, Db.userInfo.level);
		Assert.Equal(0, Db.userInfo.exp);
		// Rebirth clears items and skills and resets level and exp, but keeps stat levels (Attack
		// stays at 4). Mission 0 gains one count and sets the new-mission mark.
		Assert.Empty(Db.itemDataList);
		Assert.Empty(Db.skillDataList);
		Assert.Equal(4, Db.FindStatData(0).level);
		Assert.Equal(1, Db.FindMissionData(0).count);
		Assert.True(Obj("GuiMenu/MissionNew").activeSelf);
		Assert.Equal("1F", Text("GuiMenu/LabelFloor"));
		Assert.Equal("1", Text("GuiMenu/LabelBlueStone"));
		Assert.True(Until(() => Hero.State == Unit.EState.Attack, 8f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Options()
	{
		Start(RuntimePlatform.Android, save: Save());
		Enter();
		Tap("GuiMenu/BtnShop");
		Tap("GuiShop/BtnClose");
		Tap("GuiMenu/BtnOption");
		Assert.Equal(0f, GameScale);
		Assert.Equal("Ver 1.0.0", Text("GuiOption/LabelVersion"));
		// Each toggle both writes the option into the save and mutes the matching audio source at
		// once.
		Tap("GuiOption/ToggleBgm");
		Assert.False(Db.optionData.bgmOn);
		Assert.True(Sound("Field").mute);
		Assert.Equal("BGM Off", Text("GuiOption/LabelBgm"));
		Tap("GuiOption/ToggleSfx");
		Assert.False(Db.optionData.sfxOn);
		Assert.True(Sound("UiButton").mute);
		Assert.Equal("SFX Off", Text("GuiOption/LabelSfx"));

		Tap("GuiOption/TabKorean");
		Assert.True(Obj("GuiMenu/BtnCoupon").activeSelf && Obj("GuiMenu/BtnNaver").activeSelf);
		// Switching to Japanese relabels the open option panel. It also relabels the menu, shop
		// and loading panels, including those not shown.
		Tap("GuiOption/TabJapan");
		Assert.Equal("Japan", Db.language);
		Assert.False(Obj("GuiMenu/BtnCoupon").activeSelf);
		Assert.Equal("BGM オフ", Text("GuiOption/LabelBgm"));
		Assert.Equal("スキル", Text("GuiMenu/BtnSkill/Label"));
		Assert.Equal("1階", Text("GuiMenu/LabelFloor"));
		Assert.Equal("広告を見て5,000ゴールド", Text("GuiShop/Grid/#0/LabelName"));
		Assert.Equal("ロード中...", Text("GuiLoading/LabelLoading"));

		Tap("GuiOption/BtnReview");
		// Actions that leave the game are checked only through the lines written to the captured
		// output.
		Assert.Contains("[OpenURL] " + AppDef.STORE_ADV_URL, Out);
		Tap("GuiOption/BtnBugReport");
		Assert.Contains("[OpenURL] mailto:support@mail.example", Out);
		Tap("GuiOption/BtnDataSave/BtnSave");
		Assert.Equal("クラウドにデータを保存しますか？", MsgBox());
		// Confirming the cloud save reaches the platform's save call. Cancelling the load must
		// not.
		Tap("GuiMsgBox/TypeOkCancel/BtnOk");
		Assert.Contains("[AndroidPlayGameMgr] SaveToCloud", Out);
		Tap("GuiOption/BtnDataSave/BtnLoad");
		Tap("GuiMsgBox/TypeOkCancel/BtnCancel");
		Assert.DoesNotContain("LoadFromCloud", Out);
		Tap("GuiOption/BtnClose");
		Assert.Equal(1f, GameScale);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Coupon()
	{
		Start(language: SystemLanguage.Korean, save: Save(language: "Korean"));
		Enter();
		Tap("GuiMenu/BtnCoupon");
		Assert.True(Open("GuiCoupon"));
		Assert.Equal(0f, GameScale);
		UIInput input = Obj("GuiCoupon/Input").GetComponent<UIInput>();
		input.value = "FREE-LUBY";
		Tap("GuiCoupon/BtnOk");
		// An unknown coupon shows the Korean "not found" message, empties the input and grants no
		// luby.
		Assert.Equal("존재하지 않는 쿠폰입니다.", MsgBox());
		Assert.Equal("", input.value);
		Assert.Equal(0, Db.userInfo.luby);
		Tap("GuiMsgBox/TypeOk/BtnOk");
		Tap("GuiCoupon/BtnClose");
		Assert.False(Open("GuiCoupon"));
		Assert.Equal(1f, GameScale);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void HelpAndBossPanels()
	{
		Start(save: Save());
		Enter();
		// The save marks the tutorial as done, so help does not open on entry, unlike in
		// EnterDungeon.
		Assert.False(Open("GuiHelp"));	// only the first play opens it by itself
		foreach (string panel in new[] { "Help", "Boss" })
		{
			Tap("GuiMenu/Btn" + panel);
			Assert.True(Open("Gui" + panel));
			Assert.Equal(0f, GameScale);
			Tap("Gui" + panel + "/BtnClose");
			Assert.False(Open("Gui" + panel));
			Assert.Equal(1f, GameScale);
		}
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void QuitDialog()
	{
		Start(save: Save());
		Enter();
		GameHost.Key("escape");
		Assert.True(Open("GuiAppQuit"));
		Assert.Equal(0f, GameScale);
		Tap("GuiAppQuit/BtnCancel");
		// The test waits one second after cancelling before checking the dialog is gone and the
		// game runs again.
		Wait(1f);
		Assert.False(Open("GuiAppQuit"));
		Assert.Equal(1f, GameScale);
		Assert.False(Engine.QuitRequested);
		GameHost.Key("escape");
		Assert.True(Open("GuiAppQuit"));
		Tap("GuiAppQuit/BtnOk");
		// Only OK asks the engine to quit. Cancel must leave QuitRequested false.
		Assert.True(Engine.QuitRequested);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void SaveAcrossRuns()
	{
		// Start returns the folder the save lives in. The same folder is reused by the second
		// Start below.
		string folder = Start();
		string file = Path.Combine(folder, "userdata.json");
		Enter();
		Assert.True(Until(() => Db.dungeonData.killMonster >= 2 && Db.userInfo.gold != "0", 20f));
		// Resuming must not write the save file. Pausing does, and the stored gold must match the
		// live gold.
		GameHost.Resume();
		Assert.False(File.Exists(file));	// coming back does not save
		GameHost.Pause();
		Assert.Equal(Db.userInfo.gold, JsonUtility.FromJson<UserData>(File.ReadAllText(file)).userInfo.gold);
		Wait(5f);
		GameHost.Quit();
		string saved = File.ReadAllText(file);
		// Quitting writes the whole save, and it must match a fresh serialization of Db exactly.
		Assert.Equal(JsonUtility.ToJson(Db), saved);

		Start(folder: folder);
		// A new run from the same folder must load data that serializes identically to what was
		// written.
		Assert.Equal(saved, JsonUtility.ToJson(Db));
		Enter();
		Assert.False(Open("GuiHelp"));
		Assert.Equal(Db.dungeonData.floor + "F", Text("GuiMenu/LabelFloor"));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void BackToTitle()
	{
		Start(save: Save());
		Enter();
		Assert.True(Until(() => Hero.State == Unit.EState.Attack, 5f));
		Tap("GuiMenu/BtnTitle");
		Assert.True(Until(() => Scene == "StageTitle" && !Open("GuiLoading"), 3f));
		Wait(0.2f);
		Assert.True(Obj("BtnStart").activeSelf);
		Assert.False(Open("GuiMenu"));
		Assert.False(Sound("Field").isPlaying);
		Assert.Empty(Units.MonsterList);
		Assert.Equal(Unit.EState.Idle, Hero.State);
		// Returning to the title puts the hero back at the origin, idle, with no monsters and the
		// field music stopped.
		Assert.Equal(Vector3.zero, Hero.transform.position);
		Enter();
		Assert.True(Until(() => Hero.State == Unit.EState.Attack, 5f));
		Assert.True(Sound("Field").isPlaying);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void Ads()
	{
		Start(free: true, save: Save());
		Enter();
		AdmobMgr admob = Mgr<AdmobMgr>();
		Assert.True(admob.IsInit);
		Assert.False(admob.IsBannerShown);
		Tap("GuiMenu/BtnSkill");
		// In the free build the banner is shown only while a panel is open. An interstitial counts
		// on the first panel opened.
		Assert.True(admob.IsBannerShown);
		Assert.Equal(1, admob.InterstitialCount);
		Tap("GuiSkill/BtnClose");
		Assert.False(admob.IsBannerShown);
		Tap("GuiMenu/BtnShop");
		Assert.True(admob.IsBannerShown);
		Assert.Equal(1, admob.InterstitialCount);	// the next one waits three minutes
		Tap("GuiShop/Grid/#1/BtnBuy");
		Assert.Contains("[Advertisement] Show", Out);
		Assert.Equal(5, Db.userInfo.luby);
		Assert.Equal(1, Db.unityAdsLubyCount);
		Tap("GuiMsgBox/TypeOk/BtnOk");
		Assert.False(Open("GuiIndicator"));
		// Waiting for the front-ad interval lets the next panel opening raise the interstitial
		// count to 2.
		Wait(AppDef.FRONT_ADS_WAIT_TIME);
		Tap("GuiShop/BtnClose");
		Tap("GuiMenu/BtnShop");
		Assert.Equal(2, admob.InterstitialCount);
		Assert.Equal(0, Engine.ErrorCount);
	}

	/// <summary>
	/// Each expected and absent string is split on '|'. An absent entry such as "[OneStore" matches
	/// any output line beginning with that text.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.Android, AppDef.EStore.GOOGLE, "[SamsungMgr] Init|[AndroidMgr] VersionReq|[AndroidMgr] MarketVersionReq|[AndroidPlayGameMgr] Login|[AndroidPlayGameMgr] PostLeaderboard 3|[AndroidPlayGameMgr] ShowLeaderboard", "[OneStore|[IOS")]
	[InlineData(RuntimePlatform.Android, AppDef.EStore.SAMSUNG, "[AndroidMgr] Init|[AndroidMgr] VersionReq|[SamsungMgr] Init", "MarketVersionReq|[AndroidPlayGameMgr]|[OneStore")]
	[InlineData(RuntimePlatform.Android, AppDef.EStore.ONE, "[AndroidMgr] Init|[AndroidMgr] VersionReq|[OneStoreIapManager] Init|[AndroidPlayGameMgr] Login|[AndroidPlayGameMgr] PostLeaderboard 3|[AndroidPlayGameMgr] ShowLeaderboard", "[SamsungMgr]|MarketVersionReq")]
	[InlineData(RuntimePlatform.IPhonePlayer, AppDef.EStore.GOOGLE, "[IOSIAPMgr] init|[IOSMgr] VersionName|[IOSMgr] CheckUpdate|[IOSMgr] Login|[IOSMgr] PostLeaderboard 3|[IOSMgr] ShowLeaderboard", "[Android|[SamsungMgr]")]
	public void PlatformStartAndLeaderboards(RuntimePlatform platform, AppDef.EStore store, string expected, string absent)
	{
		// The save's floor 3 is the value expected in the "PostLeaderboard 3" lines.
		Start(platform, store, save: Save(floor: 3));
		Enter();
		Tap("GuiMenu/BtnRanking");
		foreach (string line in expected.Split('|'))
			Assert.Contains(line, Out);
		foreach (string line in absent.Split('|'))
			Assert.DoesNotContain(line, Out);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TrailFlashImageEffectsCamera()
	{
		Start(save: Save());
		Wait(0.1f);
		Material twirl = Camera.main.GetComponent<TwirlEffect>().material, vortex = Camera.main.GetComponent<VortexEffect>().material;
		// The camera's twirl and vortex shader values are checked at the title, before the dungeon
		// loads.
		Assert.Equal(50f, twirl.GetFloat("_Angle"));
		Assert.Equal(0.3f, twirl.GetFloat("_RadiusX"));
		Assert.Equal(0.4f, vortex.GetFloat("_RadiusX"));

		Enter();
		Player player = Hero;
		WeaponTrail trail = player.GetComponentInChildren<WeaponTrail>();
		CameraMgr cameraMgr = Mgr<CameraMgr>();
		Vector3 offset = Field<Vector3>(cameraMgr, "m_cameraOffset"), start = Camera.main.transform.position;
		// Measures how far the camera is from its follow point, the hero plus the camera offset.
		System.Func<float> off = () => Vector3.Distance(Camera.main.transform.position, player.transform.position + offset);
		HashSet<Material> flashed = new HashSet<Material>();
		bool[] seen = Watch(15f,
			() => player.State == Unit.EState.Attack && trail.IsPlaying && trail.PointCount > 0,
			() => player.State == Unit.EState.MoveNavi && !trail.IsPlaying,
			() => Units.MonsterList.Where(m => m != null).Select(m => Field<List<Material>>(m, "m_materialList")[0])
				.Where(m => m.GetFloat("_RimIntensity") == 3f).Count(m => flashed.Add(m)) > 0,
			() => flashed.Any(m => m.GetFloat("_RimIntensity") == 0f),
			() => player.State == Unit.EState.Attack && Field<float>(cameraMgr, "m_shakeAmount") > 0f && off() > 1e-4f,
			() => off() > 1f);
		// The sixth flag is expected false: camera shake moves the camera off its follow point,
		// but never by more than one unit. The third probe is true only on a frame where a monster
		// material first shows a rim intensity of 3. flashed.Add returns true just once per
		// material, and the fourth probe then needs one of them back at 0.
		Assert.Equal(new[] { true, true, true, true, true, false }, seen);
		Assert.NotEqual(start, Camera.main.transform.position);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
