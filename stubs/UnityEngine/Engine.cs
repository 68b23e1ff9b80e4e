// Stand-in for the Unity engine's player loop: the host builds a scene, then runs it frame by
// frame and hands in the player's keys and the objects' contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> scene = new List<GameObject>();
		public static Action<int> build;
		public static bool quit;
		internal static double now;
		internal static HashSet<string> down = new HashSet<string>();
		static HashSet<string> pressed = new HashSet<string>();
		static List<Routine> routines = new List<Routine>();
		static List<GameObject[]> contacts = new List<GameObject[]>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int pendingLevel = -1;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public double resumeAt;
		}

		public static void Reset()
		{
			scene.Clear();
			routines.Clear();
			contacts.Clear();
			pressed.Clear();
			down.Clear();
			quit = false;
			now = 0;
			pendingLevel = -1;
			Physics.gravity = new Vector3(0, -9.81f, 0);
		}

		public static void Load(int level)
		{
			foreach (GameObject go in scene.ToList())
				if (go.transform.parent == null && !go.kept)
					Object.Destroy(go);
			Remove();
			Application.loadedLevel = level;
			build(level);
			Console.WriteLine("level " + level + " loaded");
		}

		public static void Press(string key)
		{
			pressed.Add(key);
		}

		/// <summary>Runs one frame; true when it ended by loading a level.</summary>
		public static bool Frame()
		{
			now += Time.deltaTime;
			down = pressed;
			pressed = new HashSet<string>();
			foreach (Component c in Components())
			{
				if (!c.awake && Alive(c))
				{
					c.awake = true;
					Send(c, "Awake", null);
					if (c.on && Alive(c))
						Send(c, "OnEnable", null);
				}
			}
			foreach (Component c in Components())
			{
				if (c.awake && !c.started && c.on && Alive(c))
				{
					c.started = true;
					Send(c, "Start", null);
				}
			}
			// This stub runs FixedUpdate exactly once per frame; in Unity the count per frame
			// depends on the fixed timestep and can be zero or more.
			Run("FixedUpdate");
			// Physics in this stub is only gravity plus a downward ray that stops the fall. There
			// are no sideways collisions, unlike Unity's physics engine.
			Step();
			Run("Update");
			foreach (Routine r in routines.ToList())
			{
				if (r.owner.gameObject.destroyed || !r.owner.gameObject.activeInHierarchy)
					routines.Remove(r);
				else if (r.resumeAt <= now + 1e-6)
					Resume(r);
			}
			foreach (Component c in Components())
			{
				if (c.on && Alive(c))
				{
					(c as Animation)?.Advance();
					(c as NavMeshAgent)?.Advance();
				}
			}
			Remove();
			if (pendingLevel < 0)
				return false;
			int level = pendingLevel;
			pendingLevel = -1;
			Load(level);
			return true;
		}

		/// <summary>A trigger or collision contact between a and b begins or ends.</summary>
		public static void Contact(GameObject a, GameObject b, bool trigger, bool begin)
		{
			Collider ca = a.GetComponent<Collider>();
			Collider cb = b.GetComponent<Collider>();
			if (trigger)
			{
				string message = begin ? "OnTriggerEnter" : "OnTriggerExit";
				Send(a, message, cb);
				Send(b, message, ca);
				return;
			}
			Send(a, begin ? "OnCollisionEnter" : "OnCollisionExit", new Collision(cb));
			Send(b, begin ? "OnCollisionEnter" : "OnCollisionExit", new Collision(ca));
			contacts.RemoveAll(c => c[0] == a && c[1] == b);
			if (begin)
				contacts.Add(new[] { a, b });
		}

		/// <summary>Destroyed objects leave the scene, with OnDisable.</summary>
		static void Remove()
		{
			foreach (GameObject go in scene.ToList())
			{
				Transform parent = go.transform.parent;
				if (go.destroyed && (parent == null || !parent.gameObject.destroyed))
				{
					Switch(go, false);
					go.transform.SetParent(null);
				}
			}
			scene.RemoveAll(go => go.destroyed);
			contacts.RemoveAll(c => c[0].destroyed || c[1].destroyed);
		}

		internal static void Send(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToList())
				Send(c, message, argument);
		}

		internal static void Send(Component c, string message, object argument)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(type, message)] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("error: " + type.Name + "." + message + ": " + e.InnerException.Message);
			}
		}

		/// <summary>OnEnable or OnDisable for the awake components of go and its active children.</summary>
		internal static void Switch(GameObject go, bool enable)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToList())
				if (c.awake && c.on)
					Send(c, enable ? "OnEnable" : "OnDisable", null);
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Switch(child.gameObject, enable);
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Resume(new Routine { owner = owner, body = body });
		}

		static void Resume(Routine r)
		{
			routines.Remove(r);
			if (!r.body.MoveNext())
				return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// A yield of anything other than WaitForSeconds waits half a frame, so the routine
			// resumes on the next frame's pass.
			r.resumeAt = now + (wait != null ? wait.seconds : Time.deltaTime / 2);
			routines.Add(r);
		}

		static bool Moving(GameObject go)
		{
			Rigidbody rb = go.GetComponent<Rigidbody>();
			return rb != null && !rb.isKinematic;
		}

		static bool Alive(Component c)
		{
			return !c.gameObject.destroyed && c.gameObject.activeInHierarchy;
		}

		static List<Component> Components()
		{
			return scene.ToList().SelectMany(go => go.components.ToList()).ToList();
		}

		static void Run(string message)
		{
			foreach (Component c in Components())
				if (c.started && c.on && Alive(c))
					Send(c, message, null);
		}

		/// <summary>Gravity and ground for the rigidbodies, then the collision contacts that last.</summary>
		static void Step()
		{
			foreach (Component c in Components())
			{
				Rigidbody rb = c as Rigidbody;
				if (rb == null || rb.isKinematic || !Alive(rb))
					continue;
				Vector3 from = rb.position;
				rb.velocity = rb.velocity + Physics.gravity * Time.deltaTime;
				Vector3 to = from + rb.velocity * Time.deltaTime;
				RaycastHit hit;
				if (Physics.Raycast(from + new Vector3(0, 0.01f, 0), -Vector3.up, out hit) && to.y < from.y + 0.01f - hit.distance)
				{
					to.y = from.y + 0.01f - hit.distance;
					rb.velocity = new Vector3(rb.velocity.x, Math.Max(rb.velocity.y, 0), rb.velocity.z);
				}
				rb.position = to;
			}
			foreach (GameObject[] c in contacts.ToList())
			{
				// As in the engine, a contact reports only while one side has a moving rigidbody.
				if (c[0].activeInHierarchy && c[1].activeInHierarchy && (Moving(c[0]) || Moving(c[1])))
				{
					Send(c[0], "OnCollisionStay", new Collision(c[1].GetComponent<Collider>()));
					Send(c[1], "OnCollisionStay", new Collision(c[0].GetComponent<Collider>()));
				}
			}
		}
	}
}
