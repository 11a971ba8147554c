// Host API: starts the game as Unity's player would and plays the user's part (taps, keys, time).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Start must run before any other member; Tap and Key each end with one Engine.Step so their
/// effects show in the next call, and Find resolves the paths that Tap, Show and List take.
/// </summary>
public static class GameHost
{
	/// <summary>
	/// The defaults give a Linux player for the Google store in English, saving under a folder
	/// named save relative to the working directory.
	/// </summary>
	public class HostOptions
	{
		public string SaveFolder = "save";
		public RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public AppDef.EStore Store = AppDef.EStore.GOOGLE;
		public bool Free;
		public SystemLanguage Language = SystemLanguage.English;
	}

	public static void Start(HostOptions options)
	{
		// Order matters here: Application values are set before the singletons are reset and the
		// tables are woken. The UI is built before the scenes are registered because the scene
		// builders use UiBuilder.BtnStart, BtnTitle and Menu.
		Engine.Reset();
		Directory.CreateDirectory(options.SaveFolder);
		Application.persistentDataPath = Path.GetFullPath(options.SaveFolder);
		Application.platform = options.Platform;
		Application.systemLanguage = options.Language;
		AppDef.STORE_TYPE = options.Store;
		AppDef.FREE_VERSION = options.Free;
		ResetSingletons();

		// TableMgr as the first scene holds it: every table assigned before its Awake.
		GameObject tableObj = new GameObject("TableMgr");
		tableObj.SetActive(false);
		TableMgr tables = tableObj.AddComponent<TableMgr>();
		// Only public instance fields whose names start with m_table are filled, each from
		// Resources at Table/ plus the field's type name, so a TableHero field loads
		// Table/TableHero.
		foreach (FieldInfo f in typeof(TableMgr).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.Name.StartsWith("m_table"))
				f.SetValue(tables, Resources.Load("Table/" + f.FieldType.Name, f.FieldType));
		}
		// Kept across loads so the LoadScene below and later stage changes keep these same tables.
		UnityEngine.Object.DontDestroyOnLoad(tableObj);
		tableObj.SetActive(true);

