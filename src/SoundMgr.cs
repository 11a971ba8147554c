using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays TableSound rows by name: one AudioSource per sound on a child object; BGM loops (one at a
/// time), SFX plays once; the option mutes each kind.
/// </summary>
public class SoundMgr : SingletonMono<SoundMgr>
{
	Dictionary<string, AudioSource> m_sourceMap = new Dictionary<string, AudioSource>();

	AudioSource GetSource(TableSound.Param param)
	{
		AudioSource source;
		if (!m_sourceMap.TryGetValue(param.Name, out source))
		{
			GameObject obj = new GameObject(param.Name);
			obj.transform.parent = transform;

			source = obj.AddComponent<AudioSource>();
			source.clip = SingletonMono<AssetBundleMgr>.Instance.Load(param.File, typeof(AudioClip)) as AudioClip;
			// loop marks a BGM source.
			source.loop = param.Type == ESoundType.BGM;
			RefreshOption(source);

			m_sourceMap.Add(param.Name, source);
		}

		return source;
	}

	void RefreshOption(AudioSource source)
	{
		OptionData option = Singleton<UserDataMgr>.Instance.m_db.optionData;
		source.mute = source.loop ? !option.bgmOn : !option.sfxOn;
	}

	public void PreLoad()
	{
		foreach (TableSound.Param param in SingletonMono<TableMgr>.Instance.m_tableSound.m_list)
		{
			GetSource(param);
		}
	}

	public void Play(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		TableSound.Param param = SingletonMono<TableMgr>.Instance.m_tableSound.Find(name);
		if (param == null)
		{
			return;
		}

		AudioSource source = GetSource(param);
		if (param.Type == ESoundType.BGM)
		{
			foreach (AudioSource other in m_sourceMap.Values)
			{
				if (other != source && other.loop)
				{
					other.Stop();
				}
			}

			// A playing BGM goes on without restarting.
			if (!source.isPlaying)
			{
				source.Play();
			}
		}
		else
		{
			source.Play();
		}
	}

	public void Stop(string name)
	{
		AudioSource source;
		if (!string.IsNullOrEmpty(name) && m_sourceMap.TryGetValue(name, out source))
		{
			source.Stop();
		}
	}

	public void RefreshOption()
	{
		foreach (AudioSource source in m_sourceMap.Values)
		{
			RefreshOption(source);
		}
	}
}
