// Stands in for the Unity engine API: the player loop (EngineHost), Time, Input, Application, scenes, Resources, Debug, Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnPostRender, OnDisable, OnDestroy, OnApplicationQuit, OnCollisionEnter }
		class Inv { public MonoBehaviour m; public MethodInfo mi; public double due; }
		internal const float Dt = 0.02f;
		internal static readonly List<GameObject> objs = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>(), ticked = new List<Component>();
		internal static readonly List<MonoBehaviour> mbs = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<MonoBehaviour> toWake = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Inv> invokes = new List<Inv>();
		static readonly Dictionary<Type, MethodInfo[]> msgs = new Dictionary<Type, MethodInfo[]>();
		static readonly string[] msgNames = Enum.GetNames(typeof(Msg));
		static string building;
		static GameObject terrain;
		internal static string activeScene = "";
		internal static long frame;
		internal static double Now { get { return frame * (double)Dt; } }
		internal static string SceneForNew { get { return building ?? activeScene; } }

		public static bool Building { get; private set; }
		public static bool QuitRequested { get; set; }
		public static RuntimePlatform platform { get; set; }
		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "game");
		public static string persistentDataPath { get { return dataPath; } set { dataPath = value; } }
		public static IEnumerable<GameObject> Objects { get { return objs.Where(g => !g.destroyed && InScene(g)).ToList(); } }

		static EngineHost() { platform = RuntimePlatform.LinuxPlayer; }

		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		public static void LoadScene(string name)
		{
			foreach (GameObject g in objs.ToArray()) if (!g.destroyed && g.transform.par == null && !g.keep) DestroyTree(g);
			activeScene = name;
			Build(name);
		}

		static void Build(string name)
		{
			Action b;
			if (!builders.TryGetValue(name, out b)) { Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
			Building = true;
			building = name;
			try { b(); }
			finally { Building = false; building = null; }
			List<MonoBehaviour> w = new List<MonoBehaviour>(toWake);
			toWake.Clear();
			Wake(w);
		}

		internal static void Queue(string name, bool additive) { loads.Add(new KeyValuePair<string, bool>(name, additive)); }

		internal static bool Unload(string name)
		{
			bool any = false;
			foreach (GameObject g in objs.ToArray())
				if (!g.destroyed && g.transform.par == null && g.scene == name) { any = true; DestroyTree(g); }
			return any;
		}

		public static void Step()
		{
			frame++;
			KeyValuePair<string, bool>[] ls = loads.ToArray();
			loads.Clear();
			foreach (KeyValuePair<string, bool> l in ls) if (l.Value) Build(l.Key); else LoadScene(l.Key);
			foreach (MonoBehaviour m in Behaviours()) if (!m.started && Eligible(m)) DoStart(m);
			Phase(Msg.FixedUpdate);
			// Bodies are integrated once per Step, after FixedUpdate, with the fixed Dt. Unity may
			// run zero or several physics steps in one frame.
			foreach (Component c in ticked.ToArray())
				if (c is Rigidbody && !c.destroyed && c.go.activeInHierarchy && InScene(c.go)) ((Rigidbody)c).Integrate(Dt);
			Phase(Msg.Update);
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (Object.Dead(c.owner) || !c.owner.go.activeInHierarchy || !InScene(c.owner.go)) c.done = true;
				else if (c.frame < frame && Ready(c)) Resume(c);
			}
			routines.RemoveAll(c => c.done);
			List<Inv> due = invokes.Where(i => i.due <= Now + 1e-6).OrderBy(i => i.due).ToList();
			invokes.RemoveAll(due.Contains);
			foreach (Inv i in due) if (!Object.Dead(i.m)) Try(() => i.mi.Invoke(i.m, null));
			Phase(Msg.LateUpdate);
			foreach (Component c in ticked.ToArray())
				if (c is Camera && Live((Camera)c))
					foreach (MonoBehaviour m in c.go.GetComponents<MonoBehaviour>()) if (Eligible(m)) Call(m, Msg.OnPostRender);
			// OnGUI runs once per Step here. Unity can call it several times a frame, once per GUI
			// event.
			Phase(Msg.OnGUI);
			foreach (Component c in ticked.ToArray()) if (c is Animation && Live((Animation)c)) ((Animation)c).Advance(Dt);
			while (doomed.Count > 0)
			{
				Object[] d = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in d) DestroyNow(o);
			}
		}

		public static void Advance(float seconds)
		{
			long n = (long)Math.Ceiling(seconds / Dt - 1e-4);
			for (long i = 0; i < n; i++) Step();
		}

		public static void Reset()
		{
			foreach (GameObject g in objs.ToArray()) if (!g.destroyed && g.transform.par == null) DestroyTree(g);
			objs.Clear(); comps.Clear(); mbs.Clear(); ticked.Clear(); loads.Clear(); doomed.Clear(); toWake.Clear(); routines.Clear(); invokes.Clear();
			Resources.Clear();
			Input.Clear();
			terrain = null;
			activeScene = "";
			frame = 0;
			QuitRequested = false;
		}

		public static void MakePrefab(GameObject go)
		{
			if (go.transform.par != null) { go.transform.par.kids.Remove(go.transform); go.transform.par = null; }
			go.prefab = true;
		}

		internal static GameObject Root(GameObject g)
		{
			Transform t = g.transform;
			while (!ReferenceEquals(t.par, null)) t = t.par;
			return t.go;
		}
		internal static bool InScene(GameObject g) { return !Root(g).prefab; }
		static bool Live(Behaviour b) { return !b.destroyed && b.on && b.go.activeInHierarchy && InScene(b.go); }
		static bool Eligible(MonoBehaviour m) { return m.awoken && Live(m); }
		static MonoBehaviour[] Behaviours() { return mbs.ToArray(); }
		internal static void Register(Component c)
		{
			comps.Add(c);
			if (c is MonoBehaviour) mbs.Add((MonoBehaviour)c);
			else if (c is Rigidbody || c is Camera || c is Animation) ticked.Add(c);
		}
		static void Unregister()
		{
			comps.RemoveAll(c => c.destroyed);
			mbs.RemoveAll(c => c.destroyed);
			ticked.RemoveAll(c => c.destroyed);
		}

		static void Phase(Msg msg)
		{
			foreach (MonoBehaviour m in Behaviours())
			{
				if (!Eligible(m) || Methods(m.GetType())[(int)msg] == null && m.started) continue;
				if (!m.started) { DoStart(m); if (!Eligible(m)) continue; }
				Call(m, msg);
			}
		}

		static void DoStart(MonoBehaviour m) { m.started = true; Call(m, Msg.Start); }

		internal static void Wake(List<MonoBehaviour> list)
		{
			if (Building) { toWake.AddRange(list); return; }
			list = list.Where(m => !m.destroyed && InScene(m.go)).OrderBy(m => m.id).ToList();
			foreach (MonoBehaviour m in list)
				if (!m.awoken && !m.destroyed && m.go.activeInHierarchy) { m.awoken = true; Call(m, Msg.Awake); }
			foreach (MonoBehaviour m in list)
				if (m.awoken && !m.onEnabled && Live(m)) { m.onEnabled = true; Call(m, Msg.OnEnable); }
		}

		static void Disable(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour m in list) if (m.onEnabled) { m.onEnabled = false; Call(m, Msg.OnDisable); }
		}

		static List<GameObject> Tree(GameObject g)
		{
			List<GameObject> l = new List<GameObject> { g };
			for (int i = 0; i < l.Count; i++) foreach (Transform k in l[i].transform.kids) l.Add(k.go);
			return l;
		}
		static List<MonoBehaviour> TreeBehaviours(GameObject g) { return Tree(g).SelectMany(o => o.comps.OfType<MonoBehaviour>()).ToList(); }

		internal static void SetActive(GameObject g, bool v)
		{
			if (g.act == v) return;
			bool was = g.activeInHierarchy;
			g.act = v;
			ActiveChanged(g, was);
		}

		internal static void ActiveChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (now && !was) Wake(TreeBehaviours(g));
			else if (was && !now) Disable(TreeBehaviours(g));
		}

		internal static void EnabledChanged(MonoBehaviour m)
		{
			if (!m.on) Disable(new List<MonoBehaviour> { m });
			else if (!Building && m.awoken && !m.onEnabled && Live(m)) { m.onEnabled = true; Call(m, Msg.OnEnable); }
		}

		internal static void Destroy(Object o) { if (!Object.Dead(o) && !doomed.Contains(o)) doomed.Add(o); }

		static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			if (o is GameObject) DestroyTree((GameObject)o);
			else if (o is Transform) Console.Error.WriteLine("Destroying the transform component is not permitted; destroy the GameObject instead.");
			else if (o is Component)
			{
				Component c = (Component)o;
				if (c is MonoBehaviour)
				{
					MonoBehaviour m = (MonoBehaviour)c;
					Disable(new List<MonoBehaviour> { m });
					if (m.awoken) Call(m, Msg.OnDestroy);
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
				Unregister();
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			if (g.destroyed) return;
			List<GameObject> tree = Tree(g);
			List<MonoBehaviour> ms = TreeBehaviours(g);
			Disable(ms);
			foreach (MonoBehaviour m in ms) if (m.awoken && !m.destroyed) Call(m, Msg.OnDestroy);
			foreach (GameObject o in tree) { o.destroyed = true; foreach (Component c in o.comps) c.destroyed = true; }
			Transform p = g.transform.par;
			if (!ReferenceEquals(p, null)) p.kids.Remove(g.transform);
			objs.RemoveAll(o => o.destroyed);
			Unregister();
		}

		internal static Object Clone(Object o)
		{
			if (Object.Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject ?? (o is Component ? ((Component)o).go : null);
			if (src == null) return o.Copy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			foreach (Object c in map.Values) if (c is Component) ((Component)c).Cloned();
			Wake(map.Values.OfType<MonoBehaviour>().ToList());
			return map[o];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name);
			g.tag = s.tag;
			g.layer = s.layer;
			g.act = s.act;
			g.transform.SetLocal(parent, s.transform);
			map[s] = g;
			map[s.transform] = g.transform;
			foreach (Component c in s.comps) if (!(c is Transform)) map[c] = g.Add(c.GetType(), false);
			foreach (Transform k in s.transform.kids) CopyTree(k.go, g.transform, map);
			return g;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(d, Remap(f.GetValue(s), map));
			if (s is Behaviour) ((Behaviour)d).on = ((Behaviour)s).on;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object u = v as Object;
			if (u != null) { Object r; return map.TryGetValue(u, out r) ? r : u; }
			Array a = v as Array;
			if (a != null)
			{
				Array c = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType) for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
				return c;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
			return v;
		}

		internal static MethodInfo FindMethod(Type t, string name, Type arg)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 || ps.Length == 1 && arg != null && ps[0].ParameterType == arg) return mi;
				}
			return null;
		}

		static MethodInfo[] Methods(Type t)
		{
			MethodInfo[] a;
			if (!msgs.TryGetValue(t, out a))
			{
				a = new MethodInfo[msgNames.Length];
				for (int i = 0; i < a.Length; i++) a[i] = FindMethod(t, msgNames[i], i == (int)Msg.OnCollisionEnter ? typeof(Collision) : null);
				msgs[t] = a;
			}
			return a;
		}

		internal static void Call(MonoBehaviour m, Msg msg, object arg = null)
		{
			if (m.acts != null && m.acts[(int)msg] != null) { Try(m.acts[(int)msg]); return; }
			MethodInfo mi = Methods(m.GetType())[(int)msg];
			if (mi == null) return;
			try
			{
				if (mi.ReturnType == typeof(void) && mi.GetParameters().Length == 0)
				{
					if (m.acts == null) m.acts = new Action[msgNames.Length];
					(m.acts[(int)msg] = (Action)Delegate.CreateDelegate(typeof(Action), m, mi))();
				}
				else
				{
					object r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new object[] { arg });
					if (r is IEnumerator) m.StartCoroutine((IEnumerator)r);
				}
			}
			catch (Exception e) { Report(e); }
		}

		static void Try(Action a) { try { a(); } catch (Exception e) { Report(e); } }
		static void Report(Exception e) { Console.Error.WriteLine((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }

		internal static void Broadcast(Msg msg)
		{
			foreach (MonoBehaviour m in Behaviours()) if (m.awoken && !m.destroyed && InScene(m.go)) Call(m, msg);
		}

		// A sphere of radius r that moved from `from` to p meets the other colliders of the scene (each the
		// box of its transform): it is put back out of the box (to `from` when its centre went in, through
		// the face it crossed) and the part of its velocity into the box is reflected with the bounce.
		internal static GameObject Touch(Rigidbody body, Vector3 from, ref Vector3 p, ref Vector3 v, float r, float bounce)
		{
			foreach (GameObject g in objs)
			{
				Collider c = g.destroyed || g == body.go ? null : g.GetComponent<Collider>();
				if (c == null || !c.enabled || c is SphereCollider || !g.activeInHierarchy || !InScene(g)) continue;
				Transform t = g.transform;
				Vector3 l = t.InverseTransformPoint(p);
				Vector3 q = t.TransformPoint(new Vector3(Mathf.Clamp(l.x, -0.5f, 0.5f), Mathf.Clamp(l.y, -0.5f, 0.5f), Mathf.Clamp(l.z, -0.5f, 0.5f)));
				Vector3 n = p - q;
				float d = n.magnitude;
				if (d >= r) continue;
				if (d < 1e-6f)
				{
					Vector3 l0 = t.InverseTransformPoint(from);
					int i = Math.Abs(l0.x) > 0.5f ? 0 : Math.Abs(l0.y) > 0.5f ? 1 : 2;
					n = t.TransformDirection(new Vector3(i == 0 ? Math.Sign(l0.x) : 0, i == 1 ? Math.Sign(l0.y) : 0, i == 2 ? Math.Sign(l0.z) : 0));
					p = from;
				}
				else { n /= d; p = q + n * r; }
				float vn = Vector3.Dot(v, n);
				if (vn >= 0) continue;
				// A cloth (a goal net) gives way: it takes the ball's speed into it and half the rest.
				bool cloth = t.parent != null && t.parent.GetComponent<Cloth>() != null;
				v -= n * ((cloth ? 1 : 1 + bounce) * vn);
				if (cloth) v *= 0.5f;
				return g;
			}
			return null;
		}

		internal static void Collide(Rigidbody body, Vector3 relativeVelocity, GameObject t)
		{
			// A body that reaches the ground plane reports a hit on the object named "Terrain", or
			// on a hidden one made on demand. Unity reports the collider actually hit.
			if (t == null) t = GameObject.Find("Terrain");
			if (t == null)
			{
				if (terrain == null) { terrain = new GameObject("Terrain"); MakePrefab(terrain); }
				t = terrain;
			}
			Collision c = new Collision(t, relativeVelocity);
			foreach (MonoBehaviour m in body.go.GetComponents<MonoBehaviour>())
				if (m.awoken && !m.destroyed && m.go.activeInHierarchy) Call(m, Msg.OnCollisionEnter, c);
		}

		internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e)
		{
			if (e == null) throw new ArgumentNullException("routine");
			if (!m.go.activeInHierarchy) { Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!"); return null; }
			Coroutine c = new Coroutine { owner = m };
			c.stack.Push(e);
			routines.Add(c);
			Resume(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (c.wait is WWW) return ((WWW)c.wait).Wait();
			if (c.wait is WaitForSeconds) return Now >= c.until - 1e-6;
			return true;
		}

		static void Resume(Coroutine c)
		{
			c.frame = frame;
			c.wait = null;
			while (c.stack.Count > 0)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Report(x); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				if (y is WaitForSeconds) c.until = Now + ((WaitForSeconds)y).seconds;
				return;
			}
			c.stack.Clear();
			c.done = true;
			foreach (Coroutine w in routines.ToArray()) if (w.wait == c && !w.done) Resume(w);
		}

		internal static void AddInvoke(MonoBehaviour m, string name, float time)
		{
			MethodInfo mi = FindMethod(m.GetType(), name, null);
			if (mi == null) Console.Error.WriteLine("Trying to Invoke method: " + m.GetType().Name + "." + name + " couldn't be called.");
			else invokes.Add(new Inv { m = m, mi = mi, due = Now + time });
		}
	}

	public static class Time
	{
		/// <summary>
		/// Time moves on exactly Dt per Step, so Time.time is frame * 0.02 (for example, 0.5 after
		/// 25 Steps), unlike Unity's measured clock.
		/// </summary>
		public static float time { get { return (float)EngineHost.Now; } }
		/// <summary>
		/// This is always Dt, unlike Unity, where deltaTime is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return EngineHost.Dt; } }
		public static float fixedDeltaTime { get { return EngineHost.Dt; } }
		public static int frameCount { get { return (int)EngineHost.frame; } }
	}

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, H = 104, L = 108, P = 112, Q = 113, R = 114,
		S = 115, T = 116, W = 119, X = 120, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304
	}

	public static class Input
	{
		static readonly HashSet<int> held = new HashSet<int>();
		static readonly Dictionary<int, long> downAt = new Dictionary<int, long>(), upAt = new Dictionary<int, long>();
		public static Vector3 mousePosition { get; private set; }
		public static void SetKey(KeyCode key, bool down) { Set((int)key, down); }
		public static void SetMouseButton(int button, bool down) { Set(-1 - button, down); }
		public static void SetMousePosition(Vector3 p) { mousePosition = p; }
		public static bool GetKey(KeyCode key) { return held.Contains((int)key); }
		public static bool GetKeyDown(KeyCode key) { return At(downAt, (int)key); }
		public static bool GetKeyUp(KeyCode key) { return At(upAt, (int)key); }
		public static bool GetMouseButtonDown(int button) { return At(downAt, -1 - button); }
		public static bool GetMouseButtonUp(int button) { return At(upAt, -1 - button); }
		static void Set(int k, bool down)
		{
			if (down == held.Contains(k)) return;
			if (down) held.Add(k); else held.Remove(k);
			(down ? downAt : upAt)[k] = EngineHost.frame + 1;
		}
		static bool At(Dictionary<int, long> m, int k) { long f; return m.TryGetValue(k, out f) && f == EngineHost.frame; }
		internal static void Clear() { held.Clear(); downAt.Clear(); upAt.Clear(); mousePosition = Vector3.zero; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.persistentDataPath); return EngineHost.persistentDataPath; } }
		public static RuntimePlatform platform { get { return EngineHost.platform; } }
		public static bool isLoadingLevel { get { return EngineHost.loads.Count > 0; } }
		public static string loadedLevelName { get { return EngineHost.activeScene; } }
		public static void LoadLevel(string name) { EngineHost.Queue(name, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.Queue(name, true); }
		/// <summary>
		/// This only prints the call. Unity passes it to the hosting web page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args) { Console.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", args ?? new object[0]) + ")"); }
		/// <summary>
		/// This prints the address and opens nothing, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit()
		{
			// This only sets QuitRequested and sends OnApplicationQuit once. The process keeps
			// running, unlike a Unity player, which exits.
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			EngineHost.Broadcast(EngineHost.Msg.OnApplicationQuit);
		}
	}

	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		/// <summary>
		/// The size is fixed at 1280 x 720 unless set, unlike Unity, where it reflects the real
		/// window.
		/// </summary>
		static Screen() { width = 1280; height = 720; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] tex = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".tiff", ".exr" }, snd = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		internal static void Clear() { cache.Clear(); }

		public static Object Load(string path)
		{
			string f = FindFile(path);
			return f == null ? null : Get(f, null);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string d = FindDir(path.Split('/'), path.Split('/').Length);
			IEnumerable<string> files = d != null ? Directory.GetFiles(d, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal)
				: FindFile(path) != null ? new[] { FindFile(path) } : new string[0];
			List<T> l = new List<T>();
			foreach (string f in files) { T o = Get(f, typeof(T)) as T; if (o != null) l.Add(o); }
			return l.ToArray();
		}

		static string FindDir(string[] segs, int n)
		{
			string cur = Root;
			if (!Directory.Exists(cur)) return null;
			for (int i = 0; i < n && cur != null; i++)
				if (segs[i].Length > 0) cur = Match(Directory.GetDirectories(cur), segs[i], false);
			return cur;
		}

		static string FindFile(string path)
		{
			string[] segs = path.Split('/');
			string dir = FindDir(segs, segs.Length - 1), last = segs[segs.Length - 1];
			if (dir == null || last.Length == 0) return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			// A name given with its extension is accepted, and case is ignored when no exact match
			// is found. Unity expects the path without an extension and gives null otherwise.
			return Match(files, last, false) ?? Match(files, last, true);
		}

		static string Match(string[] paths, string name, bool stem)
		{
			Func<string, string> key = p => stem ? Path.GetFileNameWithoutExtension(p) : Path.GetFileName(p);
			return paths.FirstOrDefault(p => key(p) == name) ?? paths.FirstOrDefault(p => string.Equals(key(p), name, StringComparison.OrdinalIgnoreCase));
		}

		static Object Get(string file, Type want)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Type t = tex.Contains(ext) ? typeof(Texture2D) : snd.Contains(ext) ? typeof(AudioClip) : ext == ".mat" ? typeof(Material) : ext == ".anim" ? typeof(AnimationClip) : typeof(TextAsset);
			if (want != null && !want.IsAssignableFrom(t))
			{
				if (want == typeof(Texture)) t = typeof(Texture2D);
				else if (want == typeof(Texture2D) || want == typeof(AudioClip) || want == typeof(Material) || want == typeof(AnimationClip)) t = want;
				else return null;
			}
			Object o;
			if (cache.TryGetValue(file + "|" + t.Name, out o)) return o;
			if (t == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(file));
			else if (t == typeof(Material)) o = new Material("");
			else o = (Object)Activator.CreateInstance(t, true);
			float len;
			if (o is AnimationClip && float.TryParse(File.ReadAllText(file).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out len)) ((AnimationClip)o).length = len;
			o.name = Path.GetFileNameWithoutExtension(file);
			cache[file + "|" + t.Name] = o;
			return o;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { EngineHost.Queue(sceneName, mode == LoadSceneMode.Additive); }
		public static bool UnloadScene(string sceneName) { return EngineHost.Unload(sceneName); }
	}
}
