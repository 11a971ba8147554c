/*
 * Plain [System.Serializable] classes hold the save record. UserData is the root: it owns the
 * options, dungeon progress and user info objects, plus lists of small entries keyed by index with
 * a level or count. Lookups scan a list by index, and IsNewMission matches the mission entries
 * against TableMgr's mission table.
 */
using System.Collections.Generic;

// Save data, written as JSON by UserDataMgr; field defaults are a new game.

[System.Serializable]
public class OptionData
{
	public bool bgmOn = true;
	public bool sfxOn = true;
}

[System.Serializable]
public class DungeonData
{
	/// <summary>
	/// UserDataMgr.GetRebirthReward reads this: with RebirthFloor 10, floor 12 gives 12 - 10 + 1 =
	/// 3 blue stones, and floor 9 or lower gives 0.
	/// </summary>
	public int floor = 1;
	public int killMonster = 0;
}

[System.Serializable]
public class UserInfo
{
	public int level = 1;
	public int exp = 0;
	public int blueStone = 0;
	public int luby = 0;
	/// <summary>
	/// UserDataMgr.Gold reads this with BigInteger.Parse and stores value.ToString(), so it must
	/// stay an integer in that text form.
	/// </summary>
	public string gold = "0";		// BigInteger as text.
}

[System.Serializable]
public class HeroData
{
	public int index;
	public int level;
}

[System.Serializable]
public class ItemData
{
	public int index;
	public int level;
}

[System.Serializable]
public class SkillData
{
	public int index;
	public int level;
}

[System.Serializable]
public class StatData
{
	public int index;
	public int level;
}

[System.Serializable]
public class MissionData
{
	public int index;
	public int count;
}

[System.Serializable]
public class UserData
{
	public string language = string.Empty;
	public OptionData optionData = new OptionData();
	public bool isTutorial = false;
	public string today = string.Empty;
	public int unityAdsCount = 0;
	public int unityAdsLubyCount = 0;
	public float unityAdsRemainTime = 0f;
	public float unityAdsLubyRemainTime = 0f;
	public int heroIndex = 0;
	public List<HeroData> heroDataList = new List<HeroData>();
	public DungeonData dungeonData = new DungeonData();
	public int topFloor = 0;
	public UserInfo userInfo = new UserInfo();
	public List<ItemData> itemDataList = new List<ItemData>();
	public List<SkillData> skillDataList = new List<SkillData>();
	public List<StatData> statDataList = new List<StatData>();
	public List<MissionData> missionDataList = new List<MissionData>();

	// Each Find returns the first entry with the index, or null.
	public HeroData FindHeroData(int index)
	{
		// List.Find scans from the front, so if an index appears twice, these methods never reach
		// the later entries.
		return heroDataList.Find(data => data.index == index);
	}

	public ItemData FindItemData(int index)
	{
		return itemDataList.Find(data => data.index == index);
	}

	public SkillData FindSkillData(int index)
	{
		return skillDataList.Find(data => data.index == index);
	}

	public StatData FindStatData(int index)
	{
		return statDataList.Find(data => data.index == index);
	}

	public MissionData FindMissionData(int index)
	{
		return missionDataList.Find(data => data.index == index);
	}

	// True when a mission's count has reached its Size, so its reward can be claimed.
	public bool IsNewMission()
	{
		foreach (MissionData data in missionDataList)
		{
			TableMission.Param param = SingletonMono<TableMgr>.Instance.m_tableMission.Find(data.index);
			// A saved mission whose row is gone from the table is skipped; for example, count 5
			// against Size 5 is enough to return true.
			if (param != null && data.count >= param.Size)
			{
				return true;
			}
		}

		return false;
	}
}
