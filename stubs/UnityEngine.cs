// Stand-in for the Unity engine, which can't run here: only the members that the race scripts, their
// classes and the example call, each doing its plain job, and a frame step (Engine) in place of Unity's
// player loop. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			copy.SetActive(original.activeSelf);
			return copy;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }	// as Debug.Log shows an object
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();	// every object of the scene, active or not
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name) { return all.Find(g => g.activeSelf && g.name == name); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.FindAll(g => g.activeSelf && g.tag == tag).ToArray(); }

		// Calls the method on each MonoBehaviour of this object, as the physics engine does for a trigger
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				behaviour.Call(methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(string methodName) { Engine.Run(this, methodName, (IEnumerator)Call(methodName), 0); }

		public void StopCoroutine(string methodName) { Engine.Stop(this, methodName); }

		public void Invoke(string methodName, float time) { Engine.Run(this, methodName, null, time); }

		// Calls a method of the script by name, private ones too; null when the script has none
		internal object Call(string methodName, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;		// degrees about x, y and z

		public Transform parent
		{
			get { return parentTransform; }
			set { Vector3 world = position; parentTransform = value; position = world; }	// keeps the world position
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// The way the object faces: +z turned by the x and y angles
		public Vector3 forward
		{
			get
			{
				double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
				return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
			}
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)), yaw = Math.Atan2(d.x, d.z);
			eulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
	}

	public static class Mathf
	{
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Kept in memory for the run
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public enum KeyCode { R }

	public static class Input
	{
		internal static HashSet<KeyCode> released = new HashSet<KeyCode>();	// keys that come up in this frame
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static void ReleaseKey(KeyCode key) { released.Add(key); }		// the stand-in's own: up in the next frame
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Collider : Component { }

	public class WheelCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>(); } }
	}

	// The player loop that Unity runs: the example and the tests step it
	public static class Engine
	{
		public static float time;		// seconds since the scene was loaded

		// A coroutine, or an Invoke call when it has no body
		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public float due;
		}
		static List<Routine> routines = new List<Routine>();

		// Starts afresh: no objects, coroutines or stored prefs, and the clock at 0
		public static void Reset()
		{
			time = 0;
			routines.Clear();
			GameObject.all.Clear();
			PlayerPrefs.values.Clear();
		}

		public static void Step(float seconds)
		{
			time += seconds;
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started).ToList())
			{
				behaviour.started = true;
				behaviour.Call("Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started).ToList())
			{
				behaviour.Call("Update");
			}
			foreach (Routine routine in routines.Where(r => r.due <= time).ToList())
			{
				if (!routines.Remove(routine))
				{
					continue;	// stopped by one that ran before it
				}
				if (routine.body == null)
				{
					routine.owner.Call(routine.name);
				}
				else
				{
					Resume(routine);
				}
			}
			Input.released.Clear();
		}

		internal static void Run(MonoBehaviour owner, string name, IEnumerator body, float delay)
		{
			Routine routine = new Routine { owner = owner, name = name, body = body, due = time + delay };
			if (body == null)
			{
				routines.Add(routine);
			}
			else
			{
				Resume(routine);
			}
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(r => r.owner == owner && r.name == name && r.body != null);
		}

		// Runs the coroutine to its next yield and waits there
		static void Resume(Routine routine)
		{
			if (routine.body.MoveNext())
			{
				routine.due = time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
				routines.Add(routine);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}
