// Stand-in for Unity's player loop and the host side of the engine: the frame loop, message
// dispatch, coroutines, scene loading and prefab registration. `Engine` itself is not Unity API:
// the host program calls it to do what Unity's player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; set; }
		// Exceptions and errors logged since the last Reset (Unity logs them and goes on).
		public static int ErrorCount { get; internal set; }
		public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static List<GameObject> s_roots = new List<GameObject>();
		internal static List<Object> s_pendingDestroy = new List<Object>();
		internal static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		internal static string s_activeScene = "";
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static AsyncOperation s_loadOp;
		static string s_loadName;
		static bool s_loadAsync;
		static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		public static IEnumerable<GameObject> SceneObjects { get { return s_roots.ToList().SelectMany(r => r.transform.Subtree()); } }

		// The scene objects active in the hierarchy, depth-first; an inactive branch is skipped whole.
		internal static IEnumerable<GameObject> ActiveObjects { get { return s_roots.ToList().Where(r => r.activeInHierarchy).SelectMany(r => ActiveSubtree(r.transform)); } }

		static IEnumerable<GameObject> ActiveSubtree(Transform t)
		{
			yield return t.gameObject;
			foreach (Transform c in t.m_children.ToList())
				if (c.gameObject.m_activeSelf)
					foreach (GameObject g in ActiveSubtree(c)) yield return g;
		}

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		public static void RegisterPrefab(string path, GameObject root)
		{
			s_roots.Remove(root);
			root.m_isAsset = true;
			root.m_activeSelf = true;
			s_prefabs[path] = root;
		}

		public static void Run(float seconds)
		{
			for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0 && !QuitRequested; --i) Step();
		}

		public static void Step()
		{
			FrameCount++;
			Time.Advance();
			Input.BeginFrame();
			UpdateSceneLoad();
			List<MonoBehaviour> list = Behaviours();
			foreach (MonoBehaviour mb in list)
			{
				if (!mb.m_started && mb.isActiveAndEnabled) { mb.m_started = true; Call(mb, "Start", null); }
			}
			Physics.Step();
			foreach (MonoBehaviour mb in list) if (mb.m_started && mb.isActiveAndEnabled) Call(mb, "Update", null);
			foreach (GameObject go in ActiveObjects.ToList())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToList())
					if (!(c is MonoBehaviour) && !c.m_destroyed && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate();
			}
			RunCoroutines();
			foreach (MonoBehaviour mb in list) if (mb.m_started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
			List<Object> pending = s_pendingDestroy.ToList();
			s_pendingDestroy.Clear();
			foreach (Object o in pending) Object.DestroyImmediate(o);
		}

		// Sends a message (OnApplicationPause, OnApplicationQuit) to every active script.
		public static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.isActiveAndEnabled) Call(mb, message, arg);
		}

		// Destroys every object and forgets scenes, prefabs and pending work (a fresh run).
		public static void Reset()
		{
			foreach (GameObject go in s_roots.ToList())
			{
				foreach (GameObject g in go.transform.Subtree().ToList())
				{
					g.m_destroyed = true;
					foreach (Component c in g.m_components) c.m_destroyed = true;
				}
			}
			s_roots.Clear();
			s_pendingDestroy.Clear();
			s_coroutines.Clear();
			s_scenes.Clear();
			s_prefabs.Clear();
			Resources.s_cache.Clear();
			s_loadOp = null;
			s_activeScene = "";
			QuitRequested = false;
			ErrorCount = 0;
			Time.timeScale = 1f;
			Time.time = 0f;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return ActiveObjects.SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToList();
		}

		internal static Component CreateComponent(Type type, GameObject go)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			return c;
		}

		// Awake (once) and OnEnable for a script whose object is active in the hierarchy.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb.m_enabled && !mb.m_enableCalled && mb.gameObject.activeInHierarchy) Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			mb.m_enableCalled = true;
			Call(mb, "OnEnable", null);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_enableCalled) return;
			mb.m_enableCalled = false;
			Call(mb, "OnDisable", null);
		}

		// Runs Awake/OnEnable or OnDisable over a subtree whose activity in the hierarchy changed.
		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (GameObject g in go.transform.Subtree().ToList())
			{
				foreach (Behaviour b in g.m_components.OfType<Behaviour>().ToList())
				{
					MonoBehaviour mb = b as MonoBehaviour;
					if (mb == null)
					{
						if (!now) b.OnEngineDisable();
					}
					else if (now && g.activeInHierarchy && !mb.m_destroyed) Wake(mb);
					else if (!now)
					{
						Disable(mb);
						StopCoroutines(mb);
					}
				}
			}
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.m_destroyed) return;
			List<GameObject> tree = go.transform.Subtree().ToList();
			if (go.activeInHierarchy)
				foreach (GameObject g in tree)
					foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToList()) Disable(mb);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_components.ToList()) Dispose(c);
				g.m_destroyed = true;
			}
			Transform p = go.transform.m_parent;
			if (p != null) p.m_children.Remove(go.transform); else s_roots.Remove(go);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c is Transform) return;
			if (c is MonoBehaviour mb) Disable(mb);
			Dispose(c);
			c.gameObject.m_components.Remove(c);
		}

		// OnDestroy for a script that woke, its coroutines stopped, the component marked destroyed.
		static void Dispose(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.m_awoken) Call(mb, "OnDestroy", null);
				StopCoroutines(mb);
			}
			c.m_destroyed = true;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (s_methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return s_methods[(type, name)] = m;
		}

		// Calls a script method by name, as Unity's messages do; exceptions are logged, not thrown.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null || mb.m_destroyed) return m != null;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_coroutines.ToList())
				if (c.m_owner == (object)owner) { c.m_done = true; s_coroutines.Remove(c); }
		}

		static void Advance(Coroutine co)
		{
			co.m_lastFrame = FrameCount;
			co.m_waitFor = null;
			while (!co.m_done && co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; co.m_stack.Clear(); }
				if (co.m_done) return;
				if (!moved) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.m_wait = w.m_seconds;
				else co.m_waitFor = y;
				return;
			}
			co.m_done = true;
			s_coroutines.Remove(co);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToList())
			{
				if (co.m_done || co.m_lastFrame == FrameCount) continue;
				if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) { co.m_done = true; s_coroutines.Remove(co); continue; }
				if (co.m_wait > 0f)
				{
					co.m_wait -= Time.deltaTime;
					if (co.m_wait > 0f) continue;
				}
				if (co.m_waitFor is Coroutine other && !other.m_done) continue;
				if (co.m_waitFor is AsyncOperation op && !op.isDone) continue;
				Advance(co);
			}
		}

		internal static AsyncOperation LoadScene(string name, bool async)
		{
			s_loadOp = new AsyncOperation();
			s_loadName = name;
			s_loadAsync = async;
			if (!async) UpdateSceneLoad();
			return s_loadOp;
		}

		// An async load reports growing progress for a few frames, then swaps the scene.
		static void UpdateSceneLoad()
		{
			AsyncOperation op = s_loadOp;
			if (op == null) return;
			if (s_loadAsync && op.progress < 0.9f)
			{
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				return;
			}
			if (!op.allowSceneActivation) return;
			s_loadOp = null;
			foreach (GameObject go in s_roots.ToList()) if (!go.m_dontDestroy) DestroyObject(go);
			s_activeScene = s_loadName;
			Action build;
			if (s_scenes.TryGetValue(s_loadName, out build)) build();
			else Debug.LogError("Scene '" + s_loadName + "' couldn't be loaded.");
			op.progress = 1f;
			op.isDone = true;
		}
	}

	public static class Time
	{
		/// <summary>
		/// The frame time is the constant Engine.FrameTime scaled by timeScale, so each frame
		/// advances game time by exactly 1/30 s × timeScale, whatever the wall clock does. Unity
		/// measures the real length of the last frame instead.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		internal static void Advance() { time += deltaTime; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Frames here always last the constant Engine.FrameTime, whatever this is set to. In Unity
		/// the value paces the frame rate.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Defaults to the process's current directory. Unity gives a fixed, platform-dependent
		/// folder for each application.
		/// </summary>
		public static string persistentDataPath { get; set; } = System.IO.Directory.GetCurrentDirectory();
		/// <summary>
		/// Only logs and sets QuitRequested, which makes Engine.Run stop stepping. Unity's
		/// Application.Quit shuts the player down, and it is ignored in the editor.
		/// </summary>
		public static void Quit() { Debug.Log("[Application] Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the URL. Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Input
	{
		static HashSet<KeyCode> s_pending = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		// Host API: the key counts as pressed during the next frame.
		public static void PressKey(KeyCode key) { s_pending.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		internal static void BeginFrame() { s_down = s_pending; s_pending = new HashSet<KeyCode>(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.ErrorCount++; Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Engine.ErrorCount++; Console.WriteLine("Exception: " + e); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		// Prefabs come from the host's registrations, ScriptableObjects from <path>.json; art is missing.
		public static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (Engine.s_prefabs.TryGetValue(path, out prefab)) return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
			if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			Object asset;
			if (s_cache.TryGetValue(path, out asset)) return asset;
			string file = System.IO.Path.Combine(Engine.ResourcesFolder, path + ".json");
			if (!System.IO.File.Exists(file)) return null;
			ScriptableObject so = ScriptableObject.CreateInstance(type);
			JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(file), so);
			so.name = System.IO.Path.GetFileName(path);
			return s_cache[path] = so;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// RequireComponent discards the type it is given, so it has no effect in this stub. In Unity
	/// the attribute makes the named component get added alongside the script.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName, true); }
		/// <summary>
		/// The old scene is destroyed, with its OnDisable and OnDestroy calls, and the new one is
		/// built before this call returns. Unity's SceneManager.LoadScene completes in the next
		/// frame, so the current objects stay alive until then.
		/// </summary>
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, false); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.s_activeScene }; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	// StageGame imports this namespace (Unity's social platform classes); nothing from it is used.
	public class Leaderboard { }
}
