/*
 * A minimal table asset with a name, cooldown, index and trail flag per row, looked up by Name
 * with the same linear scan as the other tables.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableTemplate : ScriptableObject
public class TableTemplate : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public string		Name;

		public float		CoolTime;	// 쿨타임
		public int			Index;
		public bool			IsTrail;
	}

	public List<Param> m_list = new List<Param>();


	// 찾기
	public Param Find(string name)
	{
		foreach(var item in m_list) {  
			if(item.Name.Equals(name))	return item;
		}
		return null;
	}
}
