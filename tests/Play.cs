// Shared helper: a fresh game in a new temp save folder, the dungeon entered as a player would,
// and short readers for widgets, the save and the console output of the stand-ins.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public const string Ui = "UI Root/Camera/";
	static StringWriter s_out;
	static string s_folder;

	static Play()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (s_folder != null) Directory.Delete(s_folder, true); };
	}

	public static UserData Db { get { return Singleton<UserDataMgr>.Instance.m_db; } }
	public static TableMgr Tables { get { return SingletonMono<TableMgr>.Instance; } }
	public static Player Hero { get { return SingletonMono<UnitManager>.Instance.Player; } }
	public static StageGame Stage { get { return SingletonMono<StageMgr>.Instance.CurrentStage as StageGame; } }
	// What the stand-ins and the engine printed since Start.
	public static string Out { get { return s_out.ToString(); } }

	// Starts the host on the title scene; a given save is written first. Returns the save folder.
	public static string Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, AppDef.EStore store = AppDef.EStore.GOOGLE,
		bool free = false, SystemLanguage language = SystemLanguage.English, UserData save = null, string folder = null)
	{
		if (folder == null)
		{
			// The previous test's folder goes; a new game gets its own.
			if (s_folder != null)
				Directory.Delete(s_folder, true);
			folder = s_folder = Directory.CreateTempSubdirectory("dw").FullName;
		}
		if (save != null)
			File.WriteAllText(Path.Combine(folder, "userdata.json"), JsonUtility.ToJson(save));
		s_out = new StringWriter();
		Console.SetOut(s_out);
		UnityEngine.Random.InitState(7);
		GameHost.Start(new GameHost.HostOptions { SaveFolder = folder, Platform = platform, Store = store, Free = free, Language = language });
		return folder;
	}

	// A new game's save with the run already at a floor (set straight in the save, not played).
	public static UserData Save(int floor = 1, int kills = 0, string language = "English")
	{
		UserData db = new UserData { language = language, isTutorial = true };
		db.dungeonData.floor = floor;
		db.dungeonData.killMonster = kills;
		return db;
	}

	// Taps the title's start widget, waits for the dungeon to load and closes the first-play help.
	public static void Enter()
	{
		Assert.True(Tap("BtnStart"));
		Assert.True(Until(() => Scene == "Dungeon_1" && !Open("GuiLoading"), 3f));
		if (Open("GuiHelp"))
			Tap("GuiHelp/BtnClose");
	}

	public static string Scene { get { return SingletonMono<StageMgr>.Instance.GetActiveSceneName(); } }

	public static bool Tap(string path) { return GameHost.Tap(Ui + path); }
	public static void Wait(float seconds) { GameHost.Wait(seconds); }
	public static GameObject Obj(string path) { return GameHost.Find(Ui + path); }
	public static string Text(string path) { return Obj(path).GetComponent<UILabel>().text; }
	public static float Fill(string path) { return Obj(path).GetComponent<UISprite>().fillAmount; }
	public static bool Enabled(string path) { return Obj(path).GetComponent<UIButton>().isEnabled; }
	public static bool Open(string screen) { return Obj(screen).activeSelf; }
	public static string MsgBox() { return Open("GuiMsgBox") ? Text("GuiMsgBox/Msg") : null; }
	public static T Mgr<T>() where T : MonoBehaviour { return SingletonMono<T>.Instance; }
	public static float GameScale { get { return Singleton<TimeMgr>.Instance.GetTimeScale("Game"); } }

	// The field named in a script, private ones included (state no accessor shows).
	public static T Field<T>(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (f != null)
				return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	// The active children of a pool manager (shown damage numbers, bars, effects, drops, shots).
	public static int Active(MonoBehaviour mgr)
	{
		int n = 0;
		foreach (Transform child in mgr.transform)
			n += child.gameObject.activeSelf ? 1 : 0;
		return n;
	}

	// The AudioSource SoundMgr plays a TableSound row through.
	public static AudioSource Sound(string name) { return Mgr<SoundMgr>().transform.Find(name).GetComponent<AudioSource>(); }

	// Runs frames until the condition holds (true) or the time is up (false).
	public static bool Until(Func<bool> cond, float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / Engine.FrameTime); i > 0; --i)
		{
			if (cond())
				return true;
			Engine.Step();
		}
		return cond();
	}

	// Runs frames for the time given and tells which conditions held in any frame.
	public static bool[] Watch(float seconds, params Func<bool>[] conds)
	{
		bool[] seen = new bool[conds.Length];
		for (int i = Mathf.RoundToInt(seconds / Engine.FrameTime); i > 0; --i)
		{
			Engine.Step();
			for (int c = 0; c < conds.Length; ++c)
				seen[c] |= conds[c]();
		}
		return seen;
	}
}
