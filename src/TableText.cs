/*
 * A localization table asset in which each row holds one key with its Korean, English and Japanese
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableText : ScriptableObject
public class TableText : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public string			KEY;
		public string			Korean;
		public string			English;
		public string			Japan;
	}

	public List<Param> m_list = new List<Param>();


	// 텍스트 얻기
	public string GetText(string key)
	{
		var textData = Find(key);
		if(textData == null) return string.Empty;

		// The column is chosen by exact match on the user's saved language string: "Japan" returns
		// the Japan column. A missing key, or any other language, yields an empty string rather
		// than null.
		if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("Korean"))	return textData.Korean;
		if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("English"))	return textData.English;
		if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("Japan"))	return textData.Japan;

		return string.Empty;		
	}

	// 찾기
	public Param Find(string key)
	{
		foreach(var item in m_list) {  
			if(item.KEY.Equals(key))	return item;
		}
		return null;
	}
}
