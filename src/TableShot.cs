/*
 * A shot table asset with one serialized row per projectile type: timing, life, speed, spawn
 * spread, multi-shot settings, and the names of its hit sound, hit effect and prefab, looked up by
 * Name.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableShot : ScriptableObject
public class TableShot : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	[System.Serializable]
	public class Param
	{
		public string			Name;
		public int				PreLoad;
		public float			DelayFrame;

		public float			LifeTime;	// 생존시간
		public int				Life;		// 생명치

		public Shot.EType		Type;
		public float			Speed;
		public float			RandomSpawnSize;

		public int				Multi;		// 멀티탄환 수량
		public float			MultiDelay;	// 멀티탄환 간격 초

		public string			HitSound;
		public string			HitEffect;
		public string			Prefab;
	}

	public List<Param> m_list = new List<Param>();

	// 찾기
	public Param Find(string name)
	{
		// The first row with a matching Name wins; null is returned when no row matches.
		foreach(var item in m_list) {  
			if(item.Name.Equals(name))	return item;
		}
		return null;
	}
}
