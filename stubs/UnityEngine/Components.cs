// Stand-in for Unity's built-in components: renderers and text (no real drawing), Sprite and
// Texture2D (a PNG's size only), Camera (orthographic mapping between screen and world), Animator
// (bools and the popup clips' end events), audio (printed), colliders, Rigidbody2D and the raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
		internal float width, height;
		/// <summary>A sprite of the texture's size, 100 pixels to the unit.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { width = rect.width / 100f, height = rect.height / 100f };
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>Reads the size from a PNG's header; no pixels are kept.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data.Length < 24) return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5.68f;
		public float depth;
		public Color backgroundColor;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Objects())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}
		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z), new Vector3(0, 0, 1));
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
	}

	public struct AnimatorStateInfo { public int nameHash; }

	/// <summary>Keeps bools; one frame after a bool turns true, the clip's end events reach the object.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		int firedFrame = -1;

		public void SetBool(string name, bool value)
		{
			if (value && !GetBool(name)) firedFrame = Engine.frame + 1;
			bools[name] = value;
		}
		bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public static int StringToHash(string name) { return name.GetHashCode(); }

		internal void Tick()
		{
			if (firedFrame < 0 || Engine.frame < firedFrame || !go.activeInHierarchy) return;
			firedFrame = -1;
			go.SendMessage("OnCameraFollow", null, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnAnimation", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public void Play() { Console.WriteLine("[sound] play " + (clip == null ? "(no clip)" : clip.name) + " volume " + volume); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Console.WriteLine("[sound] once " + (clip == null ? "(no clip)" : clip.name) + " volume " + volumeScale); }
	}

	public class Collider : Component { }
	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		/// <summary>The sprite's size, else one unit square, times the object's scale.</summary>
		internal Vector2 Extent()
		{
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Vector2 s = sr != null && sr.sprite != null ? new Vector2(sr.sprite.width, sr.sprite.height) : new Vector2(1, 1);
			return new Vector2(s.x * Math.Abs(transform.localScale.x), s.y * Math.Abs(transform.localScale.y));
		}
	}

	public class Rigidbody2D : Component
	{
		Vector2 velocity;
		/// <summary>Mass 1: the force is an impulse over one physics step of 1/50 s.</summary>
		public void AddForce(Vector2 force) { velocity = velocity + force * 0.02f; }
		internal void Tick()
		{
			velocity.y -= 9.81f * Time.deltaTime;
			transform.position = transform.position + (Vector3)(velocity * Time.deltaTime);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return Raycast(origin, direction, float.PositiveInfinity, -1, float.NegativeInfinity, float.PositiveInfinity);
		}
		/// <summary>The front-most (lowest z) active collider that holds the point, within the depth range.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			var hit = new RaycastHit2D();
			float best = float.PositiveInfinity;
			foreach (GameObject go in Engine.Objects())
			{
				var box = go.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled || !go.activeInHierarchy) continue;
				Vector3 p = go.transform.position;
				Vector2 e = box.Extent();
				if (p.z < minDepth || p.z > maxDepth || p.z >= best) continue;
				if (Math.Abs(origin.x - p.x) <= e.x / 2 && Math.Abs(origin.y - p.y) <= e.y / 2) { best = p.z; hit.collider = box; }
			}
			return hit;
		}
	}
}
