// Stands in for the Unity engine API: physics, camera, animation, rendering, audio and effect components (drawing and sound keep state only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; }
		public float mass { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; }
		const float Bounce = 0.3f, RollStop = 1f, RollDrag = 0.6f;
		Vector3 force, torque;
		bool grounded;
		public Rigidbody() { useGravity = true; mass = 1; angularDrag = 0.05f; }
		/// <summary>
		/// Torque is divided by mass here, unlike Unity, which divides it by the inertia tensor.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { Add(ref force, f, mode, true); }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { Add(ref torque, t, mode, false); }
		void Add(ref Vector3 acc, Vector3 f, ForceMode mode, bool linear)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) { acc += mode == ForceMode.Force ? f / mass : f; return; }
			Vector3 dv = mode == ForceMode.Impulse ? f / mass : f;
			if (linear) velocity += dv; else angularVelocity += dv;
		}
		internal void Integrate(float dt)
		{
			Transform t = transform;
			SphereCollider sc = GetComponent<SphereCollider>();
			Vector3 s = t.lossyScale;
			float r = sc != null ? sc.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) : 0;
			if (isKinematic) { force = torque = Vector3.zero; grounded = false; return; }
			Vector3 p = t.position;
			if (p.y > r + 0.01f) grounded = false;
			Vector3 v = velocity + (force + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
			Vector3 w = angularVelocity + torque * dt;
			force = torque = Vector3.zero;
			v *= Math.Max(0, 1 - drag * dt);
			w *= Math.Max(0, 1 - angularDrag * dt);
			p += v * dt;
			float wm = w.magnitude;
			if (wm > 1e-6f) t.rotation = Quaternion.AngleAxis(wm * dt * Mathf.Rad2Deg, w / wm) * t.rotation;
			bool hit = false;
			Vector3 rel = v;
			// The ground is the plane y = 0, which every body meets whether or not a collider lies
			// there. In Unity, a body only stops on a collider.
			if (p.y < r)
			{
				p.y = r;
				hit = !grounded;
				grounded = true;
				if (v.y < 0) { v.y = -v.y * Bounce; if (v.y < 0.5f) v.y = 0; }
				// A body resting on the ground rolls: grass slows it by RollStop + RollDrag * speed.
				Vector3 h = new Vector3(v.x, 0, v.z);
				float hs = h.magnitude, slow = (RollStop + RollDrag * hs) * dt;
				if (v.y == 0 && hs > 0) { h = hs > slow ? h * (1 - slow / hs) : Vector3.zero; v.x = h.x; v.z = h.z; }
			}
			GameObject other = r > 0 ? EngineHost.Touch(this, t.position, ref p, ref v, r, Bounce) : null;
			velocity = v;
			angularVelocity = w;
			t.position = p;
			if (hit) EngineHost.Collide(this, rel, null);
			if (other != null) EngineHost.Collide(this, rel, other);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; }
		public Collider() { enabled = true; }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float k = LocalHit(o, d);
			if (!enabled || k < 0) return false;
			hitInfo.point = t.TransformPoint(o + d * k);
			hitInfo.distance = Vector3.Distance(ray.origin, hitInfo.point);
			return hitInfo.distance <= maxDistance;
		}
		// A plain collider is the unit box around its transform.
		internal virtual float LocalHit(Vector3 o, Vector3 d)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > 0.5f) return -1; continue; }
				float a = (-0.5f - o[i]) / d[i], b = (0.5f - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near > far || far < 0 ? -1 : Math.Max(near, 0);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; }
		public Vector3 center { get; set; }
		public SphereCollider() { radius = 0.5f; }
		internal override float LocalHit(Vector3 o, Vector3 d)
		{
			Vector3 m = o - center;
			float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - radius * radius, disc = b * b - a * c;
			if (disc < 0) return -1;
			float q = (float)Math.Sqrt(disc);
			return (-b + q) / a < 0 ? -1 : Math.Max(0, (-b - q) / a);
		}
	}

	public class Collision
	{
		internal Collision(GameObject g, Vector3 v) { gameObject = g; collider = g.GetComponent<Collider>(); relativeVelocity = v; }
		public GameObject gameObject { get; private set; }
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public Camera() { fieldOfView = 60; nearClipPlane = 0.3f; }
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Component c in EngineHost.comps)
				{
					Camera k = c as Camera;
					if (k == null || k.destroyed || !k.on || !k.go.activeInHierarchy || !EngineHost.InScene(k.go)) continue;
					// If no live camera is tagged MainCamera, this stub returns the first live
					// camera. Unity returns null in that case.
					if (k.go.tag == "MainCamera") return k;
					if (first == null) first = k;
				}
				return first;
			}
		}
		float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((l.x / (l.z * Tan * Aspect) + 1) / 2, (l.y / (l.z * Tan) + 1) / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		Vector3 Dir(Vector3 s) { return new Vector3((2 * s.x / Screen.width - 1) * Tan * Aspect, (2 * s.y / Screen.height - 1) * Tan, 1); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * (Dir(position) * position.z); }
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 d = transform.rotation * Dir(pos);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip() { length = 1f; }
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; }
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName, speed = 1 });
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) Halt(o);
			if (!s.enabled) { s.enabled = true; s.time = 0; }
			return true;
		}
		public void Stop() { states.ForEach(Halt); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Halt(s); }
		static void Halt(AnimationState s) { s.enabled = false; s.time = 0; }
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) continue;
				if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
				else if (s.time >= s.length || s.time < 0) Halt(s);
			}
		}
		internal override void Cloned() { states = states.ConvertAll(s => s.Copy()); }
	}

	public class Shader : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;
		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}
		public int width { get; private set; }
		public int height { get; private set; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
			colors.CopyTo(pixels, 0);
		}
		public void Apply() { }
	}

	public class Material : Object
	{
		internal Renderer owner;
		/// <summary>
		/// The shader source in contents is ignored, and a blank Shader is made.
		/// </summary>
		public Material(string contents) { shader = new Shader(); }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		/// <summary>
		/// Only "_Color" is kept, and any other property name is ignored. Unity stores a colour
		/// under any property name.
		/// </summary>
		public void SetColor(string name, Color color) { if (name == "_Color") this.color = color; }
		/// <summary>
		/// Nothing is set up for drawing, and the call always returns true.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; }
		public Renderer() { enabled = true; }
		// Each renderer gets its own copies of the materials it is given, the first time they are read.
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mats.Length; i++)
					if (mats[i] != null && mats[i].owner != this) { mats[i] = (Material)mats[i].Copy(); mats[i].owner = this; }
				return mats;
			}
			set { mats = value ?? new Material[0]; }
		}
		public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second, unlike Unity, where the length is the duration of the
		/// imported sound.
		/// </summary>
		internal float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		double start;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return playing && clip != null && (loop || EngineHost.Now - start < clip.length); } }
		public void Play() { playing = true; start = EngineHost.Now; }
		public void Stop() { playing = false; }
	}

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public Color startColor { get; set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; }
		public int fontSize { get; set; }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
	}

	public class Cloth : Component
	{
		public bool enabled { get; set; }
		public Cloth() { enabled = true; }
	}

	public static class GL
	{
		public const int LINES = 1;
		static int depth, mode, vertices;
		static Color color;
		public static void PushMatrix() { depth++; }
		public static void PopMatrix() { depth--; }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { GL.mode = mode; vertices = 0; }
		public static void End() { mode = 0; }
		public static void Color(Color c) { color = c; }
		public static void Vertex3(float x, float y, float z) { vertices++; }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}
}
