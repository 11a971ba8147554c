using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animation state rows; Init must run before m_listMap is read, or the map stays empty.
/// </summary>
public class TableFsm : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public string Unit;					// 대상
		public string State;				// 상태.
		public string Name;					// 이름.
		public float TimeScale;				// 타임스케일.
		public float Frame;					// 30프레임.
		public float MoveCancelFrame;		// 이동으로 캔슬 프레임.
		public string Collider;				// 콜라이더.
		public float ColliderStartFrame;	// 콜라이더 시작 프레임.
		public float ColliderEndFrame;		// 콜라이더 종료 프레임.
		public float DamageRate;			// 공격력 비율.
		public float MoveStartFrame;		// 이동 시작 프레임.
		public float MoveEndFrame;			// 이동 종료 프레임.
		public float MoveSpeed;				// 이동 속도.
		public bool IsTrail;				// 잔상.
		public float ShakeDelayTime;		// 흔들림 딜레이 타임.
		public float ShakeLifeTime;			// 흔들림 시간.
		public float ShakeAmount;			// 흔들림 정도.
		public float KnockBackTime;			// 넉백 시간.
		public float KnockBackRate;			// 넉백 비율.
		public float KnockBackSpeed;		// 넉백 이동 속도.
		public string Voice;				// 음성.
		public string Sound;				// 사운드.
		public float SoundFrame;			// 사운드 프레임.
		public string HitSound;				// 히트 사운드.
		public string Shot;					// 발사체.
		public string Effect;				// 이펙트.
		public string HitEffect;			// 히트 이펙트.
	}

	public List<Param> m_list = new List<Param>();

	// Unit - State - Name
	public Dictionary<string, Dictionary<string, Dictionary<string, List<Param>>>> m_listMap = new Dictionary<string, Dictionary<string, Dictionary<string, List<Param>>>>();

	/// <summary>
	/// Rebuilds the Unit, State, Name index from m_list. Rows sharing all three keys are kept in
	/// list order under one entry. A null key throws ArgumentNullException.
	/// </summary>
	public void Init()
	{
		// Clearing first lets Init be called again without adding duplicate rows.
		m_listMap.Clear();

		for (int i = 0; i < m_list.Count; ++i)
		{
			if (!m_listMap.ContainsKey(m_list[i].Unit))
			{
				m_listMap.Add(m_list[i].Unit, new Dictionary<string, Dictionary<string, List<Param>>>());
			}

			if (!m_listMap[m_list[i].Unit].ContainsKey(m_list[i].State))
			{
				m_listMap[m_list[i].Unit].Add(m_list[i].State, new Dictionary<string, List<Param>>());
			}

			if (!m_listMap[m_list[i].Unit][m_list[i].State].ContainsKey(m_list[i].Name))
			{
				m_listMap[m_list[i].Unit][m_list[i].State].Add(m_list[i].Name, new List<Param>());
			}

			m_listMap[m_list[i].Unit][m_list[i].State][m_list[i].Name].Add(m_list[i]);
		}
	}
}
