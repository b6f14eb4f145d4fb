using UnityEngine;
using System.Collections.Generic;

public enum PressType { pressToCentre, pressToCentreHalfway, pressToTarget, contactPress }

/// <summary>
/// Holds one press action: the rival being pressed, the pressing player, a wait time, the distance,
/// the direction, the target and the area radar.
/// </summary>
public class PressData
{
    public BasePlayer rival;
    public BasePlayer activePlayer;
    public float rivalWaitTime;
    public float distance;
    public Vector2 direction;
    public Vector2 target;
    public Radar area;
}

// Per-team positional model. The level areas and wing strips come from the scene in team 1's frame
// (level 0 next to the goal being attacked, "left" on the team's left) and turn with the team. Loop
// fills each player's position data, the team shape (syncCoord), the defence and forward lines and
// the play point's goal distances, and samples the players' analysis.
public class PositionManager
{
    // Wing strips in the order GameLoader adds them; their level is the wingLevel, 0 in the middle.
    static readonly WingSide[] _wingSides = { WingSide.leftIn, WingSide.leftOut, WingSide.middle, WingSide.middleLeft, WingSide.middleRight, WingSide.rightIn, WingSide.rightOut };
    static readonly int[] _wingLevels = { 2, 3, 0, 1, 1, 2, 3 };

    BaseTeam _team;
    List<StaticArea2d> _areas;
    List<StaticArea2d> _wings;
    PlayerPositionData _attackPD;
    Segment _lineD;
    Segment _lineF;
    float _myGoalDist;
    float _rivalGoalDist;
    float _goalWingDist;

    public PositionManager(BaseTeam team)
    {
        _team = team;
        _areas = new List<StaticArea2d>();
        _wings = new List<StaticArea2d>();
        _attackPD = new PlayerPositionData(null);
    }

    public PlayerPositionData attackPD { get { return _attackPD; } }
    public Segment lineD { get { return _lineD; } }
    public Segment lineF { get { return _lineF; } }
    // Distances of the play point (the ball, or the restart point at a stoppage) to our goal, to
    // the rival goal, and sideways to the goal axis.
    public float myGoalDist { get { return _myGoalDist; } }
    public float rivalGoalDist { get { return _rivalGoalDist; } }
    public float goalWingDist { get { return _goalWingDist; } }

    public void AddArea(RealTimeZone zone)
    {
        StaticArea2d area = MakeArea(zone);
        area.level = _areas.Count;
        _areas.Add(area);
    }

    public void AddWing(RealTimeZone zone)
    {
        int i = _wings.Count;
        StaticArea2d area = MakeArea(zone);
        area.level = _wingLevels[i];
        area.wingSide = _wingSides[i];
        area.wing = i < 2 ? Wings.left : (i > 4 ? Wings.right : Wings.NULL);
        _wings.Add(area);
    }

    StaticArea2d MakeArea(RealTimeZone zone)
    {
        zone.visible = false;
        StaticArea2d area = new StaticArea2d(zone.GetPoints().ToArray());
        area.name = zone.name;
        return area;
    }

    public void RotateZone(float angle)
    {
        foreach (StaticArea2d area in _areas) area.Rotate(angle, _team.zone.centreSpot);
        foreach (StaticArea2d area in _wings) area.Rotate(angle, _team.zone.centreSpot);
    }

