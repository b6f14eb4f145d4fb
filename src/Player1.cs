/*
 * Drives one test player and a ball on a 100 by 65 field so that chasing, dribbling and shooting
 * can be tried by hand. Each frame, mouse dragging of markers runs first, then Update2 moves the
 * camera, refreshes the info text and sets movement targets before player.Loop, and last the keys
 * launch or shoot the ball. Chasing has two modes sharing _goBall, _goBallTrace and
 * _lastTraceTime: GoBall intercepts the ball and may switch to trace mode, and GoBall2 runs ahead
 * of the ball until it takes it or gives up.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player1 : MonoBehaviour 
{
	public BasePlayer player;
	public Transform targetRed,targetYellow,targetBlue,fallPoint;
	public BaseBall bc;
	public GUIText info;
	public float shotAngle,playerShotAngle,shotSpeed;
	public bool noInaction,noLook;
	public List<Transform> targets;
	public List<Transform> players;

	/// <summary>
	/// Object dragged with the left mouse button; null when nothing is held.
	/// </summary>
	Transform _pickedObj;
	bool _goBall;
	int _targetIndex;
	bool _goBallTrace;
	/// <summary>
	/// GoBall may not enter trace mode before this time, set two seconds ahead whenever trace mode
	/// ends.
	/// </summary>
	float _lastTraceTime;
	Vector2 _tracePoint;
	
	void Awake()
	{
		player.ball = bc;
		player.LoadAnimations();
		player.ballControl = new BallControl();
		player.onBallControl = OnBallControl;
		player.onAfterBallShot = OnAfterBallShot;
		
		bc.SetOwner(player);

		// Corners of the 100 by 65 field, the first repeated to close the outline.
		Vector2[] areaPoints = new Vector2[5];
		areaPoints[0] = new Vector2(-50,32.5f);
		areaPoints[1] = new Vector2(-50,-32.5f);
		areaPoints[2] = new Vector2(50,-32.5f);
		areaPoints[3] = new Vector2(50,32.5f);
		areaPoints[4] = new Vector2(-50,32.5f);
		Game.system = new GameSystem(null);
		Game.system.SetupGameArea(areaPoints);
	}

	void Update()
	{
		moveobj();
		Update2();

		// Only one branch runs per frame, T first. T and R free the ball and launch it from the
		// blue marker toward yellow, R at half the angle. A, S and D shoot toward red and need the
		// ball to have an owner.
		if(Input.GetKeyDown(KeyCode.T))
		{
			_goBall = true;
			_targetIndex = 0;

			player.ballControl.isHandHold = false;
			player.ballControl.isDribbling = false;
			bc.position = targetBlue.position;
			bc.Shot(shotSpeed,shotAngle,targetYellowPos,true);
		}
		else if(Input.GetKeyDown(KeyCode.R))
		{
			_goBall = true;
			_targetIndex = 0;

			player.ballControl.isHandHold = false;
			player.ballControl.isDribbling = false;
			bc.position = targetBlue.position;
			bc.Shot(shotSpeed,shotAngle / 2,targetYellowPos,true);
		}
		else if(Input.GetKeyDown(KeyCode.A) && !bc.isUnowned)
		{
			_goBall = false;
			player.FootShot(targetRedPos, 15f,45f, Anim.sut_sag_ayak_dengesiz_1,
			                0.7f, Input.GetKey(KeyCode.LeftShift), false);
		}
		else if(Input.GetKeyDown(KeyCode.S) && !bc.isUnowned)
		{
			_goBall = false;
			player.FootShot(targetRedPos, 15f, 10f, Anim.sut_sag_ayak_har, 1.4f, true, false);
		}
		else if(Input.GetKeyDown(KeyCode.D) && !bc.isUnowned)
		{
			_goBall = false;
			player.FootShot(targetRedPos, 20f, 10f, Anim.sut_sag_ayak_dengesiz_1,
			                0.7f, Input.GetKey(KeyCode.LeftShift), true);
		}
	}

	void OnBallControl(BallControlType control, Anim anim)
	{
		bc.SetOwner(player);
		// A kinematic body is not moved by physics while the player holds the ball.
		bc.GetComponent<Rigidbody>().isKinematic = true;
	}

	void OnAfterBallShot(BallControlType control, Anim anim)
	{
		if(anim == Anim.sut_sag_ayak_dengesiz_2 || anim == Anim.sut_sol_ayak_dengesiz_2)
		{
			player.BeginStaticAnim(AnimMode.once,Anim.kalkma);
		}
	}
	
	void Update2()
	{
		movecam();
		// Puts the marker on the ground at the predicted landing point, mapping the 2D y onto
		// world z.
		fallPoint.position = new Vector3(bc.shotInf.fallPoint.x,0,bc.shotInf.fallPoint.y);
		info.text = "Anim : " + player.lastAnim + System.Environment.NewLine +
					"Ball Vel : " + bc.speed + System.Environment.NewLine +
					"Player Vel : " + player.speed;
		// Outside the no-ball-control state the player only runs its own logic this frame.
		if(!player.isNoBallControls)
		{
			player.Loop();
			return;
		}
		if(player.isBallDribbling)
		{
			Vector2 targetPos = GetDribblingPoint();
			
			player.UpdateTargets(targetPos,targetPos,player.pSpeed,player.pSpeed);
			player.noLook = noLook;
			player.noInaction = noInaction;
		}
		else 
		{
			if(_goBall)
			{
				if(_goBallTrace)
				{
					GoBall2();
				}
				else if(!player.isBallDribbling && player.isNoBallControls)
				{
					GoBall();
					// Within 15 units of red, once a ball control with shooting succeeds, the
					// chase ends and a shot toward red is set up.
					if(player.Distance(targetRedPos) < 15f && player.CheckBallControlAndShooting(true))
					{
						_goBall = false;
						player.DefineShotParams(targetRedPos,16f,15f,player.lastAnim);
						player.UpdateTargets(targetYellowPos,player.pSpeed);
					}
				}
			}
			else 
			{
				player.UpdateTargets(targetYellowPos,player.pSpeed);
				player.noLook = noLook;
				player.noInaction = noInaction;
			}
		}
		player.Loop();
	}

	/// <summary>
	/// Treats targets as a loop of waypoints: coming within 0.75 of one moves on, and with three
	/// targets stepping past index 2 wraps to 0. The list must not be empty, as the current index
	/// is read before any check.
	/// </summary>
	Vector2 GetDribblingPoint()
	{
		Vector2 targetPos = GetTargetPos(_targetIndex);
		
		if(player.Distance(targetPos) < 0.75f)
		{
			_targetIndex++;
		}
		
		if(_targetIndex >= targets.Count)
		{
			_targetIndex = 0;
			targetPos = GetTargetPos(_targetIndex);
		}

		return targetPos;
	}

	/// <summary>
	/// A high long shot sends the player to its landing point, moved 2 units back along the shot if
	/// a player stands within 4 of it. A ball slower than 1.25 times player speed, or one behind,
	/// is chased directly; otherwise the player cuts to the nearest point on the ball's line. The
	/// second target stays on the ball unless the run target is over 6 units away.
	/// </summary>
	void GoBall()
	{
		Vector2 targetPos = bc.position2d;
		Vector2 targetPos2 = bc.position2d;
		GD gd = Geom.PointDirection(player.position2d,bc.position2d,
		                                      bc.shotInf.shotDirection,2f);
		
		
		if(bc.shotInf.longShot && bc.height > 1f)
		{
			targetPos = bc.shotInf.fallPoint;
			
			foreach(Transform t in players)
			{
				Vector2 pos = new Vector2(t.position.x,t.position.z);
				
				if(Vector2.Distance(pos,targetPos) < 4f)
				{
					targetPos = targetPos - bc.shotInf.shotDirection * 2;
					break;
				}
			}
		}
		else if(bc.speed < player.pSpeed * 1.25f || Geom.isBackDirection(gd))
		{
			targetPos = bc.position2d;
		}
		else if(!Geom.isBackDirection(gd))
		{
			targetPos = Geom.PointLineClosest(player.position2d, bc.position2d, bc.shotInf.shotDirection);
			
			// With pSpeed 7 and ball speed 12, the ball must be within 4 units of the intercept
			// point; speeds of 21 or more never start trace mode.
			if(Time.time > _lastTraceTime) 
			{
				if(player.Distance(targetPos) < 1f && bc.Distance(targetPos) < (bc.speed / 3) && bc.speed < player.pSpeed * 3f)
				{
					bool allow = true;
					// The 6-unit region ahead along the shot must lie inside the field and hold no
					// player; then the player runs ahead of the ball to its far end (trace mode).
					Region dr = new Region(targetPos,targetPos + bc.shotInf.shotDirection * 6f, 6f);
					
					if(!PointInGameZone(dr.stop))
					{
						allow = false;
					}
						
					if(allow)
					{
						foreach(Transform t in players)
						{
							Vector2 pos = new Vector2(t.position.x,t.position.z);
							
							if(dr.Contains(pos))
							{
								allow = false;
								break;
							}
						}
					}
					if(allow)
					{
						_goBallTrace = true;
						_tracePoint = dr.stop;
					}
				}
			}
		}
		
		if(player.Distance(targetPos) > 6f)
		{
			targetPos2 = targetPos;
		}
		
		// Clamps the run target to the 50 by 32 bounds.
		Geom.ApplyLimit(ref targetPos,50f,32f);
		
		player.UpdateTargets(targetPos,targetPos2,player.pSpeed,player.pSpeed);
	}

	/// <summary>
	/// Trace mode ends with a two-second cooldown when the ball drops below player speed, or when a
	/// ball faster than 1.6 times player speed comes within 0.75, where the player also tries to
	/// take it toward yellow. Near the trace point the second target switches to the ball.
	/// </summary>
	void GoBall2()
	{
		float ballVel = bc.speed;
		float playerVel = player.pSpeed;
		
		GD gd = Geom.PointDirection(player.position2d,bc.position2d,
		                                      bc.shotInf.shotDirection,0.1f);
		
		
		if(ballVel < playerVel)
		{
			_goBallTrace = false;
			_lastTraceTime = Time.time + 2f;

			return;
		}

		// A player not in front of the ball retargets to 1.5 units ahead of it.
		if(!Geom.isFrontDirection(gd))
		{
			_tracePoint = bc.position2d + bc.shotInf.shotDirection * 1.5f;
		}

		if(ballVel > playerVel * 1.6f && player.ballDistance < 0.75f)
		{
			_goBallTrace = false;
			_lastTraceTime = Time.time + 2f;

			if(player.CheckBallControlAndMoving(targetYellowPos))
			{
				Debug.Log("GoBall2->CheckBallControlAndMoving()");
			}
			
			return;
		}
		
		Vector2 targetPos = _tracePoint;
		
		if(player.goDistance < 1f)
		{
			targetPos = bc.position2d;
		}
		
		player.UpdateTargets(_tracePoint,targetPos,playerVel,playerVel);
	}

	bool PointInGameZone(Vector2 point)
	{
		return System.Math.Abs(point.x) < 50f && System.Math.Abs(point.y) < 32f;
	}

	/// <summary>
	/// World x and z become 2D x and y.
	/// </summary>
	public Vector2 targetRedPos
	{
		get
		{
			Vector2 vec;
			vec.x = targetRed.position.x;
			vec.y = targetRed.position.z;
			return vec;
		}
	}

	public Vector2 targetBluePos
	{
		get
		{
			Vector2 vec;
			vec.x = targetBlue.position.x;
			vec.y = targetBlue.position.z;
			return vec;
		}
	}

	public Vector2 targetYellowPos
	{
		get
		{
			Vector2 vec;
			vec.x = targetYellow.position.x;
			vec.y = targetYellow.position.z;
			return vec;
		}
	}

	public Vector2 GetTargetPos(int index)
	{
		return new Vector2(targets[index].position.x, targets[index].position.z);
	}

	/// <summary>
	/// The camera rig follows the ball at ground height with x clamped to 32 and z to 11, and the
	/// camera tilts with the ball's depth.
	/// </summary>
	void movecam()
	{
		Vector3 curPos = Camera.main.transform.parent.position;
		Vector3 newPos = bc.position;
		bool slowCam = false;
		float minz = -32;
		float maxz = 32;
		float minx = -32;
		float maxx = 32;
		float targetz = Geom.ApplyLimit(newPos.z,minz,maxz);
		newPos.y = 0;
		Geom.ApplyLimit(ref newPos.x,minx,maxx);
		
		Geom.ApplyLimit(ref newPos.z,-11,11);
		
		
		
		float dist = Vector3.Distance(curPos,newPos);
		// Moves dist/400 of the gap, a step of dist squared over 400: at 20 units the rig moves 1
		// unit, and within 2 units it stays put.
		float perc = ((dist * 0.1f) / 40f);
		
		if(perc > 0.005f)
		{
			if(slowCam)
			{
				perc = perc * 0.25f;
			}
			
			Camera.main.transform.parent.position = (curPos + ((newPos - curPos) * perc));
		}

		// Target pitch is 40 plus a quarter of the ball's z offset from -32: z = 0 gives 48
		// degrees, range 40 to 56, approached by 0.04 degrees per frame.
		float dif = Mathf.Abs(minz - targetz);
		float ex = (dif * 16) / 64;
		
		
		float angle = Camera.main.transform.eulerAngles.x;
		
		if(Mathf.Abs(angle - (40 + ex)) < 0.05f)
		{
			return;
		}
		else if(angle < 40 + ex)
		{
			Camera.main.transform.eulerAngles = new Vector3(angle + 0.04f,0,0);
		}
		else if(angle > 40 + ex)
		{
			Camera.main.transform.eulerAngles = new Vector3(angle - 0.04f,0,0);
		}
	}

	/// <summary>
	/// Picks the first object within 1 unit of the clicked point, in the order red, yellow, blue,
	/// player, targets, then players; it is dragged while held and dropped on release.
	/// </summary>
	void moveobj()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 r = Gui.ScreenToWorld(Camera.main,0);
			_pickedObj = null;
			
			if(Vector3.Distance(targetRed.position,r) < 1)
			{
				_pickedObj = targetRed;
			}
			else if(Vector3.Distance(targetYellow.position,r) < 1)
			{
				_pickedObj = targetYellow;
			}
			else if(Vector3.Distance(targetBlue.position,r) < 1)
			{
				_pickedObj = targetBlue;
			}
			else if(Vector3.Distance(player.transform.position,r) < 1)
			{
				 _pickedObj = player.transform;
			}
			else
			{
				foreach(Transform t in targets)
				{
					if(Vector3.Distance(t.position,r) < 1)
					{
						_pickedObj = t;
						break;
					}
				}
				
				if(_pickedObj == null)
				{
					foreach(Transform t in players)
					{
						if(Vector3.Distance(t.position,r) < 1)
						{
							_pickedObj = t;
							break;
						}
					}
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			_pickedObj = null;
		}
		else if(_pickedObj != null)
		{
			Vector3 r = Gui.ScreenToWorld(Camera.main,0);
			_pickedObj.position = r;
		}
	}
}
