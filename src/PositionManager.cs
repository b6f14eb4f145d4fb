using UnityEngine;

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
