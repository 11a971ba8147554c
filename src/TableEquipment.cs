using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Equipment rows with attack and defense stats; Find returns the first matching Index or null.
/// </summary>
public class TableEquipment : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public int Index;						// 인덱스.
		public string Text;						// 이름과 설명.
		public int Grade;						// 등급.
		public int LevelMax;					// 최대 레벨.
		public EType Type;						// 타입.
		public int Atk;							// 공격력 값.
		public int Def;							// 방어력 값.
		public string Image;					// 이미지.
	}

	// 타입.
	public enum EType
	{
		/// <summary>
		/// Reordering these changes what stored Type values mean.
		/// </summary>
		Weapon,									// 무기.
		Armor,									// 방어구.
	}

	public List<Param> m_list = new List<Param>();

	public Param Find(int index)
	{
		foreach (Param param in m_list)
		{
			if (param.Index == index)
			{
				return param;
			}
		}

		return null;
	}
}
