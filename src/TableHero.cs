using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero rows; the Index and Name lookups each return the first match or null.
/// </summary>
public class TableHero : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public int Index;						// 인덱스.
		public string Name;						// 이름.
		public int LevelMax;					// 최대 레벨.
		public float AttackCoolTime;			// 공격 쿨타임.
		public float MoveSpeed;					// 이동 속도.
		public int Hp;							// 체력.
		public int Atk;							// 공격력.
		public int Def;							// 방어력.
		public int CriRate;						// 크리티컬 비율.
		public int EvadeRate;					// 회피 비율.
		public int Skill_1;						// 스킬 1.
		public int Skill_2;						// 스킬 2.
		public int Skill_3;						// 스킬 3.
		public string Icon;						// 아이콘.
		public string Prefab;					// 파일 이름.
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

	/// <summary>
	/// Name.Equals throws on a row with a null Name.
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
