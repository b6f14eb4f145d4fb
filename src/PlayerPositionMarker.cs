/*
 * Shows one position event on a panel as a marker with an icon, a player name and a minute label.
 * Awake finds the three child controls. Initialize fills them, converts the event's world points
 * with TacticsEditor.WorldToEditorPos and places the marker so that its center sits on the shot
 * point. coord converts between that center and the control's top-left Location, and IconHitTest
 * checks whether a panel point lies on the icon.
 */
using UnityEngine;

/// <summary>
/// PositionType alanýnda oyuncularý panele event ekleyerek yerleþtirdiðimiz Panel class'o
/// </summary>
public class PlayerPositionMarker : MonoBehaviour {
    private BitControl _control;
    private BitControl _icon;
    private BitControl _name;
    private BitControl _minutes; 
    private PositionType _positionType;

    public Texture iconGoal;
    public Texture iconShot;        
    public Vector2 passPoint;    //event panel üzerinde set edildiði için pozisyonuna uygun veriyi tutacak alan
    public Vector2 targetPoint;  //event panel üzerinde set edildiði için pozisyonuna uygun veriyi tutacak alan

    public BitControl control { get { return _control; } }
    public BitControl playerName { get { return _name; } }
    public BitControl minutes { get { return _minutes; } }
    public PositionType positionType { get { return _positionType; } }

    //Sahnede ilk açýlýrken control pozisyonlarýný almak için 
    void Awake() {
        _control = GetComponent<BitControl>();
        _icon = Gui.GetControl(_control, "_icon");
        _name = Gui.GetControl(_control, "_name");
        _minutes = Gui.GetControl(_control, "_minutes");
    }

    public void Initialize(string PlayerName, PositionInfo e, PositionType type) {
        _positionType = type;
        this._name.Text = PlayerName;
        // Minute 34 is shown as "34 '".
        this._minutes.Text = e.minute + " '";
        // The dot type gets the goal icon, and every other type gets the shot icon.
        this._icon.Image = (type == PositionType.dot) ? iconGoal : iconShot ;
        this.passPoint = TacticsEditor.WorldToEditorPos( e.passPoint);
        // Only the shot point moves the marker, through the coord setter. The pass and target
        // points are only stored.
        this.coord = TacticsEditor.WorldToEditorPos( e.shotPoint);
        this.targetPoint = TacticsEditor.WorldToEditorPos( e.targetPoint);
    }

    public bool visible { get { return _control.Visible; } set { _control.Visible = value; } }
    
    //event panel üzerine yerleþtirilen oyuncu markerýnýn kordinatý
    public Vector2 coord {        
        get {
            Vector2 coord;
            // The center of the Position rect: x 100 with width 40 gives 120.
            coord.x = _control.Position.x + (_control.Position.width / 2);
            coord.y = _control.Position.y + (_control.Position.height / 2);
            return coord;
        }         
        set {            
            float x = value.x - (_control.Position.width / 2);
            float y = value.y - (_control.Position.height / 2);
            _control.Location = new Bitverse.Unity.Gui.Point(x, y);
        }
    }

    public bool IconHitTest(Vector2 v) {
        // Converts v into marker-local coordinates, so a marker at (100, 50) and v at (110, 60)
        // give (10, 10). That point must then lie strictly inside the icon rect, with its edges
        // excluded.
        float vx = v.x - control.Position.x;
        float vy = v.y - control.Position.y;
        Rect r = _icon.Position;
        return vx > r.xMin && vy > r.yMin && vx < r.xMax && vy < r.yMax;
    }
}
