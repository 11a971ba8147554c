/*
 * A sound table asset that maps a sound Name to its ESoundType and file name; Find returns the
 * first row with that Name, or null.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableSound : ScriptableObject
public class TableSound : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public string			Name;
		public ESoundType		Type;
		public string			File;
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
