// Stands in for the user's mouse and eyes on the Bitverse GUI: the player host finds, clicks, drags and
// types into controls and lists the visible ones (the text stand-in of the GUI renderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Bitverse.Unity.Gui
{
    public static class BitHost
    {
        static List<BitControl> All() {
            var l = new List<BitControl>();
            foreach (GameObject go in EngineHost.Objects) {
                BitControl c = go.GetComponent<BitControl>();
                if (c != null) l.Add(c);
            }
            return l;
        }

        // By GameObject name, else by Text; "name#N" takes the N-th match (0-based, shown or not);
        // "a/b" finds b under a. Without #N a shown control is preferred.
        public static BitControl Find(string name) {
            int n = -1, h = name.LastIndexOf('#');
            if (h > 0 && int.TryParse(name.Substring(h + 1), out n)) name = name.Substring(0, h); else n = -1;
            List<BitControl> all = All();
            List<BitControl> m = all.FindAll(c => c.name == name);
            if (m.Count == 0) m = all.FindAll(c => c.Text == name);
            if (m.Count == 0 && name.Contains("/")) {
                string[] parts = name.Split('/');
                BitControl c = Find(parts[0]);
                for (int i = 1; c != null && i < parts.Length; i++) c = c.FindControl(parts[i]);
                return c;
            }
            if (n >= 0) return n < m.Count ? m[n] : null;
            return m.FirstOrDefault(c => c.IsShown()) ?? m.FirstOrDefault();
        }

        // Controls with no mouse handlers (labels, pictures, plain groups) let the mouse through to their parent.
        static BitControl Target(BitControl c) {
            for (BitControl t = c; t != null; t = t.Parent)
                if (t.HasMouseHandlers || t is BitButton || t is BitToggle || t is BitHorizontalSlider) return t;
            return c;
        }

        // Centre of a control in screen GUI coordinates (y down).
        static Vector2 Centre(BitControl c) {
            BitStage s = c.Stage;
            Vector2 p = c.AbsolutePosition.center;
            return s != null && s != c ? p + new Vector2(s.Position.x, s.Position.y) : p;
        }

        // Puts the mouse there and returns its position relative to the stage of c.
        static Vector2 MoveMouse(Vector2 gui, BitControl c) {
            Input.SetMousePosition(new Vector3(gui.x, UnityEngine.Screen.height - gui.y, 0));
            return BitStage.MouseOn(c.Stage);
        }

        public static bool Click(string name) {
            BitControl c = Find(name);
            if (c == null) return false;
            BitTabbedPane2 pane = c.Parent as BitTabbedPane2;
            if (pane != null && pane.Tabs().Contains(c) && pane.Tabs().IndexOf(c) != pane.SelectedTabIndex && pane.IsShown() && pane.IsUsable()) {
                pane.SelectedTabIndex = pane.Tabs().IndexOf(c);
                return true;
            }
            if (!c.IsShown() || !c.IsUsable()) return false;
            MoveMouse(Centre(c), c);
            BitControl t = Target(c);
            t.RaiseDown();
            t.RaiseUp();
            t.RaiseClick();
            return true;
        }

        public static bool Drag(string name, string toName) {
            BitControl c = Find(name), to = Find(toName);
            if (c == null || to == null || !c.IsShown() || !c.IsUsable()) return false;
            BitControl s = c, t = Target(to);
            while (s != null && !s.HasDragHandlers) s = s.Parent;
            if (s == null) s = Target(c);
            Vector2 a = Centre(c), b = Centre(to);
            Vector2 p = MoveMouse(a, c);
            s.RaiseEnter(p);
            s.RaiseMove(p);
            s.RaiseDown();
            MoveMouse((a + b) / 2, c);
            s.RaiseDrag();
            p = MoveMouse(b, c);
            s.RaiseDrag();
            if (t != s) {
                s.RaiseExit(p);
                t.RaiseEnter(p);
                t.RaiseMove(p);
            }
            s.RaiseUp();
            return true;
        }

        public static bool Type(string name, string text) {
            BitControl c = Find(name);
            if (c == null || !c.IsShown() || !c.IsUsable()) return false;
            if (c is BitHorizontalSlider) ((BitHorizontalSlider)c).Value = float.Parse(text, CultureInfo.InvariantCulture);
            else if (c is BitToggle) ((BitToggle)c).Value = bool.Parse(text);
            else c.Text = text;
            return true;
        }

        public static IEnumerable<string> Screen() {
            var lines = new List<string>();
            foreach (BitControl c in All())
                if (c.Parent == null && c.IsShown()) Print(c, 0, lines);
            return lines;
        }

        static void Print(BitControl c, int depth, List<string> lines) {
            string line = new string(' ', depth * 2) + c.GetType().Name + " " + c.name + " \"" + (c.Text ?? "").Replace("\n", "\\n") + "\"";
            if (!c.Enabled) line += " [disabled]";
            if (c is BitToggle) line += " =" + (((BitToggle)c).Value ? "true" : "false");
            if (c is BitHorizontalSlider) line += " =" + ((BitHorizontalSlider)c).Value.ToString(CultureInfo.InvariantCulture);
            lines.Add(line);
            foreach (BitControl k in c.Children())
                if (k.visible && k.gameObject.activeInHierarchy && c.ShowsChild(k)) Print(k, depth + 1, lines);
        }
    }
}
