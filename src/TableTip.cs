/*
 * A tip table asset holding only a list of tip texts; it has no lookup method, only the public
 * m_list.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableTip : ScriptableObject
public class TableTip : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public string		Text;
	}

	public List<Param> m_list = new List<Param>();
}
