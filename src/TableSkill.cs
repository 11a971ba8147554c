/*
 * A skill table asset whose rows carry a cooldown, a level cap, attack, price and an image name,
 * and can be found either by Index or by Name.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableSkill : ScriptableObject
public class TableSkill : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public int			Index;

		public string		Name;
		public float		CoolTime;		// 쿨타임
		public int			LevelMax;		// 최대레벨
		public int			Atk;			// 공격력
		public int			Price;			// 구입비용
		public string		Image;			// 스킬 이미지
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

	// 찾기
	public Param Find(string name)
	{
		// The same linear scan as the index lookup; when names repeat, the earlier row is
		// returned.
		foreach(var item in m_list) {  
			if(item.Name.Equals(name))	return item;
		}
		return null;
	}
}
