/*
 * Shows one player on the tactics panel with a short name, a score and a star bar whose width
 * follows the score. Initialize places the marker on its tactical point and records that point as
 * the target. StartMoving jumps the marker to the center of its parent, and Update then glides it
 * back to the target. coord refers to a point half the marker child's height above the control's
 * center, and both the getter and the setter apply that offset.
 */
using System;
using UnityEngine;

/// <summary>
/// TacticsEditor'deki playerlarý temsil etmek için oluþturduðumuz scriptimiz
/// </summary>
public class PlayerScoreMarker : MonoBehaviour {
    private BitControl _control;
    private BitControl _marker;
    private BitControl _name;
    private BitControl _score;
    private BitControl _star;

    private bool _isMoving;
    private float _speed;
    private Vector2 _targetCoord;
    private Vector2 _startCoord;

    public BitControl control { get { return _control; } }

    void Awake() {        
        _control = GetComponent<BitControl>();        
        _marker = Gui.GetControl(_control, "marker");        
        _name = Gui.GetControl(_control, "name");
        _score = Gui.GetControl(_control, "score");
        _star = Gui.GetControl(_control, "star");
    }

    public void Initialize(BasePlayer p, TacticalPoint Point, bool UsePositionColor) {
        //Position belirle
        coord = Point.Coord;
        // Recorded so that a later StartMoving can animate the marker back to this point.
        _targetCoord = Point.Coord;
        _name.Text = p.data.per.shortName;
        _score.Text = p.stats.scoreAsText;
        // Width is 2.5 per score point, so score 6 gives 15. Score 4 would give 10 and is raised
        // to the 15 minimum.
        _star.Size = new Bitverse.Unity.Gui.Size(25f * p.stats.score / 10, 25f);
        if (_star.Size.Width < 15) { _star.Size = new Bitverse.Unity.Gui.Size(15, 25f); }

        if (UsePositionColor) {
            // Without the flag the marker child keeps its own color.
            _marker.Color = Point.Color;
        }
    }

    //Burasý tamamen panel özelliklerini kullanmak amacýyla oluþturuldu. Böylece oyuncu markerý üzerinde tacticpoint
    //namelerini set ederek bunu kendisi move etmesini saðlayabiliyorum.
    public void StartMoving(float speed) {
        _isMoving = true;
        _speed = speed;
        // The start point is the center of the parent's Position rect, and Update takes over from
        // here.
        _startCoord = _control.Parent.Position.center;
        this.coord = _startCoord; 
    }

    void Update() {
        if (!_isMoving) { return; }
        // Moves speed * deltaTime per frame toward the target. Once the marker is within 10 units
        // it stops and snaps exactly onto the target.
        Vector2 direction = Geom.Normalize(_targetCoord - coord);
        coord += (direction * Time.deltaTime * _speed);
        _isMoving = Vector2.Distance(_targetCoord, coord) > 10;
        if (!_isMoving) { coord = _targetCoord; }
    }

    public bool visible { get { return _control.Visible; } set { _control.Visible = value; } }

    //panel üzerine yerleþtirilen oyuncu markerýnýn kordinatý
    public Vector2 coord {
        get {
            Vector2 coord;
            coord.x = _control.Position.x + (_control.Position.width / 2);
            // With Position y 0, height 60 and a marker child 20 high, coord.y is 30 - 10 = 20.
            coord.y = _control.Position.y + (_control.Position.height / 2) - (_marker.Position.height / 2);
            return coord;
        }
        set {
            float x = value.x - (_control.Position.width / 2);
            float y = value.y - (_control.Position.height / 2) + (_marker.Position.height / 2);
            _control.Location = new Bitverse.Unity.Gui.Point(x, y);
        }
    }

    /// <summary>
    /// Same test as the position marker, but against the marker child's rect.
    /// </summary>
    public bool IconHitTest(Vector2 v) {
        float vx = v.x - control.Position.x;
        float vy = v.y - control.Position.y;
        Rect r = _marker.Position;
        return vx > r.xMin && vy > r.yMin && vx < r.xMax && vy < r.yMax;
    }
}
