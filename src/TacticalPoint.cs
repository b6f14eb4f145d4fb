/*
 * Links a BitControl marker in the tactics editor to player tactics. Coord reads and sets the
 * control's center in editor space, and WorldCoord converts that center through TacticsEditor.
 * ApplyToTacticsData copies level, positions and both coordinates into a PlayerTactics and derives
 * its wing, foot, circle side and circle index.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class TacticalPoint
{
    public int id;
    public int level;
    public MainPos mainPosition;
    public TacticPos position;
    public BitControl control;
    public TacticsEditorHandler handler;

    public TacticalPoint(BitControl Control)
    {
        control = Control;

    }

    public bool Visible
    {
        get { return control.Visible; }
        set { control.Visible = value; }
    }

    public Color Color
    {
        get { return control.Color; }
        set { control.SetColor(value); }
    }

    public Vector2 Coord
    {
        get
        {
            Vector2 v;
            // The center is the top-left Position plus half the size. The setter inverts this:
            // setting a 20x20 control to (100,50) puts its Location at (90,40).
            v.x = control.Position.x + control.Size.Width / 2;
            v.y = control.Position.y + control.Size.Height / 2;
            return v;
        }

        set
        {
            float x = value.x - control.Size.Width / 2;
            float y = value.y - control.Size.Height / 2;
            control.Location = new Point(x, y);
        }
    }

    public Vector2 RealCoord
    {
        get
        {
            // Uses AbsolutePosition, unlike Coord, which uses Position.
            return control.AbsolutePosition.center;
        }
    }

    public Vector2 WorldCoord
    {
        get
        {
            return TacticsEditor.EditorToWorldPos(Coord);
        }
    }

    public bool InZone(float x, float y) {
        Rect r = control.Position;
        return x > r.xMin && y > r.yMin && x < r.xMax && y < r.yMax;
    }

    public bool InZone(Vector2 v) {
        return InZone(v.x, v.y);
    }

    public void ApplyToTacticsData(PlayerTactics tactic)
    {
        tactic.areaLevel = level;
        tactic.mainPosition = mainPosition;
        tactic.position = position;
        tactic.SetCoord(WorldCoord);
        tactic.editorCoord = Coord;

        //角色動作方向，預設值為中路
        tactic.wing = Wings.middle;
        tactic.shotFoot = Foots.B;

        switch (position)
        {
            case TacticPos.DL:
            case TacticPos.ML:
            // Left positions get the left wing and left foot, right positions the right wing and
            // right foot; all others keep middle and B.
            case TacticPos.FL: tactic.wing = Wings.left; tactic.shotFoot = Foots.L; break;
            case TacticPos.DR:
            case TacticPos.MR:
            case TacticPos.FR: tactic.wing = Wings.right; tactic.shotFoot = Foots.R; break;
        }

        //設定偷跑的方向，目的是加快移動速度
        GD direction = Geom.PointDirection(tactic.coord, Vector2.zero, new Vector2(1f, 0f), 2f);

        // A direction that Geom reports as neither left nor right sets the side to middle.
        if (Geom.isLeftDirection(direction))
        {
            tactic.circleSide = Wings.left;
        }
        else if (Geom.isRightDirection(direction))
        {
            tactic.circleSide = Wings.right;
        }
        else
        {
            tactic.circleSide = Wings.middle;
        }

        //設定點位的順序
        float dist = Geom.YDistance(Vector2.zero, tactic.coord);

        // The checks run in order, so the bands nest. Middle points get 3 only when the distance
        // is under 4. Left points get 2, 1 or 0 and right points 4, 5 or 6 for distances under 8,
        // 16 or 32. A left point at 10 therefore gets 1. Middle points at 4 or more and side
        // points at 32 or more keep their earlier circleIndex.
        if (dist < 4f && tactic.circleSide == Wings.middle)
        {
            tactic.circleIndex = 3;
        }
        else if (dist < 8 && tactic.circleSide == Wings.left)
        {
            tactic.circleIndex = 2;
        }
        else if (dist < 8 && tactic.circleSide == Wings.right)
        {
            tactic.circleIndex = 4;
        }
        else if (dist < 16f && tactic.circleSide == Wings.left)
        {
            tactic.circleIndex = 1;
        }
        else if (dist < 16f && tactic.circleSide == Wings.right)
        {
            tactic.circleIndex = 5;
        }
        else if (dist < 32f && tactic.circleSide == Wings.left)
        {
            tactic.circleIndex = 0;
        }
        else if (dist < 32f && tactic.circleSide == Wings.right)
        {
            tactic.circleIndex = 6;
        }

    }




}
