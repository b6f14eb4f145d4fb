using UnityEngine;
using Bitverse.Unity.Gui;

/// <summary>
/// Coloured region of the tactics board; a board point lying in it takes its colour and
/// positions.
/// </summary>
public class TacticalZone
{
	public ZonesId id;
	public MainPos mainPosition;
	public TacticPos position;
	public BitControl control;

	public TacticalZone(ZonesId Id, MainPos MainPosition, TacticPos Position, BitSprite Control)
	{
		id = Id;
		mainPosition = MainPosition;
		position = Position;
		control = Control;
	}

	public Color Color
	{
		get { return control.Color; }
	}

	/// <summary>
	/// Strict bounds like LevelZone: a point on the border is outside.
	/// </summary>
	public bool InZone(Vector2 v)
	{
		Rect r = control.Position;
		return v.x > r.xMin && v.y > r.yMin && v.x < r.xMax && v.y < r.yMax;
	}
}
