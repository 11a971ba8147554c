using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item drop rows; Find returns the first row whose Name matches, or null.
/// </summary>
public class TableItem : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public string Name;				// 이름.
		public int PreLoad;				// 프리 로딩.
		public Item.EType Type;			// 타입.
		public float DropRate;			// 드랍 비율.
		public float MoveSpeed;			// 이동 속도.
		public string Sound;			// 사운드.
		public string HitSound;			// 히트 사운드.
		public string HitEffect;		// 히트 이팩트.
		public string Prefab;			// 파일 이름.
	}
	
	public List<Param> m_list = new List<Param>();

	/// <summary>
	/// A linear scan with an exact, case-sensitive match.
	/// </summary>
	public Param Find(string name)
	{
		foreach (Param param in m_list)
		{
			if (param.Name.Equals(name))
			{
				return param;
			}
		}
		
		return null;
	}
}
