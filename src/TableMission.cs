/*
 * A mission table asset whose rows hold an index, a text, a size and a luby reward, found by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableMission : ScriptableObject
public class TableMission : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	// Mission indices (TableMission.Param.Index).
	public enum EType
	{
		/// <summary>
		/// The values are explicit and skip 1, so casting one of them to int gives the Index to
		/// pass to Find.
		/// </summary>
		Rebirth = 0, MonsterKill = 2, FloorClear = 3, LevelUp = 4, ItemUp = 5, SkillUp = 6
	}

	[System.Serializable]
	public class Param
	{
		public int			Index;
		public string		Text;
		public int			Size;

		public int			RewardLuby;
	}

	public List<Param> m_list = new List<Param>();


	// 찾기
	public Param Find(int index)
	{
		foreach(var item in m_list) {  
			if(item.Index == index)	return item;
		}
		return null;
	}
}
