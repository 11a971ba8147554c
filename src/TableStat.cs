/*
 * A stat upgrade table asset in which each row names the stat it raises, the amount, a level cap
 * and a price, found by Index.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableStat : ScriptableObject
public class TableStat : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	public enum EType
	{
		Atk, Def, Hp, CriPower, CriRate, GoldDrop, RunSpeed, EvadeRate
	}

	[System.Serializable]
	public class Param
	{
		public int				Index;

		public string			Text;
		public EType			Type;
		public float			Stat;
		public int				LevelMax;
		/// <summary>
		/// Reuses the shop's price types, so a stat can be priced in ads, cash, blue stone or luby.
		/// </summary>
		public TableShop.EPriceType PriceType;
		public int				Price;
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
