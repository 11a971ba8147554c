using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named time channels ("Game"): each scales the frame's delta time; 1 for an unknown channel.
/// </summary>
public class TimeMgr : Singleton<TimeMgr>
{
	Dictionary<string, float> m_timeScaleMap = new Dictionary<string, float>();

	public void Init()
	{
		m_timeScaleMap.Clear();
	}

	public void SetTimeScale(string name, float timeScale)
	{
		m_timeScaleMap[name] = timeScale;
	}

	public float GetTimeScale(string name)
	{
		float timeScale;
		if (m_timeScaleMap.TryGetValue(name, out timeScale))
		{
			return timeScale;
		}

		return 1f;
	}

	public float GetDeltaTime(string name)
	{
		return Time.deltaTime * GetTimeScale(name);
	}

	// Today's date as "yyyyMMdd"; it changes once a day.
	public string GetToday()
	{
		return DateTime.Now.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
	}

	// "mm:ss", or "h:mm:ss" from one hour on.
	public string GetTimeString(int seconds)
	{
		int hour = seconds / 3600;
		int min = seconds / 60 % 60;
		int sec = seconds % 60;
		if (hour > 0)
		{
			return string.Format("{0}:{1:00}:{2:00}", hour, min, sec);
		}

		return string.Format("{0:00}:{1:00}", min, sec);
	}
}
