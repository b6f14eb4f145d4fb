/*
 * Holds the state of one ball action and has no behaviour of its own. It keeps flags for what is
 * allowed or under way, a control time, and separate fields for control, shot, dribble and pass,
 * which other code fills and reads.
 */
using UnityEngine;

public class BallControl
{
    public Anim anim;
    public BallControlType type;

    public bool isControlOk;
    public bool isShotOk;
    public bool isDribbling;
    public bool isHandHold;
    public bool isGKJump;

    public bool isMoving;
    public bool isMoveBody;
    public bool isInaction;

    public float controlTime;

    //control;
    public Vector2 goDirection;
    public Vector2 jumpPoint;
    public float controlDistance;

    //shot;
    public float shotSpeed;
    public float shotAngle;
    public ShotType shotType;
    public Vector2 shotTarget;
    public Transform shotLimb;

    //dribbling;
    public Transform handObj;
    public Transform pivotObj;

    //pass;
    public BasePlayer targetPlayer;
}
