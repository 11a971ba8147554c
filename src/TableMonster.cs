/*
 * A monster table asset with one serialized row per monster, holding combat stats, one skill
 * reference and a prefab name, looked up by name.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableMonster : ScriptableObject
public class TableMonster : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public string		Name;				// 이름
		public bool			IsBoss;				// 보스유무

		public float 		AttackCoolTime;		// 공격 쿨타임
		public float 		MoveSpeed;			// 이동속도

		public int			Hp;					// 체력
        public int          Atk;                // 공격력
        public int			Def;				// 방어력
		public int			CriRate;			// 크리확률
		public int			EvadeRate;			// 회피확률

		public int			Skill_1;			// 스킬(1)

		public string		Prefab;				// 프리팹
	}

	public List<Param> m_list = new List<Param>();


	// 검색
	public Param Find(string name)
	{
		foreach(var item in m_list) {  
			// Linear scan with an ordinal, case-sensitive comparison; it returns the first row
			// whose Name matches, or null when none does.
			if(item.Name.Equals(name))	return item;
		}
		return null;
	}
}
