// Stand-in for the Unity 4 engine's runtime services: application, input, time, log, resources, physics queries and screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android, WP8Player }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string loadedLevelName { get; internal set; }
		public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "RollMeData");

		public static void LoadLevel(string name) { Host.RequestLoad(name); }

		/// <summary>
		/// Only records the call, unlike Unity, which quits the player.
		/// </summary>
		public static void Quit() { Host.Record("Application quit"); }

		public static void OpenURL(string url) { Host.Record("Open URL: " + url); }
	}

	public enum KeyCode { None, Backspace = 8, Escape = 27, Menu = 319 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		private static bool s_mouseDown, s_mouseUp;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return 0; } }

		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }

		public static void SetMouse(Vector3 position, bool down, bool up)
		{
			mousePosition = position;
			s_mouseDown = down;
			s_mouseUp = up;
		}

		public static void PressKey(KeyCode key) { s_keysDown.Add(key); }

		internal static void EndFrame()
		{
			s_keysDown.Clear();
			s_mouseDown = s_mouseUp = false;
		}

		internal static void Clear()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Record("" + message); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>
		/// Reads a .txt file beside the executable and ignores the type, unlike Unity, which loads
		/// an asset of that type from the build.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Tests axis-aligned collider bounds and counts a ray that starts inside a box as a hit at
		/// 0, unlike Unity, which tests real shapes and skips colliders the ray starts in.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject go in Host.Live())
			{
				Collider collider = go.collider;
				if (collider == null || !collider.enabled) continue;
				Bounds b = collider.bounds;
				float near = 0, far = distance;
				bool missed = false;
				for (int axis = 0; axis < 3 && !missed; axis++)
				{
					float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
					float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
					float c = axis == 0 ? b.center.x : axis == 1 ? b.center.y : b.center.z;
					float h = (axis == 0 ? b.size.x : axis == 1 ? b.size.y : b.size.z) / 2;
					if (Math.Abs(d) < 1e-6f)
					{
						missed = o < c - h || o > c + h;
						continue;
					}
					float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					missed = near > far;
				}
				if (!missed && near < hitInfo.distance)
				{
					hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = collider };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
}
