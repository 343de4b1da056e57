// Stand-in for the Unity 4 engine's player loop: the frame driver, scene loading and the records a host reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		private class Timed { public MonoBehaviour m_target; public string m_method; public IEnumerator m_routine; public Action m_action; public float m_time; public float m_repeat; public int m_frame; }

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<Behaviour> s_pendingAwake = new List<Behaviour>();
		private static readonly List<Timed> s_invokes = new List<Timed>();
		private static readonly List<Timed> s_routines = new List<Timed>();
		private static readonly List<Timed> s_later = new List<Timed>();
		private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		private static readonly HashSet<KeyValuePair<Rigidbody, Collider>> s_touching = new HashSet<KeyValuePair<Rigidbody, Collider>>();
		private static bool s_building;
		private static string s_levelToLoad;

		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly List<string> Log = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static int Session { get; private set; }
		public static int FrameCount { get; private set; }

		public static void Record(string line)
		{
			Log.Add(line);
			Console.WriteLine(line);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_pendingAwake.Clear();
			s_invokes.Clear();
			s_routines.Clear();
			s_later.Clear();
			s_destroys.Clear();
			s_touching.Clear();
			s_levelToLoad = null;
			Log.Clear();
			Errors.Clear();
			Time.time = 0;
			FrameCount = 0;
			Input.Clear();
			Application.loadedLevelName = string.Empty;
			Session++;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.transform.parent == null) DestroyNow(go);
			}
			s_invokes.Clear();
			s_routines.Clear();
			s_touching.Clear();
			Application.loadedLevelName = name;
			Action builder;
			if (!Scenes.TryGetValue(name, out builder))
			{
				Record("No scene named " + name);
				return;
			}
			s_building = true;
			try { builder(); }
			finally { s_building = false; }
			Behaviour[] pending = s_pendingAwake.ToArray();
			s_pendingAwake.Clear();
			foreach (Behaviour b in pending) WakeIfLive(b);
		}

		internal static void RequestLoad(string name) { s_levelToLoad = name; }

		public static void Prefab(GameObject root)
		{
			foreach (GameObject go in root.transform.Hierarchy())
			{
				go.m_inScene = false;
				s_objects.Remove(go);
			}
		}

		public static void Later(Action action)
		{
			s_later.Add(new Timed { m_action = action, m_frame = FrameCount });
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 0.0001f; t += 1.0f / 60) Frame(1.0f / 60);
		}

		public static void Frame(float deltaTime)
		{
			FrameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;

			List<Behaviour> behaviours = new List<Behaviour>();
			foreach (GameObject go in Live())
			{
				foreach (Component c in go.m_components)
				{
					if (c is Behaviour && ((Behaviour)c).enabled && ((Behaviour)c).m_awoken) behaviours.Add((Behaviour)c);
				}
			}
			foreach (Behaviour b in behaviours)
			{
				if (!b.m_started && IsLive(b))
				{
					b.m_started = true;
					Call(b, "Start", null);
				}
			}
			foreach (Behaviour b in behaviours)
			{
				if (b.m_started && IsLive(b)) Call(b, "Update", null);
			}

			foreach (Timed later in s_later.FindAll(l => l.m_frame < FrameCount))
			{
				s_later.Remove(later);
				Guard(later.m_action);
			}
			RunInvokes();
			RunRoutines();
			MoveBodies(deltaTime);

			foreach (KeyValuePair<Object, float> entry in s_destroys.FindAll(d => d.Value <= Time.time))
			{
				s_destroys.Remove(entry);
				DestroyNow(entry.Key);
			}
			Input.EndFrame();

			if (s_levelToLoad != null)
			{
				string name = s_levelToLoad;
				s_levelToLoad = null;
				LoadScene(name);
			}
		}

		public static List<GameObject> Live()
		{
			return s_objects.FindAll(go => go.activeInHierarchy);
		}

		private static bool IsLive(Behaviour b)
		{
			return !b.m_destroyed && b.enabled && b.gameObject.m_inScene && b.gameObject.activeInHierarchy;
		}

		internal static List<Behaviour> LiveBehaviours(GameObject root)
		{
			List<Behaviour> live = new List<Behaviour>();
			foreach (GameObject go in root.transform.Hierarchy())
			{
				foreach (Component c in go.m_components)
				{
					if (c is Behaviour && ((Behaviour)c).m_awoken && IsLive((Behaviour)c)) live.Add((Behaviour)c);
				}
			}
			return live;
		}

		internal static void ActivationChanged(GameObject root, List<Behaviour> before)
		{
			if (s_building) return;
			foreach (Behaviour b in before)
			{
				if (!IsLive(b)) Call(b, "OnDisable", null);
			}
			foreach (GameObject go in root.transform.Hierarchy())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is Behaviour && !before.Contains((Behaviour)c)) WakeIfLive((Behaviour)c);
				}
			}
		}

		internal static void Awaken(Component c)
		{
			if (!(c is Behaviour)) return;
			if (s_building) s_pendingAwake.Add((Behaviour)c);
			else WakeIfLive((Behaviour)c);
		}

		private static void WakeIfLive(Behaviour b)
		{
			if (!IsLive(b)) return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake", null);
			}
			Call(b, "OnEnable", null);
		}

		internal static void Call(Component target, string methodName, object arg)
		{
			MethodInfo method = null;
			for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length <= 1) method = m;
				}
			}
			if (method == null) return;
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
			Guard(() => method.Invoke(target, args));
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Errors.Add(inner);
				Record(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
			}
		}

		internal static void Schedule(MonoBehaviour target, string method, float delay, float repeat)
		{
			s_invokes.Add(new Timed { m_target = target, m_method = method, m_time = Time.time + delay, m_repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_invokes.RemoveAll(i => i.m_target == target && i.m_method == method);
		}

		private static void RunInvokes()
		{
			while (true)
			{
				Timed due = s_invokes.Find(i => i.m_time <= Time.time + 0.00001f);
				if (due == null) return;
				if (due.m_repeat > 0) due.m_time += due.m_repeat;
				else s_invokes.Remove(due);
				if (due.m_target) Call(due.m_target, due.m_method, null);
				else s_invokes.Remove(due);
			}
		}

		internal static void StartCoroutine(MonoBehaviour target, IEnumerator routine)
		{
			Timed entry = new Timed { m_target = target, m_routine = routine };
			Step(entry);
		}

		private static void Step(Timed entry)
		{
			bool more = false;
			Guard(() => more = entry.m_routine.MoveNext());
			if (!more) return;
			WaitForSeconds wait = entry.m_routine.Current as WaitForSeconds;
			// Any yielded value other than WaitForSeconds resumes on the next frame here; Unity
			// resumes WaitForEndOfFrame at the end of the same frame.
			entry.m_time = Time.time + (wait != null ? wait.m_seconds : 0);
			entry.m_frame = FrameCount;
			s_routines.Add(entry);
		}

		private static void RunRoutines()
		{
			foreach (Timed entry in s_routines.ToArray())
			{
				if (!entry.m_target)
				{
					s_routines.Remove(entry);
				}
				else if (entry.m_frame < FrameCount && entry.m_time <= Time.time + 0.00001f)
				{
					s_routines.Remove(entry);
					Step(entry);
				}
			}
		}

		/// <summary>
		/// Here a body moves only by its velocity, and a trigger fires when the body's position
		/// point lies inside the trigger's bounds, with OnTriggerEnter sent only to the trigger's
		/// object. Unity tests collider volumes, sends the message to both objects, and also sends
		/// OnTriggerStay and OnTriggerExit, which this stub never does.
		/// </summary>
		private static void MoveBodies(float deltaTime)
		{
			List<GameObject> live = Live();
			foreach (GameObject go in live)
			{
				Rigidbody body = go.rigidbody;
				if (body == null) continue;
				go.transform.position += body.velocity * deltaTime;
				foreach (GameObject other in live)
				{
					Collider trigger = other.collider;
					if (trigger == null || !trigger.enabled || !trigger.isTrigger || other == go) continue;
					KeyValuePair<Rigidbody, Collider> pair = new KeyValuePair<Rigidbody, Collider>(body, trigger);
					if (!trigger.bounds.Contains(go.transform.position)) s_touching.Remove(pair);
					else if (s_touching.Add(pair)) other.SendMessage("OnTriggerEnter", go.collider);
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is Component)
			{
				Component c = (Component)obj;
				if (c is Behaviour && ((Behaviour)c).m_awoken && IsLive((Behaviour)c)) Call(c, "OnDisable", null);
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				return;
			}
			if (!(obj is GameObject))
			{
				obj.m_destroyed = true;
				return;
			}
			GameObject root = (GameObject)obj;
			// OnDestroy is never called in this stub; Unity calls it on each destroyed behaviour.
			foreach (Behaviour b in LiveBehaviours(root)) Call(b, "OnDisable", null);
			foreach (GameObject go in root.transform.Hierarchy())
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
				s_objects.Remove(go);
			}
			root.transform.parent = null;
		}

		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (GameObject go in clone.transform.Hierarchy())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is Behaviour) Awaken(c);
				}
			}
			return clone;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.m_activeSelf = source.m_activeSelf;
			clone.transform.position = source.transform.position;
			clone.transform.rotation = source.transform.rotation;
			clone.transform.localScale = source.transform.localScale;
			clone.transform.parent = parent;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.m_components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = clone;
				clone.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_children) CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		private static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && t.Namespace != "UnityEngine")) continue;
					// Except for arrays of Unity objects, reference-type values are shared with
					// the source here, so an array or List field points to the same instance in
					// both. Unity's Instantiate gives the clone its own copies of serialized
					// arrays and lists.
					object value = f.GetValue(source);
					Array array = value as Array;
					if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					{
						Array mapped = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
						for (int i = 0; i < array.Length; i++) mapped.SetValue(Remap(array.GetValue(i), map), i);
						value = mapped;
					}
					f.SetValue(copy, Remap(value, map));
				}
			}
			if (source is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
		}

		private static object Remap(object value, Dictionary<object, object> map)
		{
			object mapped;
			return value != null && map.TryGetValue(value, out mapped) ? mapped : value;
		}
	}
}
