using System.Numerics;
using UnityEngine;

/// <summary>
/// Game formulas: hero and monster stats, drops, rewards and prices, from the tables and the save.
/// </summary>
public static class Func
{
	static UserData Db
	{
		get { return Singleton<UserDataMgr>.Instance.m_db; }
	}

	static TableMgr Table
	{
		get { return SingletonMono<TableMgr>.Instance; }
	}

	static TableGame.Param Game
	{
		get { return SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0]; }
	}

	// Sum of level * Stat over the bought stats of this type.
	static float GetStat(TableStat.EType type)
	{
		float stat = 0f;
		foreach (StatData data in Db.statDataList)
		{
			TableStat.Param param = Table.m_tableStat.Find(data.index);
			if (param != null && param.Type == type)
			{
				stat += data.level * param.Stat;
			}
		}

		return stat;
	}

	// The base value raised by addPercent % for each user level above 1.
	static float LevelUp(int value, int addPercent)
	{
		return value * (1f + addPercent * (Db.userInfo.level - 1) / 100f);
	}

	#region Player
	public static int GetPlayerAtk(TableHero.Param hero)
	{
		return Mathf.FloorToInt(LevelUp(hero.Atk, Game.PlayerAtkAdd) + GetStat(TableStat.EType.Atk));
	}

	// Equipment defence is separate: GetItemDef().
	public static int GetPlayerDef(TableHero.Param hero)
	{
		return Mathf.FloorToInt(LevelUp(hero.Def, Game.PlayerDefAdd) + GetStat(TableStat.EType.Def));
	}

	public static int GetPlayerHp(TableHero.Param hero)
	{
		return Mathf.FloorToInt(LevelUp(hero.Hp, Game.PlayerHpAdd) + GetStat(TableStat.EType.Hp));
	}

	public static int GetPlayerCriRate(TableHero.Param hero)
	{
		return Mathf.FloorToInt(hero.CriRate + GetStat(TableStat.EType.CriRate));
	}

	// Extra damage on a critical hit.
	public static float GetPlayerCriPower(TableHero.Param hero)
	{
		return GetStat(TableStat.EType.CriPower);
	}

	public static int GetPlayerEvadeRate(TableHero.Param hero)
	{
		return Mathf.FloorToInt(LevelUp(hero.EvadeRate, Game.PlayerEvadeAdd) + GetStat(TableStat.EType.EvadeRate));
	}

	public static float GetPlayerMoveSpeed(TableHero.Param hero)
	{
		return hero.MoveSpeed * (1f + GetStat(TableStat.EType.RunSpeed) / 100f);
	}

	// Level * Atk of the learned skill named attackName; 0 when not learned.
	public static int GetPlayerSkillPower(TableHero.Param hero, string attackName)
	{
		TableSkill.Param param = Table.m_tableSkill.Find(attackName);
		if (param == null)
		{
			return 0;
		}

		SkillData data = Db.FindSkillData(param.Index);
		return data == null ? 0 : data.level * param.Atk;
	}
	#endregion

	#region Equipment
	public static int GetItemAtk(int level, TableEquipment.Param item)
	{
		return level * item.Atk;
	}

	public static int GetItemDef(int level, TableEquipment.Param item)
	{
		return level * item.Def;
	}

	// Attack of every owned weapon.
	public static int GetItemAtk()
	{
		int atk = 0;
		foreach (ItemData data in Db.itemDataList)
		{
			TableEquipment.Param param = Table.m_tableEquipment.Find(data.index);
			if (param != null && param.Type == TableEquipment.EType.Weapon)
			{
				atk += GetItemAtk(data.level, param);
			}
		}

		return atk;
	}

	// Defence of every owned armour.
	public static int GetItemDef()
	{
		int def = 0;
		foreach (ItemData data in Db.itemDataList)
		{
			TableEquipment.Param param = Table.m_tableEquipment.Find(data.index);
			if (param != null && param.Type == TableEquipment.EType.Armor)
			{
				def += GetItemDef(data.level, param);
			}
		}

		return def;
	}
	#endregion

	#region Monster
	// Floors above 1 add MonsterHpAdd each; every BufFloorMonster floors add BufFloorMonsterHpAdd.
	public static int GetMonsterHp(TableMonster.Param monster)
	{
		return monster.Hp + FloorAdd(Game.MonsterHpAdd, Game.BufFloorMonsterHpAdd);
	}

	public static int GetMonsterAtk(TableMonster.Param monster)
	{
		return monster.Atk + FloorAdd(Game.MonsterAtkAdd, Game.BufFloorMonsterAtkAdd);
	}

	static int FloorAdd(int add, int bufAdd)
	{
		int floor = Db.dungeonData.floor;
		int buf = Game.BufFloorMonster > 0 ? floor / Game.BufFloorMonster : 0;
		return add * (floor - 1) + bufAdd * buf;
	}

	public static int GetMonsterEvadeRate(TableMonster.Param monster)
	{
		return monster.EvadeRate;
	}
	#endregion

	// True with a chance of rate %.
	public static bool IsPercentRate(float rate)
	{
		return Random.Range(0f, 100f) < rate;
	}

	#region Reward
	public static int GetDropExp()
	{
		return Game.PlayerDropExpAdd * Db.dungeonData.floor;
	}

	public static int GetLevelUpExp()
	{
		return Game.PlayerLevelUpExp * Db.userInfo.level;
	}

	// GoldAdd per floor, raised by the GoldDrop stat %.
	public static int GetDropGoldAdd()
	{
		float gold = Game.GoldAdd * Db.dungeonData.floor;
		return Mathf.FloorToInt(gold * (1f + GetStat(TableStat.EType.GoldDrop) / 100f));
	}

	public static int GetDropBlueStoneAdd()
	{
		return Game.BlueStoneAdd * Db.dungeonData.floor;
	}

	// Costume level * Stat; hero 0 is owned from the start (level 1 without a save entry).
	public static float GetCostumeRate(int heroIndex)
	{
		TableCostume.Param costume = Table.m_tableCostume.Find(heroIndex);
		if (costume == null)
		{
			return 0f;
		}

		HeroData data = Db.FindHeroData(heroIndex);
		int level = data != null ? data.level : (heroIndex == 0 ? 1 : 0);
		return level * costume.Stat;
	}

	// Sum of the costume rates (%) of this type over the owned heroes.
	static float GetCostumeRate(TableCostume.EType type)
	{
		float rate = 0f;
		foreach (TableCostume.Param costume in Table.m_tableCostume.m_list)
		{
			if (costume.Type == type)
			{
				rate += GetCostumeRate(costume.Index);
			}
		}

		return rate;
	}

	public static int GetCostumeRewardExp(int exp)
	{
		return Mathf.FloorToInt(exp * GetCostumeRate(TableCostume.EType.Exp) / 100f);
	}

	public static int GetCostumeRewardGold(int gold)
	{
		return Mathf.FloorToInt(gold * GetCostumeRate(TableCostume.EType.Gold) / 100f);
	}

	public static int GetCostumeRewardBlueStone(int blueStone)
	{
		return Mathf.FloorToInt(blueStone * GetCostumeRate(TableCostume.EType.BlueStone) / 100f);
	}

	// Extra gold of an ad reward of size gold; the rate is kept to 0.01 %.
	public static BigInteger GetCostumeRewardAds(string size)
	{
		int rate = Mathf.FloorToInt(GetCostumeRate(TableCostume.EType.Ads) * 100f);
		return BigInteger.Parse(size) * rate / 10000;
	}
	#endregion

	#region Price
	// 100 gold per grade step (Grade + 1) for each level to reach.
	public static BigInteger GetEquipmentUpPrice(int level, TableEquipment.Param item)
	{
		return new BigInteger(100) * (item.Grade + 1) * (level + 1);
	}

	// Price for each level to reach, as the stat screen prices stats.
	public static BigInteger GetSkillUpPrice(int level, TableSkill.Param skill)
	{
		return new BigInteger(skill.Price) * (level + 1);
	}

	static readonly string[] m_goldUnit = { "", "K", "M", "B", "T" };

	// Below 10000 as is; else 2 decimals and a unit: K, M, B, T, then aa, ab, ... (e.g. 12.34K).
	public static string ConvertGold(string gold)
	{
		if (gold.Length <= 4)
		{
			return gold;
		}

		int unit = (gold.Length - 1) / 3;
		int head = gold.Length - unit * 3;
		string unitName = unit < m_goldUnit.Length ? m_goldUnit[unit]
			: string.Concat((char)('a' + (unit - m_goldUnit.Length) / 26), (char)('a' + (unit - m_goldUnit.Length) % 26));
		return string.Format("{0}.{1}{2}", gold.Substring(0, head), gold.Substring(head, 2), unitName);
	}
	#endregion
}
