// Stand-in for Unity's rendering and audio: renderers, materials, meshes, textures, particles, audio sources and cameras.
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Rendering and audio are kept only as state. Materials hold property dictionaries, renderers
	/// copy them on the first read of material or materials, and particle systems, audio sources
	/// and cameras advance in their EngineUpdate.
	/// </summary>
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed and settable here, whereas in Unity Screen.width and height are
		/// read-only and report the real window.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		Shader() { }

		// Every name is known: the first Find of a name makes the shader, later ones return it.
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s) || !s)
			{
				s = new Shader { name = name };
				s_shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		Material() { }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
		public Color GetColor(string name) { Color v; return m_colors.TryGetValue(name, out v) ? v : new Color(0f, 0f, 0f, 0f); }
		public void SetColor(string name, Color value) { m_colors[name] = value; }
		public Texture GetTexture(string name) { Texture v; return m_textures.TryGetValue(name, out v) ? v : null; }
		public void SetTexture(string name, Texture value) { m_textures[name] = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public int depth { get; set; }

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		// Whether the renderer already holds its own copies (made by the first read of material/materials).
		[NonSerialized] bool m_instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
				m_instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = (Material[])value.Clone(); m_instanced = false; }
		}

		public Material material
		{
			get { Instance(); return sharedMaterial; }
			set { sharedMaterial = value; m_instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return sharedMaterials; }
			set { sharedMaterials = value; m_instanced = true; }
		}

		void Instance()
		{
			if (m_instanced)
			{
				return;
			}
			for (int i = 0; i < m_materials.Length; ++i)
			{
				if (m_materials[i] != null)
				{
					m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
				}
			}
			m_instanced = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed { get; set; } = 1f;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) { ForAll(withChildren, p => p.isPlaying = true); }
		public void Stop(bool withChildren = true) { ForAll(withChildren, p => { p.isPlaying = false; p.time = 0f; }); }

		void ForAll(bool withChildren, Action<ParticleSystem> action)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
			{
				action(p);
			}
		}

		// A non-looping system ends after its duration.
		internal override void EngineUpdate()
		{
			if (!isPlaying)
			{
				return;
			}
			time += Time.deltaTime * playbackSpeed;
			if (!loop && time >= duration)
			{
				isPlaying = false;
				time = 0f;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] bool m_playing;
		[NonSerialized] bool m_started;

		public float time { get; set; }
		public bool isPlaying => isActiveAndEnabled && m_playing;

		// A disabled source does not play, as in Unity.
		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				return;
			}
			m_playing = true;
			time = 0f;
		}

		public void Stop() { m_playing = false; time = 0f; }
		public void Pause() { m_playing = false; }

		// Audio runs in real time: a looping source plays on, a one-shot ends after its clip
		// (at once without a clip). playOnAwake starts a source with a clip on its first frame.
		internal override void EngineUpdate()
		{
			if (!m_started)
			{
				m_started = true;
				if (playOnAwake && clip != null && !m_playing)
				{
					Play();
				}
			}
			// A negative pitch still moves time forward here, where Unity would play the clip
			// backwards.
			float dt = Time.unscaledDeltaTime * Math.Abs(pitch);
			if (!m_playing)
			{
				return;
			}
			time += dt;
			if (!loop && (clip == null || time >= clip.length))
			{
				m_playing = false;
				time = 0f;
			}
			else if (loop && clip != null && clip.length > 0f)
			{
				time %= clip.length;
			}
		}
	}

	public class Camera : Behaviour
	{
		static Camera s_main;

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		float m_aspect = -1f;

		public float aspect { get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; } set { m_aspect = value; } }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				if (s_main == null || !s_main.isActiveAndEnabled || !s_main.CompareTag("MainCamera"))
				{
					s_main = Engine.ActiveObjects.Where(g => g.CompareTag("MainCamera"))
						.SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
				}
				return s_main;
			}
		}

		// Half the view's height at distance z along the forward axis.
		float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		// x, y in 0..1 across the view, z the distance along the camera's forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(p.z), w = h * aspect;
			return new Vector3(p.x / (2f * w) + 0.5f, p.y / (2f * h) + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z), w = h * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		// Each frame the rendered image passes through the image effects on the camera's object.
		[NonSerialized] RenderTexture m_frame;
		/// <summary>
		/// Each effect gets the same empty texture as both source and destination, made once at the
		/// first frame's screen size. Unity passes the rendered image as source and a separate
		/// destination, chaining the effects in order.
		/// </summary>
		internal override void EngineUpdate()
		{
			if (m_frame == null) m_frame = new RenderTexture(pixelWidth, pixelHeight, 24);
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = mb.enabled ? mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (m != null) m.Invoke(mb, new object[] { m_frame, m_frame });
			}
		}

		// Starts on the near plane; an orthographic camera looks straight along its forward axis.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}
}
