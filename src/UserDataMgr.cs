using System.IO;
using System.Numerics;
using UnityEngine;

/// <summary>
/// Owns the save data (m_db): loads it once per run, saves it under persistentDataPath.
/// </summary>
public class UserDataMgr : Singleton<UserDataMgr>
{
	public UserData m_db = null;
	public bool m_initData = false;
	public string m_version = "1.0.0";

	string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "userdata.json"); }
	}

	public BigInteger Gold
	{
		get { return BigInteger.Parse(m_db.userInfo.gold); }
		set { m_db.userInfo.gold = value.ToString(); }
	}

	// Every stage's Awake calls this; the file is read only while nothing is loaded, so the data
	// in play survives scene loads. A missing file gives a new game.
	public void Load()
	{
		if (m_db != null)
		{
			return;
		}

		if (File.Exists(FilePath))
		{
			m_db = JsonUtility.FromJson<UserData>(File.ReadAllText(FilePath));
		}
		else
		{
			m_db = new UserData();
		}
	}

	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath, JsonUtility.ToJson(m_db));
	}

	// Counts one step of a mission from the mission table, then updates the menu's new mark.
	public void AddMission(int index)
	{
		if (SingletonMono<TableMgr>.Instance.m_tableMission.Find(index) == null)
		{
			return;
		}

		MissionData data = m_db.FindMissionData(index);
		if (data == null)
		{
			data = new MissionData();
			data.index = index;
			m_db.missionDataList.Add(data);
		}
		data.count++;

		GuiMenu menu = SingletonUi<GuiMenu>.Instance;
		if (menu != null)
		{
			menu.NewActive(m_db.IsNewMission());
		}
	}

	public void AddMission(TableMission.EType type)
	{
		AddMission((int)type);
	}

	// Blue stones for a rebirth: one for RebirthFloor and one more per floor above it.
	public int GetRebirthReward()
	{
		int rebirthFloor = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].RebirthFloor;
		return Mathf.Max(0, m_db.dungeonData.floor - rebirthFloor + 1);
	}
}
