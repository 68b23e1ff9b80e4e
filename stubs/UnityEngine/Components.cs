// Stand-in for the Unity engine's animation, sound, camera, particle and navigation components.
// Sounds and music print one line each as a player would hear them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Any clip name is valid and lasts 1 s; a clip plays on until stopped.</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string last;

		public AnimationState this[string name]
		{
			get
			{
				// An unknown clip name gets a new state in this stub, while Unity's indexer
				// returns null for a clip the Animation does not have.
				if (!states.ContainsKey(name))
					states[name] = new AnimationState();
				return states[name];
			}
		}

		public string playing => string.Join(", ", states.Where(s => s.Value.playing).Select(s => s.Key));

		public bool Play(string animation)
		{
			foreach (KeyValuePair<string, AnimationState> state in states)
				if (state.Key != animation)
					state.Value.Rewind();
			AnimationState s = this[animation];
			s.playing = true;
			last = animation;
			return true;
		}

		public bool Play()
		{
			return last != null && Play(last);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			// fadeLength is ignored in this stub: the clip starts at once and the others stop,
			// where Unity blends over that time.
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState state in states.Values)
				state.Rewind();
		}

		public bool IsPlaying(string name)
		{
			return states.ContainsKey(name) && states[name].playing;
		}

		internal void Advance()
		{
			foreach (AnimationState state in states.Values)
				if (state.playing)
					state.normalizedTime += Time.deltaTime * state.speed;
		}
	}

	public class AnimationState
	{
		public float normalizedTime;
		public float speed = 1;
		internal bool playing;

		public float normalizedSpeed { get => speed; set => speed = value; }

		internal void Rewind()
		{
			playing = false;
			normalizedTime = 0;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		bool muted;

		public bool mute
		{
			get => muted;
			set
			{
				if (value && !muted)
					Console.WriteLine("music off");
				muted = value;
			}
		}

		public void Play()
		{
			if (!muted)
				Console.WriteLine("music on");
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("sound " + clip.name);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Canvas : Behaviour
	{
	}

	public class Renderer : Behaviour
	{
	}

	/// <summary>Alive for duration seconds after it was enabled.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		double enabledAt;

		void OnEnable()
		{
			enabledAt = Engine.now;
		}

		public bool IsAlive(bool withChildren)
		{
			return Engine.now - enabledAt < duration
				|| withChildren && transform.children.Any(child => child.GetComponent<ParticleSystem>()?.IsAlive(true) == true);
		}
	}

	/// <summary>With no nav mesh, every path is the straight line to its end.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float acceleration = 8;
		public bool isOnOffMeshLink => false;
		Vector3? destination;

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			// This stub always reports a complete path to the target, whereas Unity's
			// CalculatePath can fail or give a partial path when the navmesh has no route.
			path.end = targetPosition;
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			destination = path.end;
			return true;
		}

		public void ResetPath()
		{
			destination = null;
		}

		internal void Advance()
		{
			if (destination == null)
				return;
			Vector3 to = destination.Value - transform.position;
			to.y = 0;
			float step = speed * Time.deltaTime;
			transform.position = transform.position + (to.magnitude <= step ? to : to.normalized * step);
		}
	}

	public class NavMeshPath
	{
		public NavMeshPathStatus status;
		internal Vector3 end;
	}

	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}
}
