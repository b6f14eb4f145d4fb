// Stands in for the Unity engine API: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string _name = "";
		public HideFlags hideFlags { get; set; }
		public virtual string name { get { return _name; } set { _name = value; } }
		internal static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object Copy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; o.destroyed = false; return o; }
		public static void Destroy(Object obj) { EngineHost.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) { GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null); if (g != null) EngineHost.Root(g).keep = true; }
		public static Object Instantiate(Object original) { return EngineHost.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool act = true, prefab, keep;
		internal string scene;
		readonly Transform _t;
		/// <summary>
		/// This stub keeps any string as the tag, unlike Unity, which throws when a script sets a
		/// tag that is not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			scene = EngineHost.SceneForNew;
			EngineHost.objs.Add(this);
			_t = (Transform)Add(typeof(Transform), false);
		}
		public Transform transform { get { return _t; } }
		public bool activeSelf { get { return act; } }
		public bool activeInHierarchy { get { return act && (_t.par == null || _t.par.go.activeInHierarchy); } }
		public void SetActive(bool value) { EngineHost.SetActive(this, value); }
		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T) return (T)(object)c;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool all)
		{
			if (!all && !activeInHierarchy) return;
			foreach (Component c in comps) if (c is T) l.Add((T)(object)c);
			foreach (Transform k in _t.kids) k.go.Collect(l, all);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Add(componentType, true); }
		internal Component Add(Type type, bool wake)
		{
			GameObject prev = Component.creating;
			Component.creating = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { Component.creating = prev; }
			c.go = this;
			comps.Add(c);
			EngineHost.Register(c);
			if (wake && c is MonoBehaviour) EngineHost.Wake(new List<MonoBehaviour> { (MonoBehaviour)c });
			return c;
		}
		public static GameObject Find(string name)
		{
			string[] segs = name.Split('/');
			bool absolute = name.StartsWith("/");
			foreach (GameObject g in EngineHost.objs)
			{
				if (g.destroyed || g.name != segs[segs.Length - 1] || !g.activeInHierarchy || !EngineHost.InScene(g)) continue;
				Transform t = g._t;
				int i = segs.Length - 2;
				for (; i >= (absolute ? 1 : 0); i--)
				{
					t = t.par;
					if (t == null || t.name != segs[i]) break;
				}
				if (i < (absolute ? 1 : 0) && (!absolute || t.par == null)) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject creating;
		internal GameObject go = creating;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		internal virtual void Cloned() { }
	}

	public sealed class Transform : Component
	{
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform() { }
		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value.Normalized(); } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position { get { return par == null ? lp : par.TransformPoint(lp); } set { lp = par == null ? value : par.InverseTransformPoint(value); } }
		public Quaternion rotation { get { return par == null ? lr : par.rotation * lr; } set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformPoint(Vector3 p) { Vector3 v = lp + lr * Vector3.Scale(ls, p); return par == null ? v : par.TransformPoint(v); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, par)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (par != null) par.kids.Remove(this);
			par = p;
			if (p != null) p.kids.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			}
			EngineHost.ActiveChanged(go, was);
		}
		internal void SetLocal(Transform p, Transform src)
		{
			par = p;
			if (p != null) p.kids.Add(this);
			lp = src.lp; lr = src.lr; ls = src.ls;
		}
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string s in n.Split('/'))
			{
				Transform f = null;
				foreach (Transform k in t.kids) if (k.name == s) { f = k; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public void Rotate(Vector3 axis, float angle) { localRotation = lr * Quaternion.AngleAxis(angle, axis); }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get { return on; }
			set { if (on == value) return; on = value; if (this is MonoBehaviour) EngineHost.EnabledChanged((MonoBehaviour)this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal Action[] acts;
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal long frame;
		internal bool done;
	}
}
