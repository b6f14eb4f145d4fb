/*
 * Runs a player's behaviour each frame: Loop picks one branch from a started static animation, the
 * ball-control action stored in ballControl, or plain movement, then turns, moves, animates and
 * places the ball for that frame. Callers start an action with FootShot, HandShot, the Check
 * methods, MakeJumpAction or BeginStaticAnim, each of which plays a clip and writes ballControl's
 * type, anim and targets. Loop keeps running the matching branch only while that clip is both the
 * last one played and still playing; when it is not, Loop fires the matching after-event and
 * resets the type. Clip playback goes through PlayAnim, whose _lastAnim is what IsPlaying compares
 * against, so every action property depends on that one field. Ball contact is tested by distance
 * between chosen limb Transforms and the ball, not by physics colliders.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extends PlayerMotor, whose members such as move, position2d, lookDirection2d, _goDirection,
/// _deltaVel, pSpeed and the limb Transforms are used here as they stand.
/// </summary>
public class PlayerController : PlayerMotor
{
    /// <summary>
    /// In the static-animation and jump branches, Loop calls move_loop only while goDistance, the
    /// 2D gap to move.goPoint, exceeds this value.
    /// </summary>
    const float _minStepDistance = 0.18f;
    const float _minFootHeight = 0.15f;
    /// <summary>
    /// Contact radius for IsObjTouchLimb: two Transforms count as touching when their pivot
    /// positions are closer than 0.7 in 3D. For example, 0.5 apart is a touch and 0.8 apart is not.
    /// </summary>
    const float _minColliderRadius = 0.7f;

    public float sprintTime = 0;
    public float dribblingTime = 0;
    /// <summary>
    /// Clips are looked up by Anim.ToString(), so every clip added by LoadModelAnimations must be
    /// named exactly as an Anim member to be playable.
    /// </summary>
    public Animation mAnimation;
    public EngineMode mode;
    public BaseBall ball;
    public BallControl ballControl;
    /// <summary>
    /// Fired by BallShootingLoop when a shot registers, before the ball's hold and dribble flags
    /// are cleared and before ball.Shot is called.
    /// </summary>
    public BallControlEvent onBallShot;
    /// <summary>
    /// Fired by BallControlLoop and GKBallControlLoop when a control succeeds; the type passed is
    /// whichever control kind is active.
    /// </summary>
    public BallControlEvent onBallControl;
    /// <summary>
    /// The onAfter events fire from Loop once the action's clip is no longer the current playing
    /// clip. The type is then reset, so each fires a single time per action. onAfterBallControl
    /// also fires from the Check methods when they take the ball without a clip.
    /// </summary>
    public BallControlEvent onAfterBallShot;
    public BallControlEvent onAfterBallControl;
    public BallControlEvent onAfterJump;
    /// <summary>
    /// Filled in Awake. IsObjTouchArm scans the hand and arm Transforms, and IsObjTouchBody the
    /// root, feet, spine and head Transforms, so hands do not count as body contact.
    /// </summary>
    List<Transform> _armColliders;
    List<Transform> _bodyColliders;

    /// <summary>
    /// Replaced on every UpdateTargets call with the 3D or 2D standing clip, and played by
    /// AnimatedWalking when the player is not moving.
    /// </summary>
    public Anim idleAnim;

    public bool noLook = false;
    public bool noInaction = false;
    public bool isBezierWalking = false;

    /// <summary>
    /// True when the latest changed move target was under 0.3 from the player; selects the adimla
    /// clip family in AnimatedWalking.
    /// </summary>
    bool _isStepWalk = false;
    /// <summary>
    /// Transition state for dribble clips. _isTransitionBegin marks that a dribble clip has already
    /// been started since the last reset. _isTransition marks that a switch to _destinationAnim is
    /// pending, while _sourceAnim keeps playing until the ball touches a foot.
    /// </summary>
    bool _isTransition = false;
    bool _isTransitionBegin = false;
    Anim _sourceAnim;
    Anim _destinationAnim;

    /// <summary>
    /// Soft-trace state for move_ball. _softTrace says the ball is easing toward its anchor, and
    /// _lastDribbleAnim records the clip during which the last easing began, so one clip change
    /// starts at most one ease.
    /// </summary>
    bool _softTrace = false;
    Anim _lastDribbleAnim = Anim.none;

    /// <summary>
    /// Clip most recently started through PlayAnim. IsPlaying and every action property compare
    /// against it, so it alone decides which action counts as running.
    /// </summary>
    Anim _lastAnim = Anim.none;
    float _lastAnimSpeed = 0;

    /// <summary>
    /// Written only by ReplayAnim and left for subclasses; ReplayAnim does not touch _lastAnim.
    /// </summary>
    protected Anim _repLastAnim = Anim.none;
    protected float _repLastAnimTime;

    /// <summary>
    /// Static-animation override set by BeginStaticAnim: while _staticAnim is not none and its
    /// start time has passed, Loop runs only the static branch. _lastStaticAnim keeps the last one
    /// begun even after it ends, until ResetLastStaticAnim.
    /// </summary>
    Anim _staticAnim = Anim.none;
    Anim _lastStaticAnim = Anim.none;
    AnimMode _staticAnimMode;
    float _staticAnimSpeed;
    float _staticAnimStartTime;
    bool _isStaticAnimStart;
    bool _staticAnimIsMoved;
    bool _staticAnimIsLooked;

    void Awake()
    {
        // The lists below copy the limb references the fields hold once Setup has run; reassigning
        // a limb field afterwards does not change what the touch tests scan.
        Setup();

        _armColliders = new List<Transform>();
        _bodyColliders = new List<Transform>();

        _armColliders.Add(rHand);
        _armColliders.Add(lHand);
        _armColliders.Add(rArm);
        _armColliders.Add(lArm);

        _bodyColliders.Add(transform);
        _bodyColliders.Add(rFoot);
        _bodyColliders.Add(lFoot);
        _bodyColliders.Add(spine1);
        _bodyColliders.Add(spine2);
        _bodyColliders.Add(headPoint);
    }

    /// <summary>
    /// Loads every AnimationClip under Resources/anims_3d/&lt;modelName&gt; or
    /// anims_2d/&lt;modelName&gt;, chosen by Game.is3D, and registers each under its own clip name.
    /// An empty or missing folder yields no clips and adds nothing.
    /// </summary>
    public void LoadModelAnimations(string modelName)
    {
        string rsrcName = (Game.is3D == true) ? "anims_3d" : "anims_2d";
        string path = rsrcName + "/" + modelName;
        AnimationClip[] clips = Resources.LoadAll<AnimationClip>(path);

        for (int i = 0; i < clips.Length; i++)
        {
            AnimationClip clip = clips[i];
            mAnimation.AddClip(clip, clip.name);
        }
    }

    /// <summary>
    /// Runs one frame of the player, taking exactly one branch. The order is: a started static
    /// animation; the active ball-control kind whose clip is still playing; one-time after-events
    /// for a finished action; otherwise free movement with dribbling or walking clips. Inside each
    /// branch, targets and look are set before move_loop, and the ball is placed after the player
    /// has moved.
    /// </summary>
    public virtual void Loop()
    {
        // Head update runs every frame, before and independently of the branch chosen below.
        head_loop();

        // Until Time.time passes _staticAnimStartTime, a pending static animation does not block
        // the branches below, so the player keeps moving normally during the delay.
        if (_staticAnim != Anim.none && Time.time > _staticAnimStartTime)
        {
            if (_isStaticAnimStart == false)
            {
                // The first frame past the start time starts the clip.
                _isStaticAnimStart = true;
                PlayAnim(_staticAnim, _staticAnimSpeed);
            }

            // Loop mode re-issues PlayAnim each frame. PlayAnim only refreshes the speed while the
            // clip plays and restarts it once it has stopped, which repeats a clip that does not
            // wrap by itself.
            if (_staticAnimMode == AnimMode.loop)
            {
                PlayAnim(_staticAnim, _staticAnimSpeed);
            }
            else if (_staticAnimMode == AnimMode.once)
            {
                // Once mode clears the override as soon as the clip is no longer the current
                // playing clip, including when another PlayAnim replaced it; Loop leaves the
                // static branch on its next call.
                if (IsPlaying(_staticAnim) == false)
                {
                    _staticAnim = Anim.none;
                }
            }

            // isLooked and isMoved, from BeginStaticAnim, keep look_loop and move_loop running
            // under the static clip; move_loop is skipped within _minStepDistance of move.goPoint.
            if (_staticAnimIsLooked == true)
            {
                look_loop();
            }

            if (_staticAnimIsMoved == true)
            {
                if (goDistance > _minStepDistance)
                {
                    move_loop();
                }
            }

            // The ball is carried in the static branch as in free movement, with hand hold taking
            // precedence over dribbling.
            if (isBallHandHold == true)
            {
                move_ball_hand();
            }
            else if (isBallDribbling == true)
            {
                move_ball(false);
            }
        }
        else if (isBallShooting == true || isHandShooting == true)
        {
            if (ballControl.isMoving == true)
            {
                // Keeps the move target two units ahead along the direction captured by FootShot,
                // so move_loop carries the player on along that line. For example, position (0,0)
                // and goDirection (1,0) give goPoint (2,0) every frame.
                move.goPoint = position2d + ballControl.goDirection * 2.0f;

                // Turn rate passed to Looked: 1.4 toward the shot target for an inaction shot, 0.4
                // toward the running line once the shot has registered, and 2.0 toward the target
                // otherwise.
                if (ballControl.isInaction == true)
                {
                    Looked(ballControl.shotTarget, 1.4f);
                }
                else if (ballControl.isShotOk == true)
                {
                    Looked(move.goPoint, 0.4f);
                }
                else
                {
                    Looked(ballControl.shotTarget, 2.0f);
                }

                move_loop();
            }     
            else
            {
                // A standing shot only turns toward the target.
                Looked(ballControl.shotTarget, 1.4f);
            }

            // Until the shot registers, the ball is placed at the dribble anchor each frame once
            // the clip has started (if the player holds or dribbles it), and BallShootingLoop
            // tests for limb contact. Once isShotOk is set neither runs, so ball.Shot happens a
            // single time.
            if (ballControl.isShotOk == false)
            {
                if (GetAnimTime(ballControl.anim) > 0)
                {
                    if (isBallDribbling == true || isBallHandHold == true)
                    {
                        move_ball(false);
                    }
                }

                BallShootingLoop();
            }
               

        }
        else if (isBallControlling == true)
        {
            // Plain control: face the ball and test for body contact each frame until it succeeds.
            if (ballControl.isControlOk == false)
            {
                Looked(ball.position2d, 1.0f);
                BallControlLoop();
            }

            // Also runs on the same frame the control succeeds. While the ball is below 1.25, the
            // player turns toward move.goPoint and the travel direction is taken from the look
            // direction.
            if (ballControl.isControlOk == true)
            {
                if (ball.height < 1.25f)
                {
                    Looked(move.goPoint, 1.0f);
                    _goDirection = lookDirection2d;
                }

                if (isBallDribbling == true)
                {
                    move_ball(false);
                }
            }

        }
        else if (isBallControlAndMoving == true)
        {
            // Control while moving: the player faces the ball only while it is more than 1.0 high.
            if (ballControl.isControlOk == false)
            {
                if (ball.height > 1.0f)
                {
                    LookAt(ball.position2d);
                }
            
                BallControlLoop();
            }

            if (ballControl.isControlOk == true)
            {
                // After control, the player moves two units ahead along ballControl.goDirection,
                // which was set toward the goPoint given to CheckBallControlAndMoving.
                move.goPoint = position2d + ballControl.goDirection * 2.0f;
                Looked(move.goPoint, 1.0f);
                move_loop();
                if (isBallDribbling == true)
                {
                    move_ball(false);
                }
            }
        }
        else if (isBallControlAndShooting == true)
        {
            // Control followed by a shot. After contact, the player turns toward shotTarget at
            // rate 1.0 and travel follows the look direction; the shot then registers through
            // BallShootingLoop using the shot fields already in ballControl.
            if (ballControl.isControlOk == false)
            {
                Looked(ball.position2d, 1.0f);
                BallControlLoop();
            }

            if (ballControl.isControlOk == true)
            {
                Looked(ballControl.shotTarget, 1.0f);

                _goDirection = lookDirection2d;

                if (ballControl.isShotOk == false)
                {
                    if (isBallDribbling == true)
                    {
                        move_ball(false);
                    }

                    BallShootingLoop();
                }
            }
        }
        else if (isJumpAndBallControlling == true)
        {
            // Jump control, where the keeper variant also accepts arm contact. Control attempts
            // stop once isControlOk is set, but movement toward jumpPoint continues until the clip
            // ends.
            if (ballControl.isControlOk == false)
            {
                if (ballControl.isGKJump == true)
                {
                    GKBallControlLoop();
                }
                else
                {
                    BallControlLoop();
                }
            }

            // Zero slow distance and the jump point as the target for move_loop; UpdateTargets
            // later restores slowDistance to 1.0.
            move.slowDistance = 0;
            move.goPoint = ballControl.jumpPoint;

            if (goDistance > _minStepDistance)
            {
                move_loop();
            }

            if (isBallHandHold == true)
            {
                move_ball_hand();
            }
            else if (isBallDribbling == true)
            {    
                move_ball(false);
            }

        }
        else if (ballControl.type == BallControlType.shot || ballControl.type == BallControlType.handShot || ballControl.type == BallControlType.controlAndShot)
        {
            _doControlEvent(onAfterBallShot);

            ballControl.type = BallControlType.none;
        }
        else if (ballControl.type == BallControlType.control || ballControl.type == BallControlType.controlAndMove)
        {
            _doControlEvent(onAfterBallControl);

            ballControl.type = BallControlType.none;
        }
        else if (ballControl.type == BallControlType.jumpAndControl)
        {
            _doControlEvent(onAfterJump);

            ballControl.type = BallControlType.none;
        }
        else
        {
            // Dribbling is sampled here, so clip choice and ball carry below use the value from
            // before move_loop and look_loop ran.
            bool isDribbling = isBallDribbling;

            move_loop();
            look_loop();

            if (isDribbling == true)
            {
                // 3D and 2D use separate clip sets and thresholds.
                if (Game.is3D)
                {
                    AnimatedDribbling();
                }
                else
                {
                    D2_AnimatedDribbling();
                }
            }
            else
            {
                if (Game.is3D)
                {
                    AnimatedWalking();
                }
                else
                {
                    D2_AnimatedWalking();
                }
            }

            if (isBallHandHold == true)
            {
                move_ball_hand();
            }
            else if (isDribbling == true)
            {            
                move_ball(false);
            }
        }
    }

    public Anim lastAnim
    {
        get
        {
            return _lastAnim;
        }
    }

    public Anim staticAnim
    {
        get
        {
            return _staticAnim;
        }
    }

    public Anim lastStaticAnim
    {
        get
        {
            return _lastStaticAnim;
        }
    }

    public float lastAnimSpeed
    {
        get
        {
            return _lastAnimSpeed;
        }
    }

    /// <summary>
    /// Current velocity value from the base class; walk and dribble clip choice and
    /// GetWalkAnimSpeed read the same _deltaVel.
    /// </summary>
    public float speed
    {
        get
        {
            return _deltaVel;
        }
    }

    /// <summary>
    /// 2D distance from the player to move.goPoint.
    /// </summary>
    public float goDistance
    {
        get
        {
            return Vector2.Distance(position2d, move.goPoint);
        }
    }

    public float ballDistance
    {
        get
        {
            return Distance(ball.position2d);
        }
    }

    public float ballDistance3d
    {
        get
        {
            return Distance(ball.position);
        }
    }

    public Vector2 goTarget
    {
        get 
        {
            return move.goPoint;
        }
    }

    public Vector2 lookTarget
    {
        get
        {
            return move.lookPoint;
        }
    }

    public Vector2 goDirection
    {
        get
        {
            return _goDirection;
        }
    }

    /// <summary>
    /// True only when the hand-hold flag is set and this player is still ball.owner, so a stale
    /// flag left after someone else takes the ball reads as false.
    /// </summary>
    public bool isBallHandHold
    {
        get
        {
            bool result = true;
            result &= ballControl.isHandHold;
            result &= ball.owner == this;
            return result;
        }
    }

    /// <summary>
    /// Same ownership rule applied to the dribble flag.
    /// </summary>
    public bool isBallDribbling
    {
        get
        {
            bool result = true;
            result &= ballControl.isDribbling;
            result &= ball.owner == this;
            return result;
        }
    }

    /// <summary>
    /// The six action properties share one rule: type must match, and ballControl.anim must be the
    /// current clip while the Animation component plays. Starting any other clip through PlayAnim
    /// makes them false, which Loop treats as the action having ended.
    /// </summary>
    public bool isBallShooting
    {
        get
        {
            return ballControl.type == BallControlType.shot && IsPlaying(ballControl.anim);
        }
    }

    public bool isHandShooting
    {
        get
        {
            return ballControl.type == BallControlType.handShot && IsPlaying(ballControl.anim);
        }
    }

    public bool isBallControlling
    {
        get
        {
            return ballControl.type == BallControlType.control && IsPlaying(ballControl.anim);
        }
    }

    public bool isBallControlAndMoving
    {
        get
        {
            return ballControl.type == BallControlType.controlAndMove && IsPlaying(ballControl.anim);
        }
    }

    public bool isBallControlAndShooting
    {
        get
        {
            return ballControl.type == BallControlType.controlAndShot && IsPlaying(ballControl.anim);
        }
    }

    public bool isJumpAndBallControlling
    {
        get
        {
            return ballControl.type == BallControlType.jumpAndControl && IsPlaying(ballControl.anim);
        }
    }


    /// <summary>
    /// True when no action kind is set or when its clip is not the current playing clip.
    /// </summary>
    public bool isNoBallControls
    {
        get
        {
            return ballControl.type == BallControlType.none || IsPlaying(ballControl.anim) == false;
        }
    }

    public void SetGoTarget(Vector2 target)
    {
        move.goPoint = target;
    }

    public void SetGoDirection(Vector2 direction)
    {
        _goDirection = direction;
    }

    /// <summary>
    /// Sets the velocity that clip selection and clip speed read; MakeJumpAction uses it to enforce
    /// a minimum.
    /// </summary>
    public void SetDeltaVel(float vel)
    {
        _deltaVel = vel;
    }

    public float Distance(PlayerController p)
    {
        return Vector2.Distance(position2d, p.position2d);
    }

    /// <summary>
    /// Contact is a pivot-to-pivot distance below _minColliderRadius; the ball's size and the
    /// limb's shape play no part.
    /// </summary>
    public bool IsObjTouchLimb(Transform limb, Transform other)
    {
        float distance = Vector3.Distance(limb.position, other.position);

        return distance < _minColliderRadius;
    }

    /// <summary>
    /// Returns on the first arm Transform within reach; returns false if none is, including for an
    /// empty list.
    /// </summary>
    public bool IsObjTouchArm(Transform other)
    { 
        foreach (Transform limb in _armColliders)
        {
            if (IsObjTouchLimb(limb, other) == true)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsObjTouchBody(Transform other)
    {
        foreach (Transform limb in _bodyColliders)
        {
            if (IsObjTouchLimb(limb, other) == true)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsBallTouchLimb(Transform limb)
    {
        return IsObjTouchLimb(limb, ball.transform);
    }

    public bool IsBallTouchBody()
    {
        return IsObjTouchBody(ball.transform);
    }

    public bool IsBallTouchArm()
    {
        return IsObjTouchArm(ball.transform);
    }

    /// <summary>
    /// Returns the hand nearer to pos, with a tie going to the right hand; for example, equal
    /// distances of 0.5 return rHand.
    /// </summary>
    public Transform SelectHand(Vector3 pos)
    {
        if (Vector3.Distance(pos, rHand.position) > Vector3.Distance(pos, lHand.position))
        {
            return lHand;
        }

        return rHand;
    }

    /// <summary>
    /// Sets movement and look targets and speed limits. _isStepWalk is re-evaluated only when the
    /// new goPoint differs from the old by more than 0.01, so repeated calls with the same target
    /// keep the flag. For example, moving the target to 0.2 from the player makes AnimatedWalking
    /// use the adimla clips.
    /// </summary>
    public void UpdateTargets(Vector2 goPoint, Vector2 lookPoint, float minVel, float maxVel)
    {
        float distance2d = Vector2.Distance(move.goPoint, goPoint);
        Vector2 goDir2d = (goPoint - position2d).normalized;

        if (distance2d > 0.01f)
        {
            _isStepWalk = Distance(goPoint) < 0.3f;
        }
        
        move.goPoint = goPoint;
        move.lookPoint = lookPoint;
        move.minSpeed = minVel;
        move.maxSpeed = maxVel;
        // Restores the slow distance that the jump branch in Loop sets to 0.
        move.slowDistance = 1.0f;

        // idleAnim is overwritten on every call, so a different idle set beforehand lasts only
        // until the next target update.
        if (Game.is3D)
        {
            idleAnim = Anim.poz_dik_1;
        }
        else
        {
            idleAnim = Anim.d2_poz_dik_1;
        }        
    }

    /// <summary>
    /// Overloads: one point serves as both go and look target, and the last overload also uses one
    /// value for both speed limits.
    /// </summary>
    public void UpdateTargets(Vector2 goAndlookPoint, float minVel, float maxVel)
    {
        UpdateTargets(goAndlookPoint, goAndlookPoint, minVel, maxVel);
    }

    public void UpdateTargets(Vector2 goAndlookPoint, float minAndMaxVel)
    {
        UpdateTargets(goAndlookPoint, goAndlookPoint, minAndMaxVel, minAndMaxVel);
    }

    public void UpdateLookPoint(Vector2 lookPoint)
    {
        move.lookPoint = lookPoint;
    }

    /// <summary>
    /// Stores shot target, speed and angle, and picks from the clip which limb must touch the ball
    /// for BallShootingLoop to register the shot: head for the header clips, right or left foot for
    /// the listed kicks. A clip not listed leaves shotLimb as the previous shot set it.
    /// </summary>
    public void DefineShotParams(Vector2 target, float speed, float angle, Anim anim)
    {
        ballControl.shotTarget = target;
        ballControl.shotSpeed = speed;
        ballControl.shotAngle = angle;

        switch (anim)
        {
            case Anim.kafa_vurus:
            case Anim.d2_kafa_vurus:
                ballControl.shotLimb = head;
                break;

            case Anim.pas_kont_gogus:
            case Anim.pas_kont_ayak_hav:

            case Anim.sut_sag_ayak:
            case Anim.sut_sag_ayak_har:
            case Anim.sut_sag_ayak_dengesiz_1:
            case Anim.sut_sag_ayak_dengesiz_2:
            case Anim.vole_sag_ayak:

            case Anim.pas_ayak_ucu:
            case Anim.pas_ayak_ici:
            case Anim.pas_ayak_ici_har:

            case Anim.d2_sut_ayak_ucu:
            case Anim.d2_sut_dengesiz:
            case Anim.d2_sut_sag_ayak:
            case Anim.d2_sut_ayak_hav:
            case Anim.d2_top_kont_sut_ayak_hav:

            case Anim.k_degaj:
            case Anim.d2_k_degaj:
                ballControl.shotLimb = rFoot;
                break;

            case Anim.sut_sol_ayak:
            case Anim.sut_sol_ayak_har:
            case Anim.sut_sol_ayak_dengesiz_1:
            case Anim.sut_sol_ayak_dengesiz_2:

            case Anim.d2_sut_sol_ayak:
                ballControl.shotLimb = lFoot;
                break;

        }
    }

    /// <summary>
    /// Turns lookDirection2d toward lookPoint by one step of 8 * lookSpeed per call, snapping
    /// straight to the target direction once the remaining angle is under 8. Angles are measured
    /// between points two units out from the player. For example, lookSpeed 1.4 gives steps of
    /// 11.2, so a gap of 90 shrinks to 0.4 after eight calls and snaps on the ninth.
    /// </summary>
    public void Looked(Vector2 lookPoint, float lookSpeed)
    {
        Vector2 pos = position2d;
        Vector2 direction = lookDirection2d;
        Vector2 ideal = Geom.Normalize(lookPoint - pos);
        Vector2 currentTarget = pos + direction * 2;
        Vector2 idealTarget = pos + ideal * 2;
        float currentAngle = Geom.PointsAngle(currentTarget, idealTarget, pos);

        if (currentAngle < 8)
        {
            lookDirection2d = ideal;
            return;
        }

        int rotateSign = -1;
        float turnStep = 8 * lookSpeed;
        // The turn side is chosen by which of the two points, rotated -90 and +90 around the
        // player from the current heading, lies nearer the ideal point: nearer +90 turns positive,
        // otherwise negative.
        Vector2 T1 = Geom.RotatePoint(currentTarget, pos, -90);
        Vector2 T2 = Geom.RotatePoint(currentTarget, pos, 90);

        if (Vector2.Distance(idealTarget, T1) > Vector2.Distance(idealTarget, T2))
        {
            rotateSign = 1;
        }

        Geom.RotatePoint(ref currentTarget, pos, turnStep * rotateSign);

        lookDirection2d = Geom.Normalize(currentTarget - pos);
    }

    //==================================================================================================
    //==================================================================================================
    //==================================================================================================
    //==================================================================================================

    bool isBallStop()
    {
        return IsPlaying(Anim.top_sur_geri);
    }

    bool isBallTurn()
    {
        return IsPlaying(Anim.topla_don_sag) || IsPlaying(Anim.topla_don_sol);
    }

    bool isBallTurn2()
    {
        return IsPlaying(Anim.topa_yon_ver_sag) || IsPlaying(Anim.topa_yon_ver_sol);
    }

    bool isBallTurn3()
    {
        return IsPlaying(Anim.top_sur_sag_yan) || IsPlaying(Anim.top_sur_sol_yan);
    }

    /// <summary>
    /// While any of the four 3D turn clips is the current playing clip, AnimatedDribbling picks no
    /// new clip, so the turn runs to its end and only its speed is updated.
    /// </summary>
    bool isTurnAnimPlaying()
    {
        return IsPlaying(Anim.topa_yon_ver_sag) ||
               IsPlaying(Anim.topa_yon_ver_sol) ||
               IsPlaying(Anim.topla_don_sag)    ||
               IsPlaying(Anim.topla_don_sol);
    }

    /// <summary>
    /// 2D counterpart, used by D2_AnimatedDribbling.
    /// </summary>
    bool D2_isTurnAnimPlaying()
    {
        return IsPlaying(Anim.d2_topa_yon_ver_sag) ||
               IsPlaying(Anim.d2_topa_yon_ver_sol) ||
               IsPlaying(Anim.d2_topla_don_sag) ||
               IsPlaying(Anim.d2_topla_don_sol);
    }

    /// <summary>
    /// Chooses the 3D dribble clip each frame. angle measures the travel direction (_goDirection)
    /// against the direction to move.goPoint, and lookAngle measures travel against the look
    /// direction, both between points two units from the player. Checks run in order (too slow,
    /// sidelong look, backward look, then straight, reversal or turn by angle), and whatever clip
    /// ends up current gets its speed from GetWalkAnimSpeed.
    /// </summary>
    void AnimatedDribbling()
    {
        Vector2 pos = position2d;
        Vector2 direction = _goDirection;
        Vector2 goDir = Geom.Normalize(move.goPoint - pos);
        Vector2 lookDir = lookDirection2d;
        Vector2 currentTarget = pos + direction * 2;
        Vector2 idealTarget = pos + goDir * 2;
        Vector2 lookTarget = pos + lookDir * 2;
        float angle = Geom.PointsAngle(currentTarget, idealTarget, pos);
        float lookAngle = Geom.PointsAngle(currentTarget, lookTarget, pos);

        // Below 0.5, the backward dribble clip is started only if it is not already the last clip,
        // so it is not restarted after it finishes while speed stays low.
        if (_deltaVel < 0.5f)
        {
            if (_lastAnim != Anim.top_sur_geri)
            {
                PlayAnim(Anim.top_sur_geri);
            }
        }
        else if(isTurnAnimPlaying() == false)
        {
            // Looking 30 to 120 away from travel gives a sideways dribble; the side comes from
            // comparing the travel point with the points rotated -90 and +90 around the player
            // from the look point.
            if (lookAngle > 30 && lookAngle < 120)
            {
                Vector2 T1 = Geom.RotatePoint(lookTarget, pos, -90);
                Vector2 T2 = Geom.RotatePoint(lookTarget, pos, 90);

                if (Vector2.Distance(currentTarget, T1) > Vector2.Distance(currentTarget, T2))
                {
                    PlayAnim(Anim.top_sur_sol_yan);
                }
                else
                {
                    PlayAnim(Anim.top_sur_sag_yan);
                }
            }
            else if (lookAngle > 120)
            {
                PlayAnim(Anim.top_sur_geri);
            }
            else if (angle < 15)
            {
                if(_isTransition == true)
                {
                    TransitionLoop();
                }
                else if(_deltaVel < 2.0f)
                {
                    PlayAnimTransition(Anim.top_sur_yavas);
                }
                else if(_deltaVel < 4.0f)
                {
                    PlayAnimTransition(Anim.top_sur);
                }
                else
                {
                    PlayAnimTransition(Anim.top_sur_hizli);
                }
            }
            else if (angle > 130)
            {
                PlayAnim(Anim.top_sur_geri);
                _isTransitionBegin = false;
            }
            else
            {
                // Turns of 15 to 130: under 40, a redirect clip (or a pending hand-off); otherwise
                // a full turn clip that also clears _isTransitionBegin. The side test matches
                // Looked: an ideal point nearer the +90 point gives the sol clips.
                Vector2 T1 = Geom.RotatePoint(currentTarget, pos, -90);
                Vector2 T2 = Geom.RotatePoint(currentTarget, pos, 90);

                if (Vector2.Distance(idealTarget, T1) > Vector2.Distance(idealTarget, T2))
                {
                    if (angle < 40)
                    {
                        if (_isTransition == true)
                        {
                            TransitionLoop();
                        }
                        else
                        {
                            PlayAnim(Anim.topa_yon_ver_sol);
                        }
                    }
                    else
                    {
                        PlayAnim(Anim.topla_don_sol);
                        _isTransitionBegin = false;
                    }
                }
                else
                {
                    if (angle < 40)
                    {
                        if (_isTransition == true)
                        {
                            TransitionLoop();
                        }
                        else
                        {
                            PlayAnim(Anim.topa_yon_ver_sag);
                        }
                    }
                    else
                    {
                        PlayAnim(Anim.topla_don_sag);
                        _isTransitionBegin = false;
                    }
                }
            }
        }

        // Applies even when no new clip was chosen this frame, so the current clip's speed tracks
        // _deltaVel; for example, top_sur at _deltaVel 5 plays at about 1.43.
        SetAnimSpeed(_lastAnim, GetWalkAnimSpeed(_lastAnim));
    }

    /// <summary>
    /// Chooses the 3D walking clip from the angle between look and travel directions and from
    /// _deltaVel. When stopped, idleAnim replaces the current clip, except in step mode while that
    /// clip is still playing and its time is at most 0.5.
    /// </summary>
    void AnimatedWalking()
    {
        if (_deltaVel == 0)
        {
            if (_isStepWalk == false || IsPlaying(_lastAnim) == false || GetAnimTime(_lastAnim) > 0.5f)
            {
                PlayAnim(idleAnim);
            }

            return;
        }

        Anim anim = Anim.none;
        Vector2 lookDir = lookDirection2d;
        // Below 5 the player walks forward: for example, _deltaVel 4 without step mode gives kosu,
        // and 2 gives yurume. From 5 to under 120, a sideways clip is chosen from the sign of
        // Geom.GetNearTurnDirection, with negative giving the sag clips; 120 and above gives a
        // backward clip.
        float turn = Geom.DirectionsAngle(lookDir, _goDirection);

        if (turn < 5)
        {
            if (_isStepWalk == true)
            {
                anim = Anim.adimla;
            }
            else if (_deltaVel < 3.5f)
            {
                anim = Anim.yurume;
            }
            else
            {
                anim = Anim.kosu;
            }
        }
        else if (turn < 120)
        {
            int turnDir = Geom.GetNearTurnDirection(lookDir, _goDirection);

            if (turnDir < 0)
            {
                if (_isStepWalk == true)
                {
                    anim = Anim.adimla_sag_yan;
                }
                else
                {
                    anim = Anim.yurume_sag_yan;
                }
            }
            else
            {
                if (_isStepWalk == true)
                {
                    anim = Anim.adimla_sol_yan;
                }
                else
                {
                    anim = Anim.yurume_sol_yan;
                }
            }
        }
        else
        {
            if (_isStepWalk == true)
            {
                anim = Anim.adimla_geri;
            }
            else
            {
                anim = Anim.yurume_geri;
            }
        }

        // Unlike the dribble methods, the speed is passed with the clip in the same call.
        PlayAnim(anim, GetWalkAnimSpeed(anim));
    }

    void AnimatedBezierWalking()
    {
        if (_deltaVel == 0)
        {
            PlayAnim(Anim.poz_eyik);
            return;
        }

        Vector2 pos = position2d;
        Vector2 goDir = _goDirection;
        Vector2 lookDir = lookDirection2d;
        Vector2 previewGo = pos + goDir * 2; ;
        Vector2 previewLook = pos + lookDir * 2;

        float angle = Geom.PointsAngle(previewGo, previewLook, pos);

        if (angle < 30)
        {
            if (_deltaVel < 3.25f)
            {
                PlayAnim(Anim.yurume_eyik);
            }
            else
            {
                PlayAnim(Anim.kosu_eyik);
            }
        }
        else if (angle < 120)
        {         
            Vector2 T1 = Geom.RotatePoint(previewLook, pos, -90);
            Vector2 T2 = Geom.RotatePoint(previewLook, pos, 90);

            if (Vector2.Distance(previewGo, T1) > Vector2.Distance(previewGo, T2))
            {
                PlayAnim(Anim.yurume_sol_yan_eyik);
            }
            else
            {
                PlayAnim(Anim.yurume_sag_yan_eyik);
            }
        }
        else
        {
            PlayAnim(Anim.yurume_geri_eyik);
        }
        
        SetAnimSpeed(_lastAnim, GetWalkAnimSpeed(_lastAnim));
    }

    /// <summary>
    /// 2D dribble selection, with the same order and side tests as AnimatedDribbling. It differs in
    /// three ways: two speed bands split at 4.5, a redirect threshold of 35 instead of 40, and
    /// redirect clips started through PlayAnimTransition so they too can wait for foot contact.
    /// </summary>
    void D2_AnimatedDribbling()
    {
        Vector2 pos = position2d;
        Vector2 direction = _goDirection;
        Vector2 goDir = Geom.Normalize(move.goPoint - pos);
        Vector2 lookDir = lookDirection2d;
        Vector2 currentTarget = pos + direction * 2;
        Vector2 idealTarget = pos + goDir * 2;
        Vector2 lookTarget = pos + lookDir * 2;
        float angle = Geom.PointsAngle(currentTarget, idealTarget, pos);
        float lookAngle = Geom.PointsAngle(currentTarget, lookTarget, pos);

        if (_deltaVel < 0.5f)
        {
            if (_lastAnim != Anim.d2_top_sur_geri)
            {
                PlayAnim(Anim.d2_top_sur_geri);
            }
        }
        else if (D2_isTurnAnimPlaying() == false)
        {
            if (lookAngle > 30 && lookAngle < 120)
            {
                Vector2 T1 = Geom.RotatePoint(lookTarget, pos, -90);
                Vector2 T2 = Geom.RotatePoint(lookTarget, pos, 90);

                if (Vector2.Distance(currentTarget, T1) > Vector2.Distance(currentTarget, T2))
                {
                    PlayAnim(Anim.d2_top_sur_sol_yan);
                }
                else
                {
                    PlayAnim(Anim.d2_top_sur_sag_yan);
                }
            }
            else if (lookAngle > 120)
            {
                PlayAnim(Anim.d2_top_sur_geri);
            }
            else if (angle < 15)
            {
                if (_isTransition == true)
                {
                    TransitionLoop();
                }
                else if (_deltaVel < 4.5f)
                {
                    PlayAnimTransition(Anim.d2_top_sur);
                }
                else
                {
                    PlayAnimTransition(Anim.d2_top_sur_hizli);
                }
            }
            else if (angle > 130)
            {
                PlayAnim(Anim.d2_top_sur_geri);
                _isTransitionBegin = false;
            }
            else
            {
                Vector2 T1 = Geom.RotatePoint(currentTarget, pos, -90);
                Vector2 T2 = Geom.RotatePoint(currentTarget, pos, 90);

                if (Vector2.Distance(idealTarget, T1) > Vector2.Distance(idealTarget, T2))
                {
                    if (angle < 35)
                    {
                        if (_isTransition == true)
                        {
                            TransitionLoop();
                        }
                        else
                        {
                            PlayAnimTransition(Anim.d2_topa_yon_ver_sol);
                        }
                    }
                    else
                    {
                        PlayAnim(Anim.d2_topla_don_sol);
                        _isTransitionBegin = false;
                    }
                }
                else
                {
                    if (angle < 35)
                    {
                        if (_isTransition == true)
                        {
                            TransitionLoop();
                        }
                        else
                        {
                            PlayAnimTransition(Anim.d2_topa_yon_ver_sag);
                        }
                    }
                    else
                    {
                        PlayAnim(Anim.d2_topla_don_sag);
                        _isTransitionBegin = false;
                    }
                }
            }
        }

        SetAnimSpeed(_lastAnim, GetWalkAnimSpeed(_lastAnim));

    }

    /// <summary>
    /// 2D walking. When stopped it returns without touching the current clip, unlike the 3D idle. A
    /// look angle of 120 or more plays d2_yurume, the same clip as forward walking.
    /// </summary>
    void D2_AnimatedWalking()
    {
        if (_deltaVel == 0)
        {
            return;
        }

        Vector2 pos = position2d;
        Vector2 direction = _goDirection;
        Vector2 lookDir = lookDirection2d;
        Vector2 previewGo = pos + direction * 2;
        Vector2 previewLook = pos + lookDir * 2;
        float angle = Geom.PointsAngle(previewGo, previewLook, pos);

        if (angle < 30)
        {
            PlayAnim(Anim.d2_yurume);
        }
        else if (angle < 120)
        {
            Vector2 T1 = Geom.RotatePoint(previewLook, pos, -90);
            Vector2 T2 = Geom.RotatePoint(previewLook, pos, 90);

            if (Vector2.Distance(previewGo, T1) > Vector2.Distance(previewGo, T2))
            {
                PlayAnim(Anim.d2_yurume_sol_yan);
            }
            else
            {
                PlayAnim(Anim.d2_yurume_sag_yan);
            }
        }
        else
        {
            PlayAnim(Anim.d2_yurume);
        }

        SetAnimSpeed(_lastAnim, GetWalkAnimSpeed(_lastAnim));
    }

    void D2_AnimatedBezierWalking()
    {
        if (_deltaVel == 0)
        {
            PlayAnim(Anim.d2_poz_eyik);
            return;
        }

        Vector2 pos = position2d;
        Vector2 goDir = _goDirection;
        Vector2 lookDir = lookDirection2d;
        Vector2 previewGo = pos + goDir * 2; ;
        Vector2 previewLook = pos + lookDir * 2;

        float angle = Geom.PointsAngle(previewGo, previewLook, pos);

        if (angle < 30)
        {
            PlayAnim(Anim.d2_yurume_eyik);
        }
        else if (angle < 120)
        {
            Vector2 T1 = Geom.RotatePoint(previewLook, pos, -90);
            Vector2 T2 = Geom.RotatePoint(previewLook, pos, 90);

            if (Vector2.Distance(previewGo, T1) > Vector2.Distance(previewGo, T2))
            {

                PlayAnim(Anim.d2_yurume_sol_yan_eyik);
            }
            else
            {
                PlayAnim(Anim.d2_yurume_sag_yan_eyik);
            }
        }
        else
        {
            PlayAnim(Anim.d2_yurume_eyik);
        }
        
        SetAnimSpeed(_lastAnim, GetWalkAnimSpeed(_lastAnim));
    }

    //==================================================================================================
    //==================================================================================================
    //==================================================================================================
    //==================================================================================================

    public void BeginTransition()
    {
        // Clears both transition flags so the next PlayAnimTransition starts its clip at once;
        // called when a control succeeds.
        _isTransition = false;
        _isTransitionBegin = false;
    }

    /// <summary>
    /// The first call after a reset plays destination directly and marks the transition as begun.
    /// Later, a request for a clip other than the current one records the current clip as source
    /// and destination as target, and TransitionLoop holds the source until the ball touches a
    /// foot. For example, with top_sur playing and top_sur_hizli requested, top_sur keeps playing
    /// until a foot is within 0.7 of the ball.
    /// </summary>
    void PlayAnimTransition(Anim destination)
    {
        if (_isTransitionBegin && _lastAnim != destination)
        {
            _isTransition = true;
            _sourceAnim = _lastAnim;
            _destinationAnim = destination;
            TransitionLoop();
        }
        else
        {
            _isTransitionBegin = true;
            PlayAnim(destination);
        }
    }

    void TransitionLoop()
    {
        // Ends a hand-off without switching when the player is no longer dribbling; otherwise it
        // switches to the destination on foot contact, or keeps the source playing.
        if (isBallDribbling != true)
        {
            _isTransition = false;
            return;
        }

        if (IsBallTouchLimb(rFoot) || IsBallTouchLimb(lFoot))
        {
            _isTransition = false;
            PlayAnim(_destinationAnim);
        }
        else
        {
            PlayAnim(_sourceAnim);
        }
    }

    public void SetMaxVel(float value)
    {
        // Speed limits pass through Geom.ApplyLimit, with 0 and pSpeed as bounds, before reaching
        // move.
        move.maxSpeed = Geom.ApplyLimit(value, 0, pSpeed);
    }
    
    public void SetMinVel(float value)
    {
        move.minSpeed = Geom.ApplyLimit(value, 0, pSpeed);
    }

    public void BeginDribbling()
    {
        // Resets soft-trace state so the next tracing move_ball starts fresh; called when a
        // control succeeds.
        _softTrace = false;
        _lastDribbleAnim = Anim.none;

    }

    void move_ball(bool softTracing)
    {
        // Places the ball at the dribble anchor objBall; without tracing it snaps there. With
        // tracing, a gap over 0.2 that appears after the clip has changed starts easing, which
        // moves the ball half the remaining gap per call (capped at 0.2) until it is within 0.2,
        // then snaps. For example, a gap of 0.6 moves 0.2, and a gap of 0.3 moves 0.15.
        if (softTracing == false)
        {
            ball.position = objBall.position;
            return;
        }

        float distance = Vector3.Distance(ball.position, objBall.position);

        if (distance > 0.2f && _lastDribbleAnim != _lastAnim)
        {
            _softTrace = true;
            _lastDribbleAnim = _lastAnim;
        }
        else if (_softTrace == true && distance < 0.2f)
        {
            _softTrace = false;
        }

        if (_softTrace == true)
        {
            float step = distance / 2;

            if (step > 0.2f)
            {
                step = 0.2f;
            }

            ball.position += Vector3.Normalize(objBall.position - ball.position) * step;
        }
        else
        {
            ball.position = objBall.position;
        }
    }

    void move_ball_hand()
    {
        // Puts the ball on the hand object, raising y to ball.minHeight when the hand is lower, so
        // a held ball never sits below that height.
        Vector3 p = ballControl.handObj.position;

        if (p.y < ball.minHeight)
        {
            p.y = ball.minHeight;
        }

        ball.position = p;
    }

    public float GetShotAnimSpeed(Anim anim)
    {
        // Clip speed for shot clips; clips not listed play at 1.
        float animSpeed = 1;

        switch (anim)
        {
            case Anim.sut_sag_ayak:
            case Anim.sut_sol_ayak:
            case Anim.pas_ayak_ici:
                animSpeed = 1.2f;
                break;

            case Anim.sut_sag_ayak_har:
            case Anim.sut_sol_ayak_har:
            case Anim.pas_ayak_ucu:
            case Anim.pas_ayak_ici_har:
                animSpeed = 1.4f;
                break;

            case Anim.sut_sag_ayak_dengesiz_1:
            case Anim.sut_sag_ayak_dengesiz_2:
            case Anim.sut_sol_ayak_dengesiz_1:
            case Anim.sut_sol_ayak_dengesiz_2:
                animSpeed = 1.0f;
                break;
        }

        return animSpeed;
    }

    public float GetWalkAnimSpeed(Anim anim)
    {
        // Playback rate is _deltaVel divided by the clip's base speed, with velocity first raised
        // to that base, so the rate never drops below 1 for listed clips. For example, yurume
        // (base 2.5) gives 1.2 at 3 and 1.0 at 1; the d2 side walks use base 3.75. top_sur_geri
        // always returns 1.4, and unlisted clips return 1.0.
        float baseSpeed = 1;
        float minSpeed = 1;
        float velocity = _deltaVel;

        switch (anim)
        {
            case Anim.adimla:
            case Anim.adimla_geri:
            case Anim.adimla_sag_yan:
            case Anim.adimla_sol_yan:
                baseSpeed = 3.0f;
                minSpeed = baseSpeed;
                break;

            case Anim.yurume:
            case Anim.yurume_sag_bak:
            case Anim.yurume_sol_bak:
            case Anim.yurume_sag_yan:
            case Anim.yurume_sol_yan:
            case Anim.yurume_eyik:
            case Anim.yurume_sag_yan_eyik:
            case Anim.yurume_sol_yan_eyik:
                baseSpeed = 2.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.yurume_geri:
            case Anim.yurume_geri_eyik:
                baseSpeed = 2.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.kosu:
            case Anim.kosu_eyik:

            case Anim.topa_yon_ver_sag:    
            case Anim.topa_yon_ver_sol:

            case Anim.top_sur_hizli:
                baseSpeed = 3.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.top_sur:
                baseSpeed = 3.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.top_sur_yavas:    
                baseSpeed = 2.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.top_sur_geri:
                return 1.4f;

            case Anim.top_sur_sag_yan:
            case Anim.top_sur_sol_yan:
                baseSpeed = 2.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.topla_don_sag:
            case Anim.topla_don_sol:
                baseSpeed = 3.5f;
                minSpeed = baseSpeed;
                break;
            
            case Anim.d2_yurume:
            case Anim.d2_yurume_eyik:
                baseSpeed = 2.5f;
                minSpeed = baseSpeed;
                break;

            case Anim.d2_yurume_sag_yan:
            case Anim.d2_yurume_sag_yan_eyik:
            case Anim.d2_yurume_sol_yan:
            case Anim.d2_yurume_sol_yan_eyik:
                baseSpeed = 3.75f;
                minSpeed = baseSpeed;
                break;
            default:
                return 1.0f;
        }

        if (velocity < minSpeed)
        {
            velocity = minSpeed;
        }

        return velocity / baseSpeed;
    }

    //==================================================================
    //==================================================================
    //==================================================================

    /// <summary>
    /// Play an animation 
    /// </summary>
    /// <param name="anim">Specify the animation you want to fire</param>
    /// <param name="animSpeed">Playback speed</param>
    public void PlayAnim(Anim anim, float animSpeed = 1)
    {
        // none is ignored, so callers can pass an unmapped clip without effect.
        if (anim == Anim.none) return;

        string animName = anim.ToString();

        // Re-requesting the clip that is already current and playing only updates its speed, so
        // per-frame calls do not rewind it. In any other case the clip becomes current and is
        // played from the Animation component.
        if (anim == _lastAnim && IsPlaying(anim))
        {
            _lastAnimSpeed = animSpeed;
            mAnimation[animName].speed = animSpeed;
            return;
        }

        _lastAnim = anim;
        _lastAnimSpeed = animSpeed;

        mAnimation.Play(animName);
        mAnimation[animName].speed = animSpeed;
    }

    public void ReplayAnim(Anim anim, float animTime)
    {
        // Plays anim and seeks it to animTime, recording both for subclasses. _lastAnim is left as
        // is, so IsPlaying(anim) stays false unless anim was also the last clip started by
        // PlayAnim.
        if (anim == Anim.none)
        {
            return;
        }

        string animName = anim.ToString();

        mAnimation.Play(animName);
        mAnimation[animName].time = animTime;
        _repLastAnim = anim;
        _repLastAnimTime = animTime;
    }

    /// <summary>
    /// Stop all animations.
    /// </summary>
    public void StopAnim()
    {
        mAnimation.Stop();
    }

    /// <summary>
    /// Retrive current time of given animation.
    /// </summary>
    /// <param name="anim">Animation which you want check</param>
    /// <returns></returns>
    public float GetAnimTime(Anim anim)
    {
        // Time of the clip's Animation state; the ball-control loops treat a value above 0 as the
        // clip having started.
        return (anim == Anim.none) ? 0 : mAnimation[anim.ToString()].time;
    }

    /// <summary>
    /// Set the playback speed of animation to run faster or slow.
    /// </summary>
    /// <param name="anim">Specify the animation you want to change</param>
    /// <param name="animSpeed">Playback speed</param>
    public void SetAnimSpeed(Anim anim, float animSpeed)
    {
        // Also records the speed as _lastAnimSpeed, whichever clip is named.
        if (anim != Anim.none)
        {
            _lastAnimSpeed = animSpeed;
            mAnimation[anim.ToString()].speed = animSpeed;
        }  
    }

    /// <summary>
    /// Check that given animation playing or not
    /// </summary>
    /// <param name="anim">Animation your want check</param>
    /// <returns></returns>
    public bool IsPlaying(Anim anim)
    {
        // A clip counts as playing only if it is the last one PlayAnim started and the component
        // is playing anything, so clips started another way are not seen.
        return (anim == _lastAnim) && mAnimation.isPlaying;
    }

    public bool IsPlaying()
    {
        return mAnimation.isPlaying;
    }

    public bool IsPhysicalAnimPlaying()
    {
        // 3D checks six clips and 2D checks five; the 2D list has no counterpart of kalkma.
        if (Game.is3D == true)
        {
            return  IsPlaying(Anim.dusme) || 
                    IsPlaying(Anim.dusme_har) ||
                    IsPlaying(Anim.sendeleme) ||
                    IsPlaying(Anim.kalkma) ||
                    IsPlaying(Anim.kayma) ||
                    IsPlaying(Anim.top_calma);
        }
        else
        {
            return  IsPlaying(Anim.d2_dusme) || 
                    IsPlaying(Anim.d2_dusme_har) ||
                    IsPlaying(Anim.d2_sendeleme) ||
                    IsPlaying(Anim.d2_kayma) ||
                    IsPlaying(Anim.d2_top_calma);
        }
    }

    //==================================================================
    //==================================================================
    //==================================================================
    //==================================================================

    public Anim D3AnimToD2Anim(Anim anim)
    {
        // Maps a 3D clip to its 2D counterpart for the Check methods in 2D mode. Several 3D clips
        // share one 2D clip (for example, k_top_al_3 gives d2_k_top_al_2), and any clip not listed
        // gives none, which PlayAnim ignores.
        switch (anim)
        {
            case Anim.top_kont_indirme: return Anim.d2_top_kont_hav;
            case Anim.top_kont_gogus:   return Anim.d2_top_kont_hav;
            case Anim.top_kont_ayak_hav: return Anim.d2_top_kont_hav;
            case Anim.top_kont_ayak_yer: return Anim.d2_top_kont_yer;

            case Anim.top_kont_kafa_har: return Anim.d2_top_kont_hav_har;
            case Anim.top_kont_gogus_har: return Anim.d2_top_kont_hav_har;
            case Anim.top_kont_ayak_hav_har: return Anim.d2_top_kont_hav_har;
            case Anim.top_kont_ayak_yer_har: return Anim.d2_top_kont_yer_har;

            case Anim.kafa_vurus: return Anim.d2_kafa_vurus;
            case Anim.sut_sag_ayak: return Anim.d2_sut_sag_ayak;
            case Anim.sut_sol_ayak: return Anim.d2_sut_sol_ayak;
            case Anim.vole_sag_ayak: return Anim.d2_sut_ayak_hav;

            case Anim.pas_kont_gogus: return Anim.d2_top_kont_sut_ayak_hav;
            case Anim.pas_kont_ayak_hav: return Anim.d2_top_kont_sut_ayak_hav;
            case Anim.pas_ayak_ici: return Anim.d2_sut_sag_ayak;

            case Anim.sut_sag_ayak_dengesiz_1: return Anim.d2_sut_sag_ayak;
            case Anim.sut_sol_ayak_dengesiz_1: return Anim.d2_sut_sol_ayak;

            case Anim.sut_sag_ayak_dengesiz_2: return Anim.d2_sut_dengesiz;
            case Anim.sut_sol_ayak_dengesiz_2: return Anim.d2_sut_dengesiz;

            case Anim.sut_sag_ayak_har: return Anim.d2_sut_sag_ayak;
            case Anim.sut_sol_ayak_har: return Anim.d2_sut_sol_ayak;
            case Anim.pas_ayak_ucu: return Anim.d2_sut_ayak_ucu;
            case Anim.pas_ayak_ici_har: return Anim.d2_sut_sag_ayak;

            case Anim.k_top_al_1: return Anim.d2_k_top_al_1;
            case Anim.k_top_al_2: return Anim.d2_k_top_al_2;
            case Anim.k_top_al_3: return Anim.d2_k_top_al_2;
            case Anim.k_top_al_4: return Anim.d2_k_top_al_2;
            case Anim.k_top_al_5: return Anim.d2_k_top_al_2;

            case Anim.k_top_kap_yer: return Anim.d2_k_top_kap_yer;

            case Anim.k_top_cel_hav_1: return Anim.d2_k_top_cel_hav;
            case Anim.k_top_cel_hav_2: return Anim.d2_k_top_cel_hav;

            case Anim.k_top_cel_sag_yer: return Anim.d2_k_top_cel_sag_yer;
            case Anim.k_top_cel_sag_hav: return Anim.d2_k_top_cel_sag_yer;

            case Anim.k_top_cel_sol_yer: return Anim.d2_k_top_cel_sol_yer;
            case Anim.k_top_cel_sol_hav: return Anim.d2_k_top_cel_sol_yer;

            case Anim.k_ziplama_sag_2_1: return Anim.d2_k_ziplama_sag_1;
            case Anim.k_ziplama_sag_2_2: return Anim.d2_k_ziplama_sag_2;
            case Anim.k_ziplama_sag_2_3: return Anim.d2_k_ziplama_sag_3;

            case Anim.k_ziplama_sag_3_1: return Anim.d2_k_ziplama_sag_1;
            case Anim.k_ziplama_sag_3_2: return Anim.d2_k_ziplama_sag_2;
            case Anim.k_ziplama_sag_3_3: return Anim.d2_k_ziplama_sag_3;

            case Anim.k_ziplama_sol_2_1: return Anim.d2_k_ziplama_sol_1;
            case Anim.k_ziplama_sol_2_2: return Anim.d2_k_ziplama_sol_2;
            case Anim.k_ziplama_sol_2_3: return Anim.d2_k_ziplama_sol_3;

            case Anim.k_ziplama_sol_3_1: return Anim.d2_k_ziplama_sol_1;
            case Anim.k_ziplama_sol_3_2: return Anim.d2_k_ziplama_sol_2;
            case Anim.k_ziplama_sol_3_3: return Anim.d2_k_ziplama_sol_3;
        }

        return Anim.none;
    }

    public void CancelBallControl()
    {
        // Clearing type before stopping the clip means Loop's after-event branches do not fire for
        // a cancelled control.
        ballControl.type = BallControlType.none;
        mAnimation.Stop(ballControl.anim.ToString());
    }

    public void FootShot(Vector2 shotTarget, float shotSpeed, float shotAngle, Anim anim, float animSpeed, bool isMoving = false, bool isInaction = false)
    {
        // The clip is played first so ballControl.anim records the clip that is actually current,
        // then the shot state is set. The current travel direction is stored for Loop's
        // moving-shot branch, and DefineShotParams picks the limb whose contact registers the
        // shot.
        PlayAnim(anim, animSpeed);

        ballControl.anim = _lastAnim;
        ballControl.isShotOk = false;
        ballControl.isMoving = isMoving;
        ballControl.isInaction = isInaction;
        ballControl.type = BallControlType.shot;
        ballControl.goDirection = _goDirection;

        DefineShotParams(shotTarget, shotSpeed, shotAngle, _lastAnim);
    }

    public void HandShot(Vector2 shotTarget, float shotSpeed, float shotAngle, Anim anim, float animSpeed)
    {
        // No shot limb is set, because BallShootingLoop's hand path tests both hands; isMoving is
        // false, so Loop only turns the player toward the target.
        PlayAnim(anim, animSpeed);

        ballControl.isShotOk = false;
        ballControl.anim = _lastAnim;
        ballControl.shotTarget = shotTarget;
        ballControl.shotSpeed = shotSpeed;
        ballControl.shotAngle = shotAngle;
        ballControl.type = BallControlType.handShot;
        ballControl.isMoving = false;
    }

    public bool CheckBallControl()
    {
        // Tries a plain ball control, where the ball's height and 2D distance select a control
        // clip. When the ball comes from behind (per Geom.isBackDirection) or rolls slowly near
        // the ground, it attempts an immediate touch instead. Returns true when a clip was started
        // or the immediate touch made the player dribble.
        float animSpeed = 1;
        Anim anim = Anim.none;

        bool isBallInReach = false;

        float reach = 0.6f;
        float ballDist = ballDistance;

        GD gd = Geom.PointDirection(position2d, ball.position2d, ball.shotInf.shotDirection, 1.0f);

        if (Geom.isBackDirection(gd))
        {
            // From behind, only a ball 0.75 to 2.0 high and within 0.4 gets a clip. Otherwise one
            // BallControlLoop check runs at once with the current clip, and type is set back to
            // none whatever the result.
            if (ball.height > 0.75f && ball.height < 2.0f && ballDist < 0.4f)
            {
                isBallInReach = true;
                reach = 0.4f;
                animSpeed = 1.3f;
                anim = Anim.top_kont_indirme;
            }
            else
            {
                // The immediate check needs the current clip's time above 0 and body contact. On
                // success, BallControlLoop sets dribbling and fires onBallControl, and
                // onAfterBallControl follows here.
                ballControl.anim = _lastAnim;
                ballControl.type = BallControlType.control;
                BallControlLoop();    

                if (isBallDribbling == true)
                {
                    _doControlEvent(onAfterBallControl);

                    ballControl.type = BallControlType.none; 
                    return true;
                }

                ballControl.type = BallControlType.none;
                return false;
            }
        }
        else if (ball.height > 1.8f && ball.height < 3.0f && ballDist < reach)
        {
            isBallInReach = true;
            animSpeed = 1.3f;
            anim = Anim.top_kont_gogus;
        }
        else if (ball.height > 1.0f && ball.height < 1.9f && ballDist < reach)
        {
            isBallInReach = true;
            animSpeed = 1.3f;
            anim = Anim.top_kont_ayak_hav;
        }
        else if (ball.height < 1.0f && ballDist < 0.4f)
        {    
            // A ground ball faster than twice pSpeed gets the ground control clip; a slower one is
            // taken with the immediate check.
            if (ball.speed > pSpeed *2)
            {
                isBallInReach = true;
                reach = 0.4f;
                animSpeed = 1.4f;
                anim = Anim.top_kont_ayak_yer;
            }
            else
            {
                ballControl.anim = _lastAnim;
                ballControl.type = BallControlType.control;
                BallControlLoop();

                if (isBallDribbling == true)
                {
                    _doControlEvent(onAfterBallControl);

                    ballControl.type = BallControlType.none;
                    return true;
                }

                ballControl.type = BallControlType.none;
                return false;
            }
        }

        // Runs even when no band matched; anim is then none and nothing plays. In 2D the mapped
        // clip plays at speed 1 and animSpeed is not used.
        if (Game.is3D == true)
        {
            PlayAnim(anim, animSpeed);
        }
        else
        {
            PlayAnim(D3AnimToD2Anim(anim));
        }
        
        
        // On success, the clip just started becomes the control clip, controlDistance is the reach
        // used (0.4 or 0.6), and the player faces against the ball's travel.
        if (isBallInReach)
        {
            ballControl.anim = _lastAnim;
            ballControl.isMoveBody = false;
            ballControl.isControlOk = false;
            ballControl.controlDistance = reach;
            ballControl.type = BallControlType.control;
            lookDirection2d = -ball.shotInf.shotDirection;
        }

        return isBallInReach;
    }

    public bool CheckBallControlAndMoving(Vector2 goPoint)
    {
        // Control while moving toward goPoint. Reach shrinks from 0.6 to 0.4 when the ball comes
        // from behind or moves slower than pSpeed. Bands are checked in order, so for example
        // height 1.6 within reach gets top_kont_kafa_har.
        float animSpeed = 1;
        Anim anim = Anim.none;

        bool isBallInReach = false;

        float reach = 0.6f;
        float ballDist = ballDistance;
  
        GD gd = Geom.PointDirection(position2d, ball.position2d, ball.shotInf.shotDirection, 1.0f);

        if (Geom.isBackDirection(gd) || ball.speed < pSpeed)
        {
            reach = 0.4f;
        }

        if (ball.height > 1.5f && ball.height < 3.0f && ballDist < reach)
        {
            isBallInReach = true;

            animSpeed = 1.3f;
            anim = Anim.top_kont_kafa_har;
        }
        else if (ball.height > 1.4f && ball.height < 2.0f && ballDist < reach)
        {
            isBallInReach = true;

            animSpeed = 1.3f;
            anim = Anim.top_kont_gogus_har;
        }
        else if (ball.height > 0.8f && ball.height < 1.9f && ballDist < reach)
        {
            isBallInReach = true;
            animSpeed = 1.3f;
            anim = Anim.top_kont_ayak_hav_har;
        }
        else if (ball.height < 0.9f && ballDist < 0.4f)
        {  
            // A low ball from behind, or one slower than pSpeed, is taken with one immediate
            // BallControlLoop check; otherwise the moving ground control clip plays at 1.5.
            if ((Geom.isBackDirection(gd) || ball.speed < pSpeed))
            {
                ballControl.anim = _lastAnim;
                ballControl.type = BallControlType.controlAndMove;
                BallControlLoop();

                if (isBallDribbling == true)
                {
                    _doControlEvent(onAfterBallControl);

                    ballControl.type = BallControlType.none;
                    return true;
                }

                ballControl.type = BallControlType.none;
                return false;
            }

            isBallInReach = true;
            reach = 0.4f;
            animSpeed = 1.5f;
            anim = Anim.top_kont_ayak_yer_har; 
        }

        if (Game.is3D == true)
        {
            PlayAnim(anim, animSpeed);
        }
        else
        {
            PlayAnim(D3AnimToD2Anim(anim));
        }

        if (isBallInReach)
        {
            ballControl.anim = _lastAnim;
            ballControl.isControlOk = false;
            ballControl.controlDistance = reach;
            ballControl.type = BallControlType.controlAndMove;
            // The travel direction toward goPoint is stored and applied now; Loop steers along it
            // after the control succeeds.
            ballControl.goDirection = Geom.Normalize(goPoint - position2d);

            SetGoDirection(ballControl.goDirection);

            lookDirection2d = -ball.shotInf.shotDirection;
        }

        return isBallInReach;
    }

    public bool CheckBallControlAndShooting(bool isShot)
    {
        // Control that leads into a shot; a ball coming from behind (tested with 2.0 instead of
        // 1.0) returns false without playing anything. With isShot, a ball under 1.5 is struck
        // (sut_sag_ayak under 1.0, vole_sag_ayak otherwise); without it, chest or foot receiving
        // clips are used. controlDistance stays 1.0 except for the ground pass, which sets 0.5.
        float animSpeed = 1;
        Anim anim = Anim.none;

        bool isBallInReach = false;

        float reach = 1.0f;
        float ballDist = ballDistance;

        GD gd = Geom.PointDirection(position2d, ball.position2d, ball.shotInf.shotDirection, 2.0f);

        if (Geom.isBackDirection(gd))
        {
            return false;
        }

        if (ball.height > 1.5f && ball.height < 3.0f && ballDist < 0.6f)
        {
            isBallInReach = true;

            animSpeed = 1.2f;
            anim = Anim.kafa_vurus;
        }
        else if (isShot == true && ball.height < 1.5f && ballDist < 0.6f)
        {
            isBallInReach = true;
            animSpeed = 1.2f;
            
            if (ball.height < 1.0f)
            {
                anim = Anim.sut_sag_ayak;
            }
            else
            {
                anim = Anim.vole_sag_ayak;
                
            }
            
        }
        else if (ball.height > 1.6f && ball.height < 2.3f && ballDist < 0.6f)
        {
            isBallInReach = true;
            animSpeed = 1.3f;
            anim = Anim.pas_kont_gogus;
        }
        else if (ball.height > 0.8f && ball.height < 1.7f && ballDist < 0.6f)
        {
            isBallInReach = true;
            animSpeed = 1.3f;
            anim = Anim.pas_kont_ayak_hav;
        }
        else if (ball.height < 1.0f && ballDist < 0.5f)
        {
            isBallInReach = true;
            reach = 0.5f;
            animSpeed = 1.2f;
            anim = Anim.pas_ayak_ici;
        }

        if (Game.is3D == true)
        {
            PlayAnim(anim, animSpeed);
        }
        else
        {
            PlayAnim(D3AnimToD2Anim(anim));
        }
        
        if (isBallInReach)
        {
            // Shot target, speed, angle and limb are not set here; BallShootingLoop later uses
            // whatever ballControl already holds, such as values from DefineShotParams.
            ballControl.anim = _lastAnim;
            ballControl.isShotOk = false;
            ballControl.isControlOk = false;
            ballControl.controlDistance = reach;
            ballControl.type = BallControlType.controlAndShot;
            lookDirection2d = -ball.shotInf.shotDirection;
        }

        return isBallInReach;
    }

    public void MakeJumpAction(Vector2 jumpPoint, Anim anim, float animSpeed, bool isGKJump)
    {
        // Starts a jump toward jumpPoint and sets travel toward it. controlDistance 100 means
        // BallControlLoop cancels only when the ball is more than 100 away. Velocity is raised to
        // at least half pSpeed; for example, pSpeed 6 gives at least 3.
        PlayAnim(anim, animSpeed);

        ballControl.anim = _lastAnim;
        ballControl.isControlOk = false;
        ballControl.isGKJump = isGKJump;
        ballControl.jumpPoint = jumpPoint;
        ballControl.controlDistance = 100;
        ballControl.type = BallControlType.jumpAndControl;
        ballControl.goDirection = Geom.Normalize(jumpPoint - position2d);

        float deltaVel = _deltaVel;

        if (deltaVel < pSpeed * 0.5f)
        {
            deltaVel = pSpeed * 0.5f;
        }

        SetDeltaVel(deltaVel);
        SetGoDirection(ballControl.goDirection);
    }

    //==================================================================
    //==================================================================
    //    ANIM
    //==================================================================
    //==================================================================

    public void BeginStaticAnim(AnimMode mode, Anim anim, bool isMoved = false, bool isLooked = false, float animSpeed = 1, float startTime = -1)
    {
        // Schedules an override clip that Loop runs instead of normal behaviour; any earlier
        // static clip is replaced but not stopped here. startTime is added to Time.time, and Loop
        // starts once Time.time exceeds it: the default -1 starts on the next Loop call, and 0.5
        // waits half a second.
        _staticAnim = anim;
        _lastStaticAnim = anim;
        _staticAnimMode = mode;
        _staticAnimSpeed = animSpeed;
        _staticAnimIsMoved = isMoved;
        _staticAnimIsLooked = isLooked;
        _isStaticAnimStart = false;
        _staticAnimStartTime = Time.time + startTime;
    }

    public void EndStaticAnim()
    {
        // Stops the clip and clears the override, keeping _lastStaticAnim; Loop returns to the
        // ball-control or movement branches on its next call.
        mAnimation.Stop(_staticAnim.ToString());
        _staticAnim = Anim.none;
    }

    public void SetStaticAnimMode(AnimMode mode)
    {
        // Switching a loop to once lets Loop end the override when the clip next stops.
        _staticAnimMode = mode;
    }

    public void ResetLastStaticAnim()
    {
        _lastStaticAnim = Anim.none;
    }

    //==================================================================
    //==================================================================
    //    BALL CONTROLS
    //==================================================================
    //==================================================================

    void BallShootingLoop()
    {
        // Registers the shot on contact once the clip has started. Hand shots register when the
        // ball is out of reach of both hands, other shots when it is within 0.7 of shotLimb. On
        // registration, onBallShot fires, the hold and dribble flags clear, and ball.Shot launches
        // the ball; isShotOk then stops Loop from calling this again.
        if (ballControl.type == BallControlType.handShot)
        {
            if (GetAnimTime(ballControl.anim) > 0)
            {
                if (IsBallTouchLimb(rHand) == false && IsBallTouchLimb(lHand) == false)
                {
                    ballControl.isShotOk = true;
                }
            }
        }
        else if (GetAnimTime(ballControl.anim) > 0)
        {
            if (IsBallTouchLimb(ballControl.shotLimb))
            {
                ballControl.isShotOk = true;
            }
        }

        if (ballControl.isShotOk == true)
        {
            _doControlEvent(onBallShot);

            ballControl.isHandHold = false;
            ballControl.isDribbling = false;
            ball.Shot(ballControl.shotSpeed, ballControl.shotAngle, ballControl.shotTarget, true);
        }
    }
   
    /// <summary>
    /// Control succeeds on any body contact once the clip has advanced. It is cancelled only when
    /// the ball is beyond controlDistance and both feet are under _minFootHeight (0.15), so the
    /// player is not cut off mid-air.
    /// </summary>
    void BallControlLoop()
    {
        // On success, dribble soft-trace and transition state reset, so dribbling starts without
        // leftover easing or a pending clip hand-off. type is left as is, so Loop keeps the
        // control branch until the clip ends.
        if (GetAnimTime(ballControl.anim) > 0 && IsBallTouchBody())
        {
            BeginDribbling();
            BeginTransition();

            ballControl.isControlOk = true;
            ballControl.isDribbling = true;
            ballControl.controlTime = Time.time;
            _doControlEvent(onBallControl);
        }
        else if (ballDistance > ballControl.controlDistance)
        {
            if (rFoot.transform.position.y < _minFootHeight)
            {
                if (lFoot.transform.position.y < _minFootHeight)
                {
                    CancelBallControl();
                }
            }
        }
    }

    void GKBallControlLoop()
    {
        // Keeper variant: arm or hand contact also counts and there is no distance cancel. Unlike
        // BallControlLoop, it does not set isDribbling or reset dribble state.
        if (GetAnimTime(ballControl.anim) > 0)
        {
            if (IsBallTouchBody() || IsBallTouchArm())
            {
                ballControl.isControlOk = true;
                _doControlEvent(onBallControl);
            }
        }
    }

    void _doControlEvent(BallControlEvent e)
    {
        // Skips a null event and passes the type and clip still in ballControl, so callers fire
        // before resetting type.
        if (e != null)
        {
            e(ballControl.type, ballControl.anim);
        }
    } 
}
