// Stand-in for the Unity 4 engine's built-in components: renderer, material, text, colliders, rigidbody, animation, audio and camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);

		public Material(string name) { this.name = name; }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		/// <summary>
		/// The property name is ignored and the main texture's offset is set, unlike Unity, which
		/// sets the named property's offset.
		/// </summary>
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material("Default");
		[NonSerialized] private bool m_ownMaterial;

		public Material material
		{
			get
			{
				if (!m_ownMaterial)
				{
					sharedMaterial = new Material(sharedMaterial);
					m_ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_ownMaterial = true;
			}
		}

		/// <summary>
		/// Bounds here are the position and local scale, unlike Unity, which bounds the rendered
		/// mesh in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.localScale, size)); } }
	}

	public class BoxCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float angularDrag;
	}

	public class Animation : Behaviour
	{
		public string clip = string.Empty;

		public bool Play() { return Play(clip); }
		public bool Play(string animation)
		{
			Host.Record("Animation " + name + ": " + animation);
			return true;
		}

		public void Rewind() { }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public void Play() { Host.Record("Audio " + name + ": play"); }
		public void Stop() { Host.Record("Audio " + name + ": stop"); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Host.Record("Audio clip: " + (clip ? clip.name : "none"));
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int pixelWidth = 640;
		public int pixelHeight = 960;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		private float UnitsPerPixel { get { return 2 * orthographicSize / pixelHeight; } }

		/// <summary>
		/// Always orthographic on a fixed 640 by 960 screen, unlike Unity, which uses the camera's
		/// projection and the real screen.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			float k = UnitsPerPixel;
			return transform.position + r * Vector3.right * ((position.x - pixelWidth / 2f) * k) + r * Vector3.up * ((position.y - pixelHeight / 2f) * k) + r * Vector3.forward * position.z;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 d = position - transform.position;
			float k = UnitsPerPixel;
			return new Vector3(Vector3.Dot(d, r * Vector3.right) / k + pixelWidth / 2f, Vector3.Dot(d, r * Vector3.up) / k + pixelHeight / 2f, Vector3.Dot(d, r * Vector3.forward));
		}
	}
}
