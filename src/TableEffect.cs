using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effect rows looked up by Name; a row with a null Name throws in FindEffect.
/// </summary>
public class TableEffect : ScriptableObject
{
	[System.Serializable]
	public class Param
	{
		public string Name;			// 이름.
		public float DelayFrame;	// 시작 딜레이 프레임.
		public float LifeTime;		// 제거 시간.
		public bool IsFollow;		// 소유자에게 붙임.
		public bool IsOwnerRot;		// 소유자 방향에 맞춤.
		public float ShakeDelayTime;// 흔들림 딜레이 타임.
		public float ShakeLifeTime;	// 흔들림 시간.
		public float ShakeAmount;	// 흔들림 정도.
		public Effect.EMultiType MultiType;		// 다중 생성 타입.
		public int Multi;			// 다중 생성 갯수.
		public float MultiDelay;	// 다중 생성 딜레이.
		public int PreLoad;			// 프리 로딩.
		public string Sound;		// 사운드.
		public string Prefab;		// 파일 이름.
	}

	public List<Param> m_list = new List<Param>();

	/// <summary>
	/// A linear scan per call that returns the first match, so duplicate names hide the later rows.
	/// </summary>
	public Param FindEffect(string name)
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
