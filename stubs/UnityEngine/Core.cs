// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and ScriptableObject, with Unity's life cycle, null rules, hierarchy and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }
		/// <summary>
		/// The flags are only stored and nothing here reads them, while Unity uses them to hide
		/// objects or keep them out of saving and unloading.
		/// </summary>
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { if (obj) Engine.s_pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) Engine.DestroyObject(go);
			else if (obj is Component c) Engine.DestroyComponent(c);
			else obj.m_destroyed = true;
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go) go.transform.root.gameObject.m_dontDestroy = true;
		}
		public static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.Clone(go);
			if (original is Component c) return Cloner.Clone(c.gameObject).GetComponent(c.GetType());
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			new Cloner().CopyFields(original, copy);
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.ActiveObjects)
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_dontDestroy;

		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag is set that is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.s_roots.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return p == null ? !m_isAsset : p.gameObject.activeInHierarchy;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Engine.CreateComponent(type, this);
			if (activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (GameObject go in m_transform.Subtree())
				if (includeInactive || go.activeInHierarchy) list.AddRange(go.m_components.OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour mb in m_components.OfType<MonoBehaviour>().ToList())
					found |= Engine.Call(mb, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string path)
		{
			if (path.Contains("/"))
			{
				string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.s_roots.ToList())
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.ActiveObjects.FirstOrDefault(g => g.name == path);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string t) { return m_gameObject.tag == t; }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }

		// Per-frame hook for the engine's own components (animation, navigation, audio).
		internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken;
		internal bool m_enableCalled;
		internal bool m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb)
				{
					if (m_awoken && gameObject.activeInHierarchy)
					{
						if (value) Engine.Enable(mb); else Engine.Disable(mb);
					}
				}
				else if (!value) OnEngineDisable();
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && gameObject.activeInHierarchy; } }

		// The engine's own behaviours (the navigation agent) hear when they are switched off or
		// their object leaves the active hierarchy.
		internal virtual void OnEngineDisable() { }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, routine);
		}
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// Only the constructor runs here, while Unity's CreateInstance also calls the new object's
		/// Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this); else Engine.s_roots.Remove(gameObject);
			m_parent = p;
			if (p != null) p.m_children.Add(this); else Engine.s_roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActivationChanged(gameObject, was);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.m_children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		// The objects of this transform's subtree, depth-first, this one first.
		internal IEnumerable<GameObject> Subtree()
		{
			yield return gameObject;
			foreach (Transform c in m_children.ToList())
				foreach (GameObject g in c.Subtree()) yield return g;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal float m_wait;
		internal object m_waitFor;
		internal int m_lastFrame = -1;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	// Copies a GameObject hierarchy as Instantiate does: serialized fields are copied and references
	// into the original hierarchy point at the clone's counterparts.
	class Cloner
	{
		Dictionary<object, object> m_map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

		internal static GameObject Clone(GameObject src)
		{
			var c = new Cloner();
			GameObject root = c.CloneTree(src, null);
			root.name = src.name + "(Clone)";
			foreach (var pair in c.m_map.ToList())
				if (pair.Key is Component sc && !(sc is Transform)) c.CopyFields(sc, (Component)pair.Value);
			root.SetActive(src.m_activeSelf);
			return root;
		}

		GameObject CloneTree(GameObject src, Transform parent)
		{
			// The root stays inactive until every field is copied, so that Awake finds them set.
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, m_activeSelf = parent != null && src.m_activeSelf };
			if (parent != null) { Engine.s_roots.Remove(go); go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
			Transform st = src.transform, t = go.transform;
			t.localPosition = parent == null ? st.position : st.localPosition;
			t.localRotation = parent == null ? st.rotation : st.localRotation;
			t.localScale = st.localScale;
			m_map[src] = go;
			m_map[st] = t;
			foreach (Component sc in src.m_components)
				if (!(sc is Transform)) m_map[sc] = Engine.CreateComponent(sc.GetType(), go);
			foreach (Transform child in st.m_children) CloneTree(child.gameObject, t);
			return go;
		}

		internal void CopyFields(object src, object dst)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
			bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized && !f.IsNotSerialized && !f.IsInitOnly) f.SetValue(dst, Copy(f.GetValue(src)));
				}
			}
		}

		object Copy(object v)
		{
			// Unity does not serialize delegate fields, so its clone keeps whatever its own field
			// initializer gives; here the clone's field points at the original's delegate.
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			object mapped;
			if (m_map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object) return v;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				m_map[v] = na;
				for (int i = 0; i < a.Length; ++i) na.SetValue(Copy(a.GetValue(i)), i);
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				m_map[v] = nl;
				foreach (object e in list) nl.Add(Copy(e));
				return nl;
			}
			// Unity does not serialize dictionaries, so its clone keeps its initializer's value;
			// here a public or [SerializeField] dictionary is copied entry by entry, with keys
			// shared and values copied.
			if (v is IDictionary dict)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				m_map[v] = nd;
				foreach (DictionaryEntry e in dict) nd[e.Key] = Copy(e.Value);
				return nd;
			}
			// A plain class without [Serializable] comes back as the same object, so clone and
			// original share it; Unity skips such a field and leaves the clone's own initializer
			// value.
			if (!t.IsSerializable && t.Assembly != typeof(Object).Assembly) return v;
			object n = Activator.CreateInstance(t, true);
			// Recording the copy before filling it keeps objects that two fields share still
			// shared in the clone, and lets cycles end; Unity serializes such objects by value, so
			// shared ones become separate copies.
			m_map[v] = n;
			// Every field of a nested object is copied here, private, readonly and [NonSerialized]
			// ones included; Unity copies only its public and [SerializeField] fields and leaves
			// the rest as its constructor sets them.
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, Copy(f.GetValue(v)));
			return n;
		}
	}
}
