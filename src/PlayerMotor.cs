/*
 * Moves a player across the 2D field toward move.goPoint, turns its body toward move.lookPoint,
 * and aims the head object in 3D. Setup must run first, because it creates move; until then every
 * loop reads a null move. Each frame, move_loop checks for a nearby rival and stops inside 0.2 of
 * the target. Otherwise define_move_params sets the heading, speed limits and start speed, and
 * move_acc or move_dec then moves the player. The methods cast this to BasePlayer, so they only
 * work on a BasePlayer.
 */
using UnityEngine;


/// <summary>
/// minSpeed is the floor while slowing and maxSpeed is the cap before the pSpeed limits; inside
/// slowDistance of goPoint the player decelerates.
/// </summary>
public class MoveParams {
  public float minSpeed;
  public float maxSpeed;
  public float slowDistance;

  public Vector2 goPoint;
  public Vector2 lookPoint;
  public Vector3 headLookPoint;
}

public class PlayerMotor : BaseObject {
  public float pSpeed;
  public float pAcceleration;
  public float pDeceleration;

  public MoveParams move;

  public Transform objHead;
  public Transform objBall;
  public Transform objHand;

  public Transform head;
  public Transform headPoint;
  public Transform spine1;
  public Transform spine2;

  public Transform rArm;
  public Transform lArm;
  public Transform rHand;
  public Transform lHand;
  public Transform rFoot;
  public Transform lFoot;

  /// <summary>
  /// _goDirection is the current heading, and _deltaVel is the speed along it in units per second.
  /// </summary>
  protected Vector2 _goDirection;
  float _acceleration;
  float _deceleration;
  protected float _deltaVel;
  float _firstVel;
  float _maxVel;
  float _minVel;
  Vector2 _cDirection;
  /// <summary>
  /// Set when the target lies within 0.4 of a touching rival, which caps speed at 1.
  /// </summary>
  bool _continuousCollision;
  /// <summary>
  /// Latches once a turn exceeds 60 degrees and clears only when the heading snaps to the target
  /// direction.
  /// </summary>
  bool _fastTurn;

  /// <summary>
  /// Both points start at the player's own position, so the first move_loop sees distance 0, which
  /// is under 0.2, and stands still.
  /// </summary>
  public void Setup() {
    move = new MoveParams();
    move.goPoint = position2d;
    move.lookPoint = position2d + lookDirection2d;

    _goDirection = lookDirection2d;
  }

  public float moveSpeed {get{ return _deltaVel;}}
  public Vector2 moveDirection {get{ return _goDirection;}}
  public float moveTargetDistance {get{ return Vector2.Distance(position2d, move.goPoint); }}
  public Vector2 moveTargetDirection { get { return (move.goPoint - position2d).normalized; } }

  public void move_loop() {
    float distance = moveTargetDistance;
    _continuousCollision = false;
    BasePlayer collisionPlayer;
    // Unit vector pointing away from a rival closer than 0.7; it is added to the heading when
    // moving.
    _cDirection = GetCollisionDirection(out collisionPlayer);
    if (collisionPlayer != null && Vector2.Distance(move.goPoint, collisionPlayer.position2d) < 0.4f) {
      _continuousCollision = true;
    }

    // Zeroing speed here means the next move starts from rest.
    if(distance < 0.2f) {
      _deltaVel = 0;
      return;
    }
    define_move_params();

    // For example, with slowDistance 3, a target 5 away accelerates and one 2 away decelerates.
    if(distance > move.slowDistance) {
      move_acc();  
    } else {
      move_dec();  
    }
  }

  public void look_loop() {
    if(move.lookPoint == move.goPoint) {
      if(_goDirection != Vector2.zero) lookDirection2d = _goDirection;
      return;
    }

    Vector2 p = position2d;
    Vector2 direction = (move.lookPoint - p).normalized;
    float angle = Geom.DirectionsAngle(_goDirection, direction);
    // The body faces the heading unless look and move directions differ by at least 80 degrees and
    // the target is within 5.
    if (angle < 80f || moveTargetDistance > 5) {
      lookDirection2d = _goDirection;
      return;
    }
    Vector2 oldDirection = this.lookDirection2d;
    float head_angle = Geom.DirectionsAngle(this.lookDirection2d, direction);
    // Rotates by at most 400 times deltaTime per frame, about 6.7 at 60 frames per second, then
    // snaps once within 5 degrees.
    if(head_angle > 5) {
      int sign = Geom.GetNearTurnDirection(oldDirection, direction);
      float r = 400 * Time.deltaTime * sign;
      lookDirection2d = Geom.RotateDirection(oldDirection, r);
    } else {
      lookDirection2d = direction;
    }
  }

