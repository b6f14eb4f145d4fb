using UnityEngine;

/// <summary>
/// Where a player (or, with a null player, the team's play point) stands, as PositionManager
/// classifies it: defensive level area, wing strip and the way to the goal being attacked.
/// </summary>
public class PlayerPositionData
{
	public BasePlayer player;
	public Vector2 coord;
	public int areaLevel;
	public int wingLevel;
	public Wings wing;
	public WingSide invWingSide;
	public float goalDist;
	public float goalXDist;
	public Vector2 goalDirection;

	public PlayerPositionData(BasePlayer Player)
	{
		player = Player;
	}
}
