/*
 * Pairs an id and level with a BitControl, passes visibility and color through to it, and tests
 * whether a point lies strictly inside the control's Position rect.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class LevelZone
{
    public int id;
    public int level;
    public BitControl control;

    public LevelZone(int Id, int Level, BitControl Control)
    {
        id = Id;
        level = Level;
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


    public bool InZone(float x, float y) {
        Rect r = control.Position;
        // The comparisons are strict, so a point exactly on an edge counts as outside.
        return x > r.xMin && y > r.yMin && x < r.xMax && y < r.yMax;
    }

    public bool InZone(Vector2 v) {
        return InZone(v.x, v.y);
    }

   

}
