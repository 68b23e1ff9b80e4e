// Stand-in for the Unity engine's scene objects: GameObjects with their components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>Marks the object and its children; they leave the scene at the end of the frame.</summary>
		public static void Destroy(GameObject obj)
		{
			obj.destroyed = true;
			foreach (Transform child in obj.transform.children)
				Destroy(child.gameObject);
		}

		public static void DontDestroyOnLoad(GameObject target)
		{
			target.kept = true;
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string can be a tag in this stub, while Unity throws when a tag is set that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		internal bool kept;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.scene.Add(this);
		}

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value || destroyed)
				return;
			if (!value)
				Engine.Switch(this, false);
			active = value;
			if (value)
				Engine.Switch(this, true);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			foreach (RequireComponent require in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.type) == null)
					components.Add((Component)Activator.CreateInstance(require.type));
			components.Add(new T());
			foreach (Component c in components)
				c.gameObject = this;
			return (T)components.Last();
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		internal Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		public void SendMessage(string methodName)
		{
			// A message no component handles is ignored silently here, while Unity's SendMessage
			// by default logs an error when no receiver exists.
			Engine.Send(this, methodName, null);
		}

		public static GameObject Find(string name)
		{
			return Live().FirstOrDefault(go => go.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Live().Where(go => go.tag == tag).ToArray();
		}

		static IEnumerable<GameObject> Live()
		{
			return Engine.scene.Where(go => !go.destroyed && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awake;
		internal bool started;
		internal bool on = true;

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (awake && !gameObject.destroyed && gameObject.activeInHierarchy)
					Engine.Send(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartRoutine(this, routine);
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(this, null));
		}
	}

	public class Transform : Component
	{
		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// Rotation here is a plain field: turning a parent does not rotate or move its children,
		/// and only position changes are passed down, unlike Unity.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Vector3 at;
		Transform above;

		/// <summary>World position; children move with it.</summary>
		public Vector3 position
		{
			get => at;
			set
			{
				Vector3 shift = value - at;
				at = value;
				foreach (Transform child in children)
					child.position = child.position + shift;
			}
		}

		public Transform parent { get => above; set => SetParent(value); }

		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void SetParent(Transform newParent)
		{
			above?.children.Remove(this);
			above = newParent;
			above?.children.Add(this);
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
			float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
			rotation = Quaternion.Euler(pitch, yaw, 0);
		}
	}
}
