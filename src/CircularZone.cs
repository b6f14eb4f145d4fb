/*
 * A Unity component that turns a BitSprite GUI control into a tactics-editor zone, carrying index,
 * level and position data and exposing visibility, colour, a centre coordinate and a hit test
 * through that control.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class CircularZone : MonoBehaviour
{
    public int index;
    public int level;
    public MainPos mainPosition;
    public TacticPos position;
    [HideInInspector]
    public BitControl control;
    // reference to the owner object.
    [HideInInspector]
    public TacticsEditorHandler owner;

    // this method is invoked by Unity once when created
    private void Awake()
    {
        owner = null;
        // Every property reads or writes this control, so it needs a BitSprite on the same object.
        control = GetComponent<BitSprite>();
    }

    public bool Visible
    {
        get
        {
            return control.Visible;
        }
        set
        {
            control.Visible = value;
        }
    }

    public Color Color
    {
        get
        {
            return control.Color;
        }
        set
        {
            control.SetColor(value);
        }
    }

    /// <summary>
    /// The coordinate is the centre of the control's rectangle; for example, a 20 by 10 rectangle
    /// at (100, 50) gives (110, 55), and setting a coordinate moves the corner so the centre lands
    /// there.
    /// </summary>
    public Vector2 Coord
    {
        get
        {
            Vector2 pos;
            pos.x = control.Position.x + control.Position.width / 2;
            pos.y = control.Position.y + control.Position.height / 2;
            return pos;
        }
        set
        {
            float x = value.x - control.Position.width / 2;
            float y = value.y - control.Position.height / 2;
            control.Location = new Point(x, y);
        }
    }

    /// <summary>
    /// Uses strict comparisons, so a point on an edge counts as outside.
    /// </summary>
    public bool InZone(float x, float y)
    {
        Rect rect = control.Position;
        return x > rect.xMin && y > rect.yMin && x < rect.xMax && y < rect.yMax;
    }

    public bool InZone(Vector2 v)
    {
        return InZone(v.x, v.y);
    }
}
