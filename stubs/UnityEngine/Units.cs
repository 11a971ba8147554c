// Stand-in for Unity's unit drivers: NavMeshAgent (straight-line pathing), legacy Animation and Animator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;
		public bool isStopped;

		[NonSerialized] Vector3 m_destination;
		[NonSerialized] bool m_hasPath;

		public Vector3 velocity { get; private set; }
		public Vector3 destination { get { return m_hasPath ? m_destination : transform.position; } set { SetDestination(value); } }

		// Unity refuses a path on an agent that is switched off.
		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
			{
				return false;
			}
			m_destination = target;
			m_hasPath = true;
			return true;
		}

		// Switched off, or its object made inactive, the agent drops its path as in Unity.
		internal override void OnEngineDisable()
		{
			m_hasPath = false;
		}

		// Walks a straight line to the destination, facing the way it goes, and lands on it exactly.
		internal override void EngineUpdate()
		{
			velocity = Vector3.zero;
			if (!m_hasPath || isStopped || Time.deltaTime <= 0f)
			{
				return;
			}
			Vector3 pos = transform.position, to = m_destination - pos;
			float dist = to.magnitude, step = speed * Time.deltaTime;
			if (dist <= stoppingDistance && stoppingDistance > 0f)
			{
				return;
			}
			Vector3 next = dist <= step ? m_destination : pos + to / dist * step;
			velocity = (next - pos) / Time.deltaTime;
			transform.position = next;
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f)
			{
				transform.rotation = Quaternion.LookRotation(flat);
			}
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		List<AnimationState> m_states = new List<AnimationState>();

		public AnimationState this[string name] => m_states.FirstOrDefault(s => s.name == name);
		public bool isPlaying => m_states.Any(s => s.enabled);
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public IEnumerator GetEnumerator() { return m_states.ToList().GetEnumerator(); }

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState { name = newName };
				m_states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
			s.time = 0f;
		}

		public bool Play() { return clip != null && Play(m_states.FirstOrDefault(s => s.clip == clip)?.name ?? ""); }

		// Stops the others; a state that is already playing goes on without rewinding.
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in m_states)
			{
				if (s != target)
				{
					s.enabled = false;
					s.time = 0f;
					s.weight = 0f;
				}
			}
			target.enabled = true;
			target.weight = 1f;
			return true;
		}

		// No blending here: the fade ends at once.
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in m_states)
			{
				StopState(s);
			}
		}

		public void Stop(string name) { AnimationState s = this[name]; if (s != null) StopState(s); }

		static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; s.weight = 0f; }

		// Loop, ping-pong and clamp-forever states play on; once/clamp states stop at their length.
		internal override void EngineUpdate()
		{
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled)
				{
					continue;
				}
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if ((mode == WrapMode.Once || mode == WrapMode.Default) && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f))
				{
					StopState(s);
				}
			}
		}
	}

	// Unit only sets the speed of an Animator (the legacy Animation drives the clips here).
	public class Animator : Behaviour
	{
		public float speed = 1f;
	}
}