		PrefabBuilder.Register(tables);
		UiBuilder.Build();
		SceneBuilder.Register();
		SceneManager.LoadScene("StageTitle");
		Engine.Step();
	}

	// The plain C# singletons outlive Engine.Reset; a new run starts them afresh.
	static void ResetSingletons()
	{
		// Any generic base whose definition name starts with Singleton matches, so
		// SingletonMono<T> qualifies too. Each closed base has its own statics, and reaching one
		// from several derived types just clears it again.
		foreach (Type t in typeof(TableMgr).Assembly.GetTypes())
		{
			for (Type b = t.BaseType; b != null; b = b.BaseType)
			{
				if (!b.IsGenericType || !b.GetGenericTypeDefinition().Name.StartsWith("Singleton"))
					continue;
				foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Const and readonly fields are skipped; value-type fields get their default
					// and reference fields become null.
					if (!f.IsInitOnly && !f.IsLiteral)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
		}
	}

	public static void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	public static bool Tap(string path)
	{
		GameObject obj = Find(path);
		// An object that is inactive in the hierarchy counts as not found, so a hidden button
		// cannot be tapped; DontRequireReceiver lets a tap on an object without OnClick pass
		// silently.
		if (obj == null || !obj.activeInHierarchy)
			return false;
		obj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
		return true;
	}

	public static bool Key(string name)
	{
		// Escape, in any letter case, is the only key; any other name returns false and presses
		// nothing.
		if (!name.Equals("escape", StringComparison.OrdinalIgnoreCase))
			return false;
		Input.PressKey(KeyCode.Escape);
		Engine.Step();
		return true;
	}

	public static void Pause()
	{
		Engine.Broadcast("OnApplicationPause", true);
	}

	public static void Resume()
	{
		Engine.Broadcast("OnApplicationPause", false);
	}

	public static void Quit()
	{
		Engine.Broadcast("OnApplicationQuit", null);
	}

	// Each active label, sprite fill, button state and toggle value under the path.
	public static List<string> Show(string path)
	{
		List<string> lines = new List<string>();
		GameObject obj = Find(path);
		// Unlike List, an inactive object is reported as not found here; the object itself prints
		// as ".".
		if (obj == null || !obj.activeInHierarchy)
			lines.Add("not found: " + path);
		else
			Show(obj.transform, ".", lines);
		return lines;
	}

	static void Show(Transform tm, string rel, List<string> lines)
	{
		UILabel label = tm.GetComponent<UILabel>();
		if (label != null)
			lines.Add(rel + ": \"" + label.text.Replace("\n", "\\n") + "\"");
		UISprite sprite = tm.GetComponent<UISprite>();
		if (sprite != null)
			lines.Add(rel + ": " + (sprite.spriteName.Length > 0 ? "sprite " + sprite.spriteName + " " : "") + "fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
		UIButton button = tm.GetComponent<UIButton>();
		if (button != null)
			lines.Add(rel + ": button " + (button.isEnabled ? "enabled" : "disabled"));
		UIToggle toggle = tm.GetComponent<UIToggle>();
		if (toggle != null)
			lines.Add(rel + ": toggle " + (toggle.value ? "on" : "off"));
		List<Transform> active = ActiveChildren(tm);
		for (int i = 0; i < active.Count; ++i)
		{
			// A name shared by several active siblings is replaced by its index among the active
			// children, which Find's #N reads back: active children A, B, A print as #0, B, #2.
			string seg = active.FindAll(c => c.name == active[i].name).Count > 1 ? "#" + i : active[i].name;
			Show(active[i], rel == "." ? seg : rel + "/" + seg, lines);
		}
	}

	// The children of the object at the path; inactive ones are marked.
	public static List<string> List(string path)
	{
		List<string> lines = new List<string>();
		GameObject obj = Find(path);
		// Only a missing object fails: an inactive one is still listed, with its children under
		// their plain names even when names repeat.
		if (obj == null)
		{
			lines.Add("not found: " + path);
			return lines;
		}
		for (int i = 0; i < obj.transform.childCount; ++i)
		{
			GameObject child = obj.transform.GetChild(i).gameObject;
			lines.Add(child.name + (child.activeSelf ? "" : " (inactive)"));
		}
		return lines;
	}

	// "Root/Child/#N/...": a scene root, then child names; "#N" is the N-th active child.
	// Where names repeat, an active object wins over an inactive one.
	public static GameObject Find(string path)
	{
		string[] segs = path.Split('/');
		Transform cur = null;
		foreach (GameObject obj in Engine.SceneObjects)
		{
			// Among roots named segs[0], the first active one wins, or the first one found when
			// none is active.
			if (obj.transform.parent == null && obj.name == segs[0] && (cur == null || obj.activeSelf && !cur.gameObject.activeSelf))
				cur = obj.transform;
		}
		for (int i = 1; cur != null && i < segs.Length; ++i)
		{
			Transform found = null;
			int n;
			// A segment such as #2 picks the third active child and yields null when fewer exist,
			// which ends the walk; # followed by a non-number is matched as a plain name.
			if (segs[i].StartsWith("#") && int.TryParse(segs[i].Substring(1), out n))
			{
				List<Transform> active = ActiveChildren(cur);
				found = n < active.Count ? active[n] : null;
			}
			else
			{
				for (int c = 0; c < cur.childCount; ++c)
				{
					Transform child = cur.GetChild(c);
					if (child.name == segs[i] && (found == null || child.gameObject.activeSelf && !found.gameObject.activeSelf))
						found = child;
				}
			}
			cur = found;
		}
		return cur == null ? null : cur.gameObject;
	}

	static List<Transform> ActiveChildren(Transform tm)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < tm.childCount; ++i)
		{
			if (tm.GetChild(i).gameObject.activeSelf)
				list.Add(tm.GetChild(i));
		}
		return list;
	}
}
