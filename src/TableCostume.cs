using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Costume rows; Find returns the first row with a matching Index, or null when none matches.
/// </summary>
public class TableCostume : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public int Index;						// 인덱스.
		public EType Type;						// 타입.
		public float Stat;						// 값.
		public int LevelMax;					// 최대 레벨.
		public int Price;						// 가격.
		public int PriceUp;						// 가격 증가값.
		public string Text;						// 이름과 설명.
	}

	// 타입.
	public enum EType
	{
		/// <summary>
		/// Enum order is part of serialized asset data; inserting a value shifts the stored types.
		/// </summary>
		Ads,									// 광고.
		BlueStone,								// 블루 스톤.
		Gold,									// 골드.
		Exp,									// 경험치 획득량.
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
