/*
 * Drives one player marker on the tactics board. Awake finds the child controls, and Initialize
 * fills in the name and number from the player. FocusPoint links the marker and a TacticalPoint in
 * both directions and moves the marker onto it. The icon color follows the point unless the marker
 * is locked, which turns it grey. Coord places the marker by its horizontal center and by a spot
 * half an icon height above its vertical center.
 */
using UnityEngine;

using Bitverse.Unity.Gui;

public class TacticsEditorHandler : MonoBehaviour {

    private BitGroup _control;
    private BitPicture _icon;
    private BitLabel _number;
    private BitLabel _name;
    private BitControl _state;
    public Texture iconYCard;
    public Texture iconRCard;
    public Texture iconDis;

    private Player _player;
    private TacticalPoint _point;
    private bool _isLocked;

    public BitControl control { get { return _control; } }
    public BitControl icon { get { return _icon; } }
    public BitControl label { get { return _name; } }
    public Player player { get { return _player; } }
    public TacticalPoint point { get { return _point; } }
    public bool isLocked { get { return _isLocked; } }

    void Awake() {
        // get controls
        _control = GetComponent<BitGroup>();
        _icon = _control.GetControlInChildren<BitPicture>("icon");
        _number = _control.GetControlInChildren<BitLabel>("number");
        _name = _control.GetControlInChildren<BitLabel>("name");
        _state = _control.GetControlInChildren<BitControl>("state");
    }

    /// <summary>
    /// Requires Awake to have found _name and _number first.
    /// </summary>
    public void Initialize(Player Player) {
        _player = Player;
        _name.Text = player.data.per.shortName;
        _number.Text = player.data.per.number.ToString();
    }

    /// <summary>
    /// Passing null hides the handler. A non-null point is linked back to this handler, and the
    /// previous point, while it still names this handler, no longer does.
    /// </summary>
    public void FocusPoint(TacticalPoint Point) {
        // The old link is cleared only if it still names this handler, so a point already taken by
        // another handler keeps that link.
        if (_point != null && _point.handler == this) _point.handler = null;
        _point = Point;
        if (point != null) {
            Visible = true;
            Coord = _point.Coord;
            point.handler = this;
        } else {
            Visible = false;
        }
        // Runs after relinking so the color matches the new point. A null point leaves the color
        // unchanged unless the marker is locked.
        UpdateColor();
    }

    /// <summary>
    /// Grey from locking overrides the point color. With no point and no lock, the icon keeps its
    /// current color.
    /// </summary>
    private void UpdateColor() {
        if (_isLocked)
            Color = new Color(0.5f, 0.5f, 0.5f);
        else if (_point != null)
            Color = _point.Color;
    }

    public void Locked() {
        _isLocked = true;
        UpdateColor();
    }

    public void UnLocked() {
        _isLocked = false;
        UpdateColor();
    }

    public bool Visible {
        get { return _control.Visible; }
        set { _control.Visible = value; }
    }

    /// <summary>
    /// For example, a control at (100, 200), size 40x60, with icon height 20 gives (120, 220).
    /// Setting (120, 220) moves the control back to (100, 200).
    /// </summary>
    public Vector2 Coord {
        get {
            Vector2 v;
            v.x = _control.Position.x + _control.Position.width / 2f;
            v.y = _control.Position.y + _control.Position.height / 2f - _icon.Position.height / 2f;
            return v;
        }
        set {
            float x = value.x - _control.Position.width / 2f;
            float y = value.y - _control.Position.height / 2f + _icon.Position.height / 2f;
            _control.Location = new Point(x, y);
        }
    }

    /// <summary>
    /// The getter reads the relative Position exactly as Coord does. The setter writes
    /// AbsolutePosition and keeps its width and height.
    /// </summary>
    public Vector2 AbsCoord {
        get {
            Vector2 v;
            v.x = _control.Position.x + _control.Position.width / 2f;
            v.y = _control.Position.y + _control.Position.height / 2 - _icon.Position.height / 2f;
            return v;
        }
        set {
            Rect r2 = _control.AbsolutePosition;
            r2.x = value.x - _control.Position.width / 2f;
            r2.y = value.y - _control.Position.height / 2f + _icon.Position.height / 2f;
            _control.AbsolutePosition = r2;
        }
    }

    public Texture stateIcon {
        get { return _state.Image; }
        set { _state.Image = value; }
    }

    public Color Color {
        get { return _icon.Color; }
        // Goes through SetColor, while SetColors assigns the icon's Color directly.
        set { _icon.SetColor(value); }
    }

    public string Name {
        get { return _name.Text; }
        set { _name.Text = value; }
    }

    public string Number {
        get { return _number.Text; }
        set { _number.Text = value; }
    }

    public void SetColors(Color body, Color number, Color name) {
        _icon.Color = body;
        _number.Color = number;
        _name.Color = name;
    }

    /// <summary>
    /// Subtracts the control's position to get coordinates local to the control, then tests
    /// strictly inside the icon rectangle, so edges do not count.
    /// </summary>
    public bool IconHitTest(Vector2 v) {
        float x = v.x - control.Position.x;
        float y = v.y - control.Position.y;
        Rect r = icon.Position;
        return (x > r.xMin && y > r.yMin && x < r.xMax && y < r.yMax);
    }

    public void ShowBar(bool value) {
        Gui.GetControl(_control, "bar").Visible = value;
    }


    public void ShowName(bool value) {
        _name.Visible = value;
    }

    /// <summary>
    /// The bar width is 38 times the stamina fraction at height 4. For example, value 45 with
    /// stamina 90 gives width 19, and value equal to stamina fills all 38.
    /// </summary>
    public void UpdateBar(float value) {
        Gui.GetControl(_control, "value").Size = new Size(38 * value / player.data.phys.stamina, 4);
    }
}