    public void Loop()
    {
        BasePlayer owner = _team.ball.owner;
        bool own = owner != null && owner.team == _team;
        Vector2 point = _team.isGameContinue ? _team.ball.position2d : _team.system.lastEvent.usePoint;

        _myGoalDist = Vector2.Distance(point, _team.zone.goalCentre);
        _rivalGoalDist = Vector2.Distance(point, _team.rivalZone.goalCentre);
        _goalWingDist = Geom.YDistance(point, _team.zone.goalCentre);
        _attackPD.player = owner;
        UpdatePD(_attackPD, point);

        // The shape follows the play point: half its run along the pitch, pushed up 4 with the
        // ball and dropped 4 without it, plus the mentality (and the defence line for defenders).
        // Sideways the players lean 0.3 toward the ball and close up to 80% width when defending.
        Vector2 front = _team.vector.front;
        Vector2 left = _team.vector.left;
        float bx = Dot(point, front);
        float by = Dot(point, left);
        float shift = bx * 0.5f + (own ? 4f : -4f) + _team.tactics.mentality;
        float width = (own ? 1f : 0.8f) + _team.tactics.converge * 0.04f;

        foreach (BasePlayer p in _team.friends)
        {
            float x = Dot(p.tactic.coord, front);
            float y = Dot(p.tactic.coord, left);
            if (p.isGkPlayer)
            {
                // The keeper stands between the ball and his goal centre: 1 out plus a tenth of the
                // ball's distance, up to his formation spot, and further only while the ball is in
                // the rival half.
                Vector2 goal = _team.zone.goalCentre;
                float d = System.Math.Min(1f + _myGoalDist * 0.1f, Geom.XDistance(goal, p.tactic.coord)) + (bx > 0 ? bx * 0.15f : 0f);
                p.tactic.syncCoord = goal + Geom.Normalize(point - goal) * d;
            }
            else
            {
                x = Geom.ApplyLimit(x + shift + (p.isMainPos(MainPos.D) ? _team.tactics.defenceLine * 1.5f : 0f), -50f, 50f);
                y = Geom.ApplyLimit(y * width + by * 0.3f, -30f, 30f);
                p.tactic.syncCoord = front * x + left * y;
            }
            UpdatePD(p.pd, p.position2d);
            p.analysis.Loop();
        }

        _lineD = MakeLine(MainPos.D, _team.zone.penaltySpot);
        _lineF = MakeLine(MainPos.F, _team.rivalZone.penaltySpot);

        if (own) UpdateOffsideArea();
    }

    // The offside band of this team's attack, in the shared system.offsideArea: from 2 behind the
    // rival goal line to the line of the second-last rival or of the ball, whichever is nearer the
    // rival goal, and never past the halfway line.
    public void UpdateOffsideArea()
    {
        Vector2 goal = _team.rivalZone.goalCentre;
        float first = 1000f, second = 1000f;
        foreach (BasePlayer p in _team.rivals)
        {
            float d = Geom.XDistance(goal, p.position2d);
            if (d < first) { second = first; first = d; }
            else if (d < second) second = d;
        }
        float line = Geom.XDistance(goal, _team.ball.position2d);
        if (second < line) line = second;
        if (_team.system.gameAreaHalfLength < line) line = _team.system.gameAreaHalfLength;

        _team.system.offsideArea.start = goal + _team.vector.front * 2f;
        _team.system.offsideArea.stop = goal - _team.vector.front * line;
    }

    void UpdatePD(PlayerPositionData pd, Vector2 point)
    {
        Vector2 goal = _team.rivalZone.goalCentre;
        pd.coord = point;
        pd.goalDist = Vector2.Distance(point, goal);
        pd.goalXDist = Geom.XDistance(point, goal);
        pd.goalDirection = Geom.Normalize(goal - point);

        StaticArea2d area = Find(_areas, point);
        if (area != null) pd.areaLevel = area.level;
        area = Find(_wings, point);
        if (area != null)
        {
            pd.wingLevel = area.level;
            pd.wing = area.wing;
            pd.invWingSide = area.wingSide;
        }
    }

    static StaticArea2d Find(List<StaticArea2d> list, Vector2 point)
    {
        foreach (StaticArea2d area in list)
        {
            if (area.InArea(point)) return area;
        }
        return null;
    }

    // The line of a group across the pitch: from its leftmost to its rightmost player's sync
    // point; a group with nobody left lies on the given spot.
    Segment MakeLine(MainPos pos, Vector2 spot)
    {
        Segment line = new Segment(spot, spot);
        bool first = true;
        foreach (BasePlayer p in _team.friends)
        {
            if (!p.isMainPos(pos)) continue;
            Vector2 c = p.tactic.syncCoord;
            if (first || Dot(c, _team.vector.left) > Dot(line.start, _team.vector.left)) line.start = c;
            if (first || Dot(c, _team.vector.left) < Dot(line.stop, _team.vector.left)) line.stop = c;
            first = false;
        }
        return line;
    }

    static float Dot(Vector2 a, Vector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }
}
