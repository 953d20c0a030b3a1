// Stand-in for Unity's renderer, physics, animation and audio as plain data: Camera projection,
// Physics.Raycast on sphere and box colliders, the Animation clock, an AudioSource record (no
// sound: a device), and GUI calls that record each frame what is drawn; that record is the
// screen the host shows. Unity is not available here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in Engine.Objects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.active)
						list.Add(c);
				}
				return list.ToArray();
			}
		}

		private float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		private float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Screen x and y in pixels from the bottom left; z is the depth along the view.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Mathf.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
			return new Vector3(
				(local.x / (z * TanHalf * Aspect) + 1) * 0.5f * Screen.width,
				(local.y / (z * TanHalf) + 1) * 0.5f * Screen.height,
				local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 local = new Vector3(
				(p.x / Screen.width * 2 - 1) * p.z * TanHalf * Aspect,
				(p.y / Screen.height * 2 - 1) * p.z * TanHalf,
				p.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 through = ScreenToWorldPoint(new Vector3(p.x, p.y, 1));
			return new Ray(transform.position, through - transform.position);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Only SphereCollider and BoxCollider override this, so this stub's Physics.Raycast never
		/// hits any other collider, unlike Unity.
		/// </summary>
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - (oc.sqrMagnitude - r * r);
			distance = 0;
			normal = Vector3.zero;
			if (disc < 0)
				return false;
			float t = -b - Mathf.Sqrt(disc);
			// A ray starting inside the sphere takes the far root and hits from inside, unlike
			// Unity, whose raycasts do not detect a collider that holds their origin.
			if (t < 0)
				t = -b + Mathf.Sqrt(disc);
			if (t < 0)
				return false;
			distance = t;
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = 0;
			float sign = 1;
			distance = 0;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < -half[i] || os[i] > half[i])
						return false;
					continue;
				}
				float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
				float near = Mathf.Min(t1, t2);
				if (near > tMin)
				{
					tMin = near;
					axis = i;
					sign = t1 < t2 ? -1 : 1;
				}
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			if (tMin > tMax || tMax < 0)
				return false;
			// A ray starting inside the box hits at distance 0 here, unlike Unity, whose raycasts
			// skip a collider that holds their origin.
			distance = tMin < 0 ? 0 : tMin;
			Vector3 local = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			normal = transform.rotation * local;
			return true;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			return Raycast(ray, out hit, float.PositiveInfinity);
		}

		/// <summary>The nearest enabled collider of an active object along the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			bool any = false;
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.active)
					continue;
				foreach (Collider c in go.components.FindAll(x => x is Collider))
				{
					float d;
					Vector3 n;
					if (c.enabled && c.Intersect(ray, out d, out n) && d <= maxDistance && (!any || d < hit.distance))
					{
						any = true;
						hit.distance = d;
						hit.point = ray.GetPoint(d);
						hit.normal = n;
						hit.collider = c;
					}
				}
			}
			return any;
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode = WrapMode.Once;
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1;
		public float time;
		public bool enabled = true;
		public WrapMode wrapMode;
		internal bool playing;
	}

	/// <summary>Named clips whose time advances each frame; a fade is taken at once.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();
		private readonly List<string> queued = new List<string>();

		public void AddClip(AnimationClip clip, string name)
		{
			states.Add(new AnimationState { name = name, length = clip.length, wrapMode = clip.wrapMode });
		}

		internal override void CopyState(Component original)
		{
			foreach (AnimationState s in ((Animation)original).states)
				states.Add(new AnimationState { name = s.name, length = s.length, speed = s.speed, wrapMode = s.wrapMode });
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
				return false;
			foreach (AnimationState s in states)
				if (s != state)
					s.playing = false;
			if (!state.playing)
				state.time = 0;
			state.playing = true;
			queued.Clear();
			return true;
		}

		/// <summary>
		/// fadeLength is ignored and the clip starts at once, unlike Unity, which blends the clips
		/// over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength)
		{
			Play(name);
		}

		public AnimationState CrossFadeQueued(string name, float fadeLength)
		{
			if (!states.Exists(s => s.playing && s.wrapMode != WrapMode.Loop))
				Play(name);
			else
				queued.Add(name);
			return this[name];
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing || !s.enabled)
					continue;
				s.time += dt * s.speed;
				if (s.wrapMode == WrapMode.Loop)
				{
					if (s.length > 0 && s.time > s.length)
						s.time %= s.length;
				}
				else if (s.time >= s.length)
				{
					s.playing = false;
					s.time = 0;
					if (queued.Count > 0)
					{
						string next = queued[0];
						queued.RemoveAt(0);
						AnimationState n = this[next];
						if (n != null)
						{
							n.time = 0;
							n.playing = true;
						}
					}
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing (a device); what would sound is kept in Log for the host to show.</summary>
	public class AudioSource : Behaviour
	{
		public static readonly List<string> Log = new List<string>();

		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Log.Add(name + " plays " + (clip == null ? "nothing" : clip.name));
		}

		public void Stop()
		{
			Log.Add(name + " stops " + (clip == null ? "nothing" : clip.name));
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			Log.Add(name + " plays once " + (oneShot == null ? "nothing" : oneShot.name));
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material instance;

		internal override void CopyState(Component original)
		{
			Material m = ((Renderer)original).material;
			instance = new Material { name = m.name, color = m.color, mainTexture = m.mainTexture, mainTextureOffset = m.mainTextureOffset };
		}

		public Material material
		{
			get { return instance ?? (instance = new Material()); }
			set { instance = value; }
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		private Material instance;

		public Material material
		{
			get { return instance ?? (instance = new Material()); }
			set { instance = value; }
		}
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public class GUIStyle
	{
		public Font font;
		public TextAnchor alignment = TextAnchor.UpperLeft;
	}

	/// <summary>One thing drawn in a frame.</summary>
	public class GUIRecord
	{
		public string kind;
		public string text;
		public string texture;
		public Rect rect;
		public float alpha;
		public float angle;

		public override string ToString()
		{
			string s = kind + " " + rect;
			if (text != null)
				s += " \"" + text.Replace("\n", "\\n") + "\"";
			if (texture != null)
				s += " tex=" + texture;
			if (alpha < 1)
				s += " alpha=" + alpha.ToString("0.##");
			if (angle != 0)
				s += " angle=" + angle.ToString("0");
			return s;
		}
	}

	/// <summary>Records each frame what is drawn; the record is the screen.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static readonly List<GUIRecord> Drawn = new List<GUIRecord>();
		internal static float angle;

		internal static void BeginFrame()
		{
			Drawn.Clear();
			color = Color.white;
			angle = 0;
		}

		private static void Record(string kind, Rect rect, string text, Texture tex)
		{
			Drawn.Add(new GUIRecord { kind = kind, rect = rect, text = text, texture = tex == null ? null : tex.name, alpha = color.a, angle = angle });
		}

		/// <summary>
		/// style is ignored, so font and alignment never reach the record, unlike Unity, which lays
		/// the text out with them.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("label", position, text, null);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null)
				Record("texture", position, null, image);
		}

		/// <summary>True when the primary button went down inside the rect this frame.</summary>
		public static bool Button(Rect position, string text)
		{
			Record("button", position, text, null);
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public static class GUIUtility
	{
		/// <summary>
		/// pivot is ignored and the angle is only carried by later records, unlike Unity, which
		/// rotates GUI.matrix about the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			GUI.angle += angle;
		}
	}

	/// <summary>Device settings; nothing to rotate here.</summary>
	public static class iPhoneKeyboard
	{
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
	}

	/// <summary>A device call; there is nothing to vibrate here.</summary>
	public static class iPhoneUtils
	{
		public static void Vibrate()
		{
		}
	}

	/// <summary>A renderer optimisation; nothing to batch here.</summary>
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject root)
		{
		}
	}
}
