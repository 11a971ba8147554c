using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Global tuning; all shown callers read only m_list[0], so an empty list throws.
/// </summary>
public class TableGame : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public int PlayerLevelUpExp;	// 플레이어 레벨 업 경험치.
		public int PlayerDropExpAdd;	// 플레이어 경험치 획득량 증가값.
		public int PlayerHpAdd;			// 플레이어 체력 증가값 - %.
		public int PlayerAtkAdd;		// 플레이어 공격력 증가값 - %.
		public int PlayerDefAdd;		// 플레이어 방어력 증가값 - %.
		public int PlayerEvadeAdd;		// 플레이어 회피율 증가값 - %.
		public int RebirthFloor;		// 환생 반영 층.
		public int MonsterSize;			// 몬스터 사이즈.
		public int MonsterHpAdd;		// 몬스터 체력 증가값.
		public int MonsterAtkAdd;		// 몬스터 공격력 증가값.
		public int BufFloorMonster;		// 몬스터 레벨 버프 층.
		public int BufFloorMonsterHpAdd;		// 몬스터 레벨 버프 체력 증가값.
		public int BufFloorMonsterAtkAdd;		// 몬스터 레벨 버프 공격력 증가값.
		public int GoldAdd;						// 몬스터 처치 보상 골드 증가값.
		public int BlueStoneAdd;				// 몬스터 처치 보상 블루 스톤 증가값.
		public int LubyAdd;						// 몬스터 처치 보상 럭키 주사위 획득 층 증가값.
		/// <summary>
		/// Must not be zero, because StageGame divides the floor by it to find boss floors.
		/// </summary>
		public int BossFloor;					// 보스 출몰 층수.
		public int EquipmentAdd;				// 갱신식 장비 획득 층수 증가값.
	}

	public List<Param> m_list = new List<Param>();


}
