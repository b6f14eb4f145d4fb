using UnityEngine;

/// <summary>
/// A goal or shot record: where the pass came from, where it was shot, where it went, the minute
/// and a tag ("P" penalty, "KK" own goal).
/// </summary>
public class PositionInfo
{
	public int minute;
	public string info = string.Empty;
	public Vector2 passPoint;
	public Vector2 shotPoint;
	public Vector2 targetPoint;
}
