using UnityEngine;

/// <summary>
/// A player's place in the formation (set from his tactics board point) and his current duty.
/// coord is the formation spot on the pitch, syncCoord that spot moved with the play by the
/// PositionManager, goPoint and dutyPoint the targets DutyManager gives him.
/// </summary>
public class PlayerTactics
{
	public int areaLevel;
	public MainPos mainPosition;
	public TacticPos position;
	public Vector2 coord;
	public Vector2 editorCoord;
	public Vector2 syncCoord;
	public Wings wing;
	public Wings circleSide;
	public int circleIndex;
	public Foots shotFoot;
	public Dutys duty;
	public SysDutys sysDuty;
	public Vector2 goPoint;
	public Vector2 dutyPoint;

	public void SetCoord(Vector2 value)
	{
		coord = value;
		ResetSync();
	}

	/// <summary>
	/// Turns the formation spot about pivot (degrees, as Geom.RotatePoint); used when the team
	/// changes ends.
	/// </summary>
	public void RotateCoord(float angle, Vector2 pivot)
	{
		coord = Geom.RotatePoint(coord, pivot, angle);
		ResetSync();
	}

	public void ResetSync()
	{
		syncCoord = coord;
	}
}
