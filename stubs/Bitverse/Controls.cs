// Stands in for the Bitverse Unity GUI controls (global namespace, as in the library). Each control is a
// component; the GUI tree is the GameObject tree. State only, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

public class BitControl : MonoBehaviour
{
    string text = "";
    internal bool visible = true;
    bool disabled, mouseDisabled;
    internal Rect rect;
    Color color = Color.white;
    protected Texture image;
    string styleName;
    AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left;
    Guid id = Guid.NewGuid();
    public Texture normalImage;
    public Texture activeImage;
    public bool playSound = true;
    public bool RightButton = true;
    public bool MiddleButton = true;
    public AfterDrawEventHandler AfterDraw;

    public event MouseClickEventHandler MouseClick;
    public event MouseDoubleClickEventHandler MouseDoubleClick;
    public event MouseDownEventHandler MouseDown;
    public event MouseUpEventHandler MouseUp;
    public event MouseDragEventHandler MouseDrag;
    public event MouseEnterEventHandler MouseEnter;
    public event MouseExitEventHandler MouseExit;
    public event MouseMoveEventHandler MouseMove;

    public string Text { get { return text; } set { text = value; } }
    public bool Visible { get { return visible; } set { visible = value; } }
    public bool Enabled { get { return !disabled; } set { disabled = !value; } }
    public bool MouseEnabled { get { return !mouseDisabled; } set { mouseDisabled = !value; } }
    public Texture Image { get { return image; } set { image = value; } }
    public Color Color { get { return color; } set { color = value; } }
    public void SetColor(Color c) { color = c; }
    public string StyleName { get { return styleName; } set { styleName = value; } }
    public AnchorStyles Anchor { get { return anchor; } set { anchor = value; } }
    public Guid ID { get { return id; } set { id = value; } }
    public object Data { get; set; }

    public Rect Position { get { return rect; } set { rect = value; } }
    public Point Location { get { return new Point(rect.x, rect.y); } set { rect.x = value.X; rect.y = value.Y; } }
    public Size Size { get { return new Size(rect.width, rect.height); } set { rect.width = value.Width; rect.height = value.Height; } }

    // Relative to the stage (the stage's own position is the screen offset of everything on it).
    public Rect AbsolutePosition {
        get { Vector2 o = Origin(); return new Rect(rect.x + o.x, rect.y + o.y, rect.width, rect.height); }
        set { Vector2 o = Origin(); rect = new Rect(value.x - o.x, value.y - o.y, value.width, value.height); }
    }
    private Vector2 Origin() {
        BitControl p = Parent;
        if (this is BitStage || p == null || p is BitStage) return Vector2.zero;
        Rect a = p.AbsolutePosition;
        return new Vector2(a.x, a.y);
    }

    public BitControl Parent {
        get {
            for (Transform t = transform.parent; t != null; t = t.parent) {
                BitControl c = t.GetComponent<BitControl>();
                if (c != null) return c;
            }
            return null;
        }
        set { transform.parent = value == null ? null : value.transform; }
    }

    public BitStage Stage {
        get {
            for (BitControl c = this; c != null; c = c.Parent) if (c is BitStage) return (BitStage)c;
            return null;
        }
    }

    public bool IsControlHover { get { return IsShown() && AbsolutePosition.Contains(BitStage.MouseOn(Stage)); } }

    public static BitControl Create(Type controlType, string controlName) {
        return (BitControl)new GameObject(controlName).AddComponent(controlType);
    }

    public BitControl FindControl(string controlName) { return Named<BitControl>(controlName); }

    // Child controls: the BitControls on child GameObjects (looking through GameObjects that have none).
    internal List<BitControl> Children() {
        var l = new List<BitControl>();
        Collect(transform, l);
        return l;
    }
    private static void Collect(Transform t, List<BitControl> l) {
        for (int i = 0; i < t.childCount; i++) {
            Transform ch = t.GetChild(i);
            BitControl c = ch.GetComponent<BitControl>();
            if (c != null) l.Add(c); else Collect(ch, l);
        }
    }

    // Nearest descendant with that name (breadth first).
    internal T Named<T>(string n) where T : BitControl {
        var q = new Queue<BitControl>(Children());
        while (q.Count > 0) {
            BitControl c = q.Dequeue();
            if (c.name == n && c is T) return (T)c;
            foreach (BitControl k in c.Children()) q.Enqueue(k);
        }
        return null;
    }

    internal void All<T>(List<T> list) where T : BitControl {
        foreach (BitControl c in Children()) {
            if (c is T) list.Add((T)c);
            c.All(list);
        }
    }