  /// <summary>
  /// Checks in order: holding the ball, then a stopped game, then the ball's position.
  /// </summary>
  private Vector3 get_head_look_point() {
    BasePlayer player = this as BasePlayer;
    if (player.isBallDribbling || player.isBallHandHold) {
      return player.position + player.lookDirection * 2;
    }

    if (player.team.gameState != GameState.Continue) {
      if (player.team.gameState == GameState.Goal || moveTargetDistance > 6) {
        return player.position + player.lookDirection * 2;
      } else {
        return Geom.V2ToV3(player.team.system.lastEvent.usePoint, 0f) + player.lookDirection * 2;
      }
    }
    return player.ball.position;
  }

  public void head_loop() {
    if(Game.is2D) return;

    objHead.position = this.head.position;
    Vector3 p = get_head_look_point();
    // Look points within 0.5 on the ground leave the head where it was.
    if(Distance(Geom.V3ToV2(p)) < 0.5f) {
      return;
    }

    if(p.y > 2f) {
      p.y = 2f;
    }

    Vector3 head_forward = (p - objHead.position).normalized;
    Vector2 forward = new Vector2(head_forward.x, head_forward.z);
    Vector2 player_forward = this.lookDirection2d;
    float angle = Geom.DirectionsAngle(player_forward, forward);
    // Keeps the head within 80 degrees of the body's facing.
    if(angle > 80f) {
      int sign = Geom.GetNearTurnDirection(player_forward, forward);
      forward = Geom.RotateDirection(player_forward, sign > 0 ? 80 : -80);
    }
    // Low targets keep the head level.
    if(p.y < 1f) {
      head_forward.y = 0;
    };
    head_forward.x = forward.x;
    head_forward.z = forward.y;

    objHead.forward = head_forward;
  }

  private Vector2 GetCollisionDirection(out BasePlayer player) {
    player = null;
    BasePlayer myPlayer = this as BasePlayer;
    // The first rival found within 0.7 wins.
    foreach(BasePlayer rival in myPlayer.team.rivals) {
      if(myPlayer == rival) continue;
      if(myPlayer.Distance(rival) < 0.7f) {
        player = rival;
        return (myPlayer.position2d - rival.position2d).normalized;
      }
    }
    return Vector2.zero;
  }

  void define_move_params() {
    BasePlayer myPlayer = this as BasePlayer;
    Vector2 direction = moveTargetDirection;
    float angle = Geom.DirectionsAngle(_goDirection, direction);

    bool ball_dribbling = myPlayer.isBallDribbling;

    if(!_fastTurn) {
      _fastTurn = angle > 60f;
    }
    // Turning is gradual only above speed 2; slower players snap straight to the target direction.
    if(angle > 5f && _deltaVel > 2f) {
      float turnRate = _deltaVel < 2f || _fastTurn || !ball_dribbling ? 500f : 250f;
      int sign = Geom.GetNearTurnDirection(_goDirection, direction);

      float r = turnRate * Time.deltaTime * sign;
      Geom.RotateDirection(ref _goDirection, r);
    } else {
      _fastTurn = false;
      _goDirection = direction;
    }

    _minVel = move.minSpeed;
    _maxVel = move.maxSpeed;
    // For example, pSpeed 8 caps speed at 5.6.
    if(myPlayer.isBallShooting && _maxVel > pSpeed*0.7f) {
      _maxVel = pSpeed*0.7f;
    } else if(!myPlayer.isJumpAndBallControlling && !myPlayer.isNoBallControls && _maxVel > pSpeed*0.7f) {
      _maxVel = pSpeed*0.7f;
    }

    // A turn of 120 degrees or more restarts from zero speed.
    _firstVel = angle < 120 ? _deltaVel:0;

    if(ball_dribbling || UIController.current.pressPlayer == myPlayer) {
      if(myPlayer.team.isUserControlActive() && myPlayer.team.isGameContinue) {
        // Guarantees at least 40% of pSpeed, for example 3.2 when pSpeed is 8.
        _firstVel = _firstVel > pSpeed*0.4f ? _firstVel : pSpeed*0.4f;
      }
    }

    _acceleration = pAcceleration;
    _deceleration = pDeceleration;
  }

  void move_acc() {
    _deltaVel = _firstVel + _acceleration * Time.deltaTime;
    if(_deltaVel > _maxVel) {
      _deltaVel = _maxVel;
    }

    if(_continuousCollision && _deltaVel > 1) {
      _deltaVel = 1;
    }

    // If the collision push cancels the heading, the sum normalizes to zero and the player does
    // not move.
    position2d += (_goDirection + _cDirection).normalized * _deltaVel * Time.deltaTime;
  }

  void move_dec() {
    // Speed falls by deceleration per second but never below minSpeed.
    _deltaVel = _firstVel - _deceleration * Time.deltaTime;
    if(_deltaVel < _minVel) {
      _deltaVel = _minVel;
    }

    if(_continuousCollision && _deltaVel > 1) {
      _deltaVel = 1;
    }

    position2d += (_goDirection + _cDirection).normalized * _deltaVel * Time.deltaTime;
  }

}
