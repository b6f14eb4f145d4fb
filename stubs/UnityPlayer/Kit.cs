// Stand-in of the Unity player and its scenes: small helpers the scene builders use to make
// objects, GUI controls, grids and blank art the way a scene file would hold them.
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

static class K
{
	public static GameObject Go(string name, Object parent = null)
	{
		var go = new GameObject(name);
		var g = parent as GameObject;
		if (parent != null) go.transform.parent = g != null ? g.transform : ((Component)parent).transform;
		return go;
	}

	public static GameObject Go(string name, Object parent, float x, float y, float z)
	{
		var go = Go(name, parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(string name, Object parent = null) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	public static T Ctl<T>(Component parent, string name, string text = null, float x = 0, float y = 0, float w = 120, float h = 24) where T : BitControl
	{
		var c = Go(name, parent).AddComponent<T>();
		c.Location = new Point(x, y);
		c.Size = new Size(w, h);
		if (text != null) c.Text = text;
		return c;
	}

	public static BitButton Btn(Component parent, string name, string text, float x = 0, float y = 0, float w = 120, float h = 30)
	{
		return Ctl<BitButton>(parent, name, text, x, y, w, h);
	}

	public static BitLabel Lbl(Component parent, string name, string text = "", float x = 0, float y = 0, float w = 160, float h = 24)
	{
		return Ctl<BitLabel>(parent, name, text, x, y, w, h);
	}

	public static BitPicture Pic(Component parent, string name, float x = 0, float y = 0, float w = 32, float h = 32)
	{
		return Ctl<BitPicture>(parent, name, null, x, y, w, h);
	}

	public static BitStage NewStage(string name, bool visible = true)
	{
		var s = Ctl<BitStage>(null, name, null, 0, 0, 960, 640);
		s.Visible = visible;
		return s;
	}

	// A screen: a group holding the BaseGUIMenu (or other) component the code gets with GetComponent<BitControl>.
	public static T Screen<T>(Component parent, string name, float x = 0, float y = 80, float w = 960, float h = 520) where T : Component
	{
		return Ctl<BitGroup>(parent, name, null, x, y, w, h).gameObject.AddComponent<T>();
	}

	public static Texture2D Tex(string name)
	{
		var t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	public static List<Texture> Texs(params string[] names)
	{
		var l = new List<Texture>();
		foreach (var n in names) l.Add(Tex(n));
		return l;
	}

	public static Material Mat(string name)
	{
		var m = new Material(name);
		m.name = name;
		return m;
	}

	public static Renderer Rend(GameObject go, int materials = 1)
	{
		var r = go.AddComponent<Renderer>();
		var mats = new Material[materials];
		for (int i = 0; i < materials; i++) mats[i] = Mat(go.name + " " + i);
		r.materials = mats;
		return r;
	}

	public static AudioClip Clip(string name)
	{
		var c = new AudioClip();
		c.name = name;
		return c;
	}

	// A data grid as GridController finds it: header with optional column text, loading sprite,
	// scroll view holding the rows group, and a row template with one child per column
	// (a leading '*' makes the column a picture).
	public static GridController Grid(Component parent, string name, float x, float y, float w, float h, string title, params string[] cols)
	{
		var g = Ctl<BitGroup>(parent, name, null, x, y, w, h);
		var head = Ctl<BitGroup>(g, "_headerControl", null, 0, 0, w, 24);
		if (title != null) Lbl(head, "_columnText", title, 0, 0, w, 24);
		Ctl<BitSprite>(g, "_loadingAnim", null, w / 2 - 16, h / 2 - 16, 32, 32);
		var scroll = Ctl<BitScrollView>(g, "_scrollControl", null, 0, 24, w, h - 24);
		Ctl<BitGroup>(scroll, "_rowsGroup", null, 0, 0, w, h - 25);
		var row = Ctl<BitGroup>(g, "_rowTemplate", null, 0, 0, w - 16, 26);
		float cx = 0, cw = (w - 16) / System.Math.Max(1, cols.Length);
		foreach (var c in cols)
		{
			if (c.StartsWith("*")) Pic(row, c.Substring(1), cx, 1, 24, 24);
			else Lbl(row, c, "", cx, 1, cw, 24);
			cx += cw;
		}
		var grid = g.gameObject.AddComponent<GridController>();
		grid.rowMargin = 2;
		return grid;
	}

	// Blank animation clips, one per name, for an Animation the code plays by clip name.
	public static void Clips(Animation anim, IEnumerable<string> names)
	{
		foreach (var n in names)
		{
			var c = new AnimationClip();
			c.name = n;
			anim.AddClip(c, n);
		}
	}
}