    internal virtual bool ShowsChild(BitControl c) { return true; }

    // Shown: GameObject active, and this and every ancestor control Visible (and on the selected tab).
    internal bool IsShown() {
        if (!gameObject.activeInHierarchy) return false;
        for (BitControl c = this; c != null; ) {
            if (!c.visible) return false;
            BitControl p = c.Parent;
            if (p != null && !p.ShowsChild(c)) return false;
            c = p;
        }
        return true;
    }

    internal bool IsUsable() {
        for (BitControl c = this; c != null; c = c.Parent) if (c.disabled || c.mouseDisabled) return false;
        return true;
    }

    internal bool HasDragHandlers { get { return MouseDown != null || MouseUp != null || MouseDrag != null; } }
    internal bool HasMouseHandlers { get { return MouseClick != null || MouseDown != null || MouseUp != null || MouseDrag != null || MouseDoubleClick != null; } }

    internal void RaiseDown() { if (MouseDown != null) MouseDown(this, new MouseEventArgs()); }
    internal void RaiseUp() { if (MouseUp != null) MouseUp(this, new MouseEventArgs()); }
    internal virtual void RaiseClick() { if (MouseClick != null) MouseClick(this, new MouseEventArgs()); }
    internal void RaiseDrag() { if (MouseDrag != null) MouseDrag(this, new MouseDragEventArgs()); }
    internal void RaiseEnter(Vector2 p) { if (MouseEnter != null) MouseEnter(this, p); }
    internal void RaiseExit(Vector2 p) { if (MouseExit != null) MouseExit(this, p); }
    internal void RaiseMove(Vector2 p) { if (MouseMove != null) MouseMove(this, p); }
}

public class BitContainer : BitControl
{
    public T GetControlInChildren<T>(string controlName) where T : BitControl { return Named<T>(controlName); }
    public void AddControl(BitControl control) { control.Parent = this; }
    public void FindAllControls<T>(List<T> list) where T : BitControl { All(list); }
}

public class BitGroup : BitContainer { }
public class BitWindow : BitContainer { }
public class BitScrollView : BitContainer { }

public class BitStage : BitContainer
{
    // Input.mousePosition in GUI coordinates (y down) relative to the stage.
    public Vector2 GetMousePosition() { return MouseOn(this); }

    internal static Vector2 MouseOn(BitStage stage) {
        Vector3 m = Input.mousePosition;
        Vector2 p = new Vector2(m.x, Screen.height - m.y);
        return stage == null ? p : p - new Vector2(stage.rect.x, stage.rect.y);
    }
}

// Tabs are the child containers; only the selected one is shown.
public class BitTabbedPane2 : BitContainer
{
    int selectedTabIndex;
    public event EventHandler TabChanged;

    public int SelectedTabIndex {
        get { return selectedTabIndex; }
        set {
            if (selectedTabIndex == value) return;
            selectedTabIndex = value;
            if (TabChanged != null) TabChanged(this, EventArgs.Empty);
        }
    }

    internal List<BitControl> Tabs() { return Children().FindAll(c => c is BitContainer); }
    internal override bool ShowsChild(BitControl c) { return !(c is BitContainer) || Tabs().IndexOf(c) == selectedTabIndex; }
}

public class BitButton : BitControl { }
public class BitLabel : BitControl { }
public class BitPicture : BitControl { }

public class BitToggle : BitControl
{
    bool isOn;
    public event ValueChangedEventHandler ValueChanged;
    // Setting the value always raises ValueChanged (the callers rely on it to refresh their labels).
    public bool Value { get { return isOn; } set { isOn = value; if (ValueChanged != null) ValueChanged(this, new ValueChangedEventArgs()); } }
    internal override void RaiseClick() { Value = !Value; base.RaiseClick(); }
}

public class BitHorizontalSlider : BitControl
{
    float amount;
    public event ValueChangedEventHandler ValueChanged;
    public float Value { get { return amount; } set { amount = value; if (ValueChanged != null) ValueChanged(this, new ValueChangedEventArgs()); } }
}

// Frame animation: Image steps through frames every TimeBetweenFrames seconds; a value <= 0 stops it.
public class BitSprite : BitControl
{
    public Texture[] frames;
    public float TimeBetweenFrames = 0.1f;
    int frame;
    float elapsed;

    void Update() {
        if (TimeBetweenFrames <= 0 || frames == null || frames.Length == 0) return;
        elapsed += Time.deltaTime;
        while (elapsed >= TimeBetweenFrames) {
            elapsed -= TimeBetweenFrames;
            frame = (frame + 1) % frames.Length;
            image = frames[frame];
        }
    }
}
