/*
 * Makes the goalkeeper's per-frame decisions. Loop does nothing while play is stopped, the keeper
 * is busy or getting up, a pass is aimed at him, or the ball is outside the team's penalty area.
 * Otherwise, if the ball's path crosses the goal mouth, Loop picks a dive, and it may claim a low
 * loose ball when a rival is near. A dive sets _isJumping and _jumpDirection. OnBallControl reads
 * these when the ball is met, and either puts the ball in a hand or knocks it away. OnAfterJump
 * then picks a get-up animation and clears the jump state.
 */
using System;
using UnityEngine;

public class GKController {
	public BaseTeam team;
	public BaseBall ball;
	public BasePlayer player;

	private bool _isJumping;
	/// <summary>
	/// OnAfterJump uses the right and left values to pick the matching side get-up animation.
	/// </summary>
	private GD _jumpDirection;

	public bool isJumping {
		get { return _isJumping; }
	}

	public void Loop()
	{
		// Any one of these conditions means the keeper makes no decision this frame.
		if (!team.isGameContinue || player.isWaiting 
		    || player.isJumpAndBallControlling || player.isBallHandHold
		    || CheckBackPass() || CheckGetUp() || !team.zone.penaltyArea.InArea(ball.position2d)) {
			return;
		}

		// A dive is considered only when the ball's path over the next 25 units crosses the goal
		// line.
		if (!_isJumping && !player.isBallDribbling && CheckGoalState(25)) {
			CheckJumps ();
		}

		// A claim needs a ball below height 1, within 2 units, that nobody controls, and
		// ScanRivals must report a rival around it.
		if (!_isJumping && ball.height < 1f && player.ballDistance < 2f
		    && player.isNoBallControls && team.ScanRivals(ball.position2d, 3f, null)) 
		{
			CheckHold ();
		}
	}

	public void CancelJumping()
	{
		_isJumping = false;
		_jumpDirection = GD.none;
	}

	/// <summary>
	/// True while the ball is a pass targeted at this keeper, and Loop then makes no decision.
	/// </summary>
	public bool CheckBackPass()
	{
		return ball.shotInf.targetPlayer == player && ball.isLastShotPass;
	}

	public bool CheckGetUp()
	{
		return player.IsPlaying (Anim.kalkma) 
			|| player.IsPlaying (Anim.k_kalkma)
			|| player.IsPlaying (Anim.k_kalkma_sag_yan)
			|| player.IsPlaying (Anim.k_kalkma_sol_yan)
			|| player.IsPlaying (Anim.d2_k_kalkma_sag_yan) 
			|| player.IsPlaying (Anim.d2_k_kalkma_sol_yan);
	}

	/// <summary>
	/// Builds the ball's path as a segment of the given length along the shot direction. It tests
	/// that segment against three others: the goal line extended 2 units past each pole, and a
	/// 2-unit line from each pole along the team's front vector. A ball with speed 0 never counts.
	/// </summary>
	public bool CheckGoalState(float distance)
	{
		if (ball.speed == 0) {
			return false;
		}

		Segment segP;
		segP.start = ball.position2d;
		segP.stop = segP.start + ball.shotInf.shotDirection * distance;

		Segment segR;
		segR.start = (team.zone.goalLPole + team.vector.left * 2);
		segR.stop = (team.zone.goalRPole + team.vector.right * 2);

		Segment segRL;
		segRL.start = team.zone.goalLPole;
		segRL.stop = (team.zone.goalLPole + team.vector.front * 2);

		Segment segRR;
		segRR.start = team.zone.goalRPole;
		segRR.stop = (team.zone.goalRPole + team.vector.front * 2);

		return Geom.SegmentIntersect (segP, segR) || 
			   Geom.SegmentIntersect (segP, segRL) ||
			   Geom.SegmentIntersect (segP, segRR);
	}

	private void CheckHold()
	{
		// The keeper does nothing while a team-mate other than himself is dribbling the ball.
		if (team.isBallOwnerOur && ball.owner != player && ball.isDribbling) {
			return;
		}

		Anim anim;
		Vector2 jumpPoint;

		// Within 0.75 units the keeper drops where he stands. Otherwise he springs 1.5 units in
		// the direction he is facing.
		if (player.ballDistance < 0.75f) {
			jumpPoint = player.position2d;
			anim = (Game.is3D)? Anim.k_top_kap_yer : Anim.d2_k_top_kap_yer;
		} else {
			jumpPoint = player.position2d + player.lookDirection2d * 1.5f;
			anim = (Game.is3D) ? Anim.k_top_al_1 : Anim.d2_k_top_al_2;
		}
			
		_isJumping = true;
		_jumpDirection = GD.front;

		player.EndStaticAnim();
		player.LookAt (ball.position2d);
		player.MakeJumpAction (jumpPoint, anim, 1f, true);
	}

	private void CheckJumps()
	{
		// The plane faces x by default. When the point of the shot line closest to the keeper lies
		// in the game area, the plane instead faces back against the shot.
		Vector3 planeFace = Vector3.right;
		Vector2 pp = Geom.PointLineClosest(player.position2d, ball.position2d, ball.shotInf.shotDirection);
		if (team.zone.gameArea.InArea(pp))
		{
			planeFace.x = -ball.shotInf.shotDirection.x;
			planeFace.z = -ball.shotInf.shotDirection.y;
			planeFace.y = 0f;
		}

		Vector3 point;
		// The point where the ball's flight meets the plane through the keeper is where he has to
		// reach it. If there is no intersection, there is no dive.
		if (!Geom.RayCastPlaneIntersect (ball.position, ball.direction, player.position, planeFace, out point)) {
			return;
		}

		// A meeting point more than 1 below ground is rejected, and one below ball.minHeight is
		// raised to that height.
		if (point.y < -1f) {
			return;
		}

		if (point.y < ball.minHeight) {
			point.y = ball.minHeight;
		}

		// The meeting height is averaged with the current ball height; for example, 2.0 and 1.0
		// give 1.5.
		point.y = (point.y + ball.height) / 2f;

		float ballHeight = point.y;
		Vector2 position = new Vector2 (point.x, point.z);
		float playerDistance = player.Distance (position);

		// isChizaNeeded requires ball speed above 18 and a shot that started within 14 units of
		// the keeper. It selects the cel animations.
		bool isChizaNeeded = ball.speed > 18 && player.Distance (ball.shotInf.shotStart) < 14;
		// The ball is out of reach if the averaged height or the keeper's distance to the meeting
		// point is above 3.5.
		if (ballHeight > 3.5f || playerDistance > 3.5f) {
			return;
		}
			
		if (playerDistance < 0.50f) {
			Vector2 jumpPoint = player.position2d;
			// For a front save, the reaction range is 1.5 times the height, with a minimum of 3.
			// For an easy-level AI keeper outside multiplayer it is 1.2 times the height, with a
			// minimum of 2. For example, a height of 1.0 gives 3 normally and 2 on easy.
			float distance = ballHeight * 3.0f / 2f;

			if (Game.mode != GameMode.multiPlayer && Settings.gameLevel == GameLevel.easy && !team.isUserControlActive()) {
				distance = ballHeight * 3.0f / 2.5f;
				if (distance < 2.0f) {
					distance = 2.0f;
				}
			} else if (distance < 3.0f) {
				distance = 3.0f;
			}

			if (ball.Distance (position) < distance) {
				_isJumping = true;
				_jumpDirection = GD.front;

				Anim anim = Anim.none;
				// Height bands decide the front animation. The lowest band uses k_top_kap_yer only
				// when ScanRivals reports a rival near the ball.
				if (ballHeight < 0.75f) {
					if (team.ScanRivals (ball.position2d, 3f, null)) {
						anim = Anim.k_top_kap_yer;
					} else {
						anim = Anim.k_top_al_1;
					}
				} else if (ballHeight < 1.2f) {
					anim = Anim.k_top_al_2;
				} else if (ballHeight < 1.5f) {
					if (isChizaNeeded) {
						anim = Anim.k_top_cel_hav_1;
					} else {
						anim = Anim.k_top_al_3;
					}
				} else if (ballHeight < 2.0f) {
					anim = Anim.k_top_al_4;
				} else if (ballHeight < 2.2f) {
					anim = Anim.k_top_al_5;
				} else {
					anim = Anim.k_top_cel_hav_2;
				}

				if (anim == Anim.k_top_kap_yer) {
					// This animation lands 1.75 units back along the shot line, toward where the
					// ball came from.
					jumpPoint = (player.position2d - (ball.shotInf.shotDirection * 1.75f));
				}

				if (Game.is2D) {
					anim = player.D3AnimToD2Anim(anim);
				}

				player.EndStaticAnim();
				player.LookAt (ball.position2d);
				player.MakeJumpAction (jumpPoint, anim, 1.0f, true);
			}
		} else {
			// For a side dive, mTime is the ball's travel time to the meeting point, and mDis is
			// how far the keeper can run in that time, minus 0.4. For example, with the ball 10
			// away at speed 20 and pSpeed 6, mDis is 2.6, so a playerDistance of 3 triggers a
			// dive.
			float mTime = ball.Distance (point) / ball.speed;
			float mDis = player.pSpeed * mTime;

			mDis -= 0.4f;

			if (((playerDistance - mDis) > 0) || (ball.Distance (position) < 0.3f)) {
				_isJumping = true;
				// The jump length is playerDistance minus 0.3, limited to 0 to 2.5, or 0 to 2 for
				// an easy-level AI keeper.
				float distance = 0f;
				if (playerDistance > 0.3f) {
					distance = playerDistance - 0.3f;
				}

				if (Game.mode != GameMode.multiPlayer && Settings.gameLevel == GameLevel.easy && !team.isUserControlActive()) {
					Geom.ApplyLimit (ref distance, 0f, 2.0f);
				} else {
					Geom.ApplyLimit (ref distance, 0f, 2.5f);
				}

				// The keeper faces along the plane normal. If the jump point is nearer p1, the
				// point rotated -90 degrees from that facing, the dive counts as right.
				player.lookDirection2d = new Vector2 (planeFace.x, planeFace.z);
				Vector2 jumpPoint = Geom.MovePoint (player.position2d, position, distance);
				Anim anim = Anim.none;

				Vector2 v1 = player.position2d + player.lookDirection2d;
				Vector2 p1 = Geom.RotatePoint (v1, player.position2d, -90);
				Vector2 p2 = Geom.RotatePoint (v1, player.position2d, +90);

				if (Vector2.Distance (jumpPoint, p1) < Vector2.Distance (jumpPoint, p2)) {
					_jumpDirection = GD.right;
					// Fast, close shots within 1.5 use the cel animations with a frontR or frontL
					// direction. Otherwise, height bands of 1.0 and 1.75 and a distance split at
					// 1.25 pick one of six ziplama animations.
					if (isChizaNeeded && ballHeight < 1.0f && playerDistance < 1.5f) {
						_jumpDirection = GD.frontR;
						anim = Anim.k_top_cel_sag_yer;
					} else if (isChizaNeeded && ballHeight < 1.75f && playerDistance < 1.5f) {
						_jumpDirection = GD.frontR;
						anim = Anim.k_top_cel_sag_hav;
					} else if (ballHeight < 1.0f) {
						if (playerDistance < 1.25f) {
							anim = Anim.k_ziplama_sag_2_1;
						} else {
							anim = Anim.k_ziplama_sag_3_1;
						}
					} else if (ballHeight < 1.75f) {
						if (playerDistance < 1.25f) {
							anim = Anim.k_ziplama_sag_2_2;
						} else {
							anim = Anim.k_ziplama_sag_3_2;
						}
					} else {
						if (playerDistance < 1.25f) {
							anim = Anim.k_ziplama_sag_2_3;
						} else {
							anim = Anim.k_ziplama_sag_3_3;
						}
					}
				} else {
					_jumpDirection = GD.left;
					if (isChizaNeeded && ballHeight < 1.0f && playerDistance < 1.5f) {
						_jumpDirection = GD.frontL;
						anim = Anim.k_top_cel_sol_yer;
					} else if (isChizaNeeded && ballHeight < 1.75f && playerDistance < 1.5f) {
						_jumpDirection = GD.frontL;
						anim = Anim.k_top_cel_sol_hav;
					} else if (ballHeight < 1.0f) {
						if (playerDistance < 1.25f) {
							anim = Anim.k_ziplama_sol_2_1;
						} else {
							anim = Anim.k_ziplama_sol_3_1;
						}
					} else if (ballHeight < 1.75f) {
						if (playerDistance < 1.25f) {
							anim = Anim.k_ziplama_sol_2_2;
						} else {
							anim = Anim.k_ziplama_sol_3_2;
						}
					} else {
						if (playerDistance < 1.25f) {
							anim = Anim.k_ziplama_sol_2_3;
						} else {
							anim = Anim.k_ziplama_sol_3_3;
						}
					}
				}

				if (Game.is2D) {
					anim = player.D3AnimToD2Anim (anim);
				}

				player.EndStaticAnim();
				player.MakeJumpAction (jumpPoint, anim, 1.0f, true);
			}
		}
	}

	/// <summary>
	/// Lets other code start a dive with a chosen animation and direction, setting the same state
	/// that OnAfterJump later reads.
	/// </summary>
	public void MakeJumping(Anim anim, GD direction, Vector2 jumpPoint)
	{
		_isJumping = true;
		_jumpDirection = direction;

		player.EndStaticAnim();
		player.MakeJumpAction (jumpPoint, anim, 1.0f, true);
	}

	public void OnBallControl(BallControlType control, Anim anim)
	{
		if (!team.isGameContinue) {
			return;
		}

		if (control == BallControlType.jumpAndControl) {
			// A met goal shot adds keepShot for the keeper and a successful shot for the shooter,
			// whether the ball is then held or knocked away.
			if (ball.shotInf.shotType == ShotType.goalShot) {
				player.stats.keepShot++;
				ball.shotInf.shotOwner.team.stats.AddSuccessfulShot (ball.shotInf.shotOwner);
			}

			// These are the landings that can end in a hold. In 2D a separate list of d2
			// animations is used instead.
			bool jumpHold = (anim == Anim.k_ziplama_sag_2_1 || anim == Anim.k_ziplama_sag_2_2 || 
			                 anim == Anim.k_ziplama_sag_2_3 || anim == Anim.k_ziplama_sol_2_1 || 
			                 anim == Anim.k_ziplama_sol_2_2 || anim == Anim.k_ziplama_sol_2_3);
			bool handHold = (anim == Anim.k_top_kap_yer || anim == Anim.k_top_al_1 || 
			                 anim == Anim.k_top_al_2 || anim == Anim.k_top_al_3 || 
			                 anim == Anim.k_top_al_4 || anim == Anim.k_top_al_5);

			if (Game.is2D) {
				jumpHold = (anim == Anim.d2_k_ziplama_sag_1 || anim == Anim.d2_k_ziplama_sol_1);
				handHold = (anim == Anim.d2_k_top_kap_yer || anim == Anim.d2_k_top_al_1 ||
				            anim == Anim.d2_k_top_al_2);
			}
			// On a hold, the keeper waits 0.5 and the ball becomes kinematic at a hand. In 3D the
			// hand is chosen by SelectHand from the ball position.
			if (handHold || (jumpHold && player.IsBallTouchArm())) {
				player.Wait (0.5f, null);

				player.ballControl.isDribbling = false;
				player.ballControl.isHandHold = true;
				player.ballControl.handObj = (Game.is3D) ? player.SelectHand (ball.position) : player.objHand;

				ball.SetOwner (player);
				ball.mRigidbody.isKinematic = true;
				ball.position = player.ballControl.handObj.position;
			} else {
				// Otherwise the ball is sent, as a random shot, toward a point 5 units ahead along
				// the average of the keeper's direction, the shot direction and the team's front.
				Vector2 d1 = (player.goDirection + ball.shotInf.shotDirection + team.vector.front) / 3;
				Vector2 p1 = ball.position2d + (Geom.Normalize (d1) * 5.0f);

				ball.shotInf.shotType = ShotType.randomShot;
				ball.shotInf.lastShotType = ShotType.randomShot;
				ball.Shot (10, 20, p1, false);
			}
		} else if (control == BallControlType.control || control == BallControlType.controlAndMove || control == BallControlType.controlAndShot) {
			ball.SetOwner (player);
			ball.mRigidbody.isKinematic = true;
		}
	}

	public void OnAfterJump(BallControlType control, Anim anim)
	{
		// k_top_cel_hav_2 and k_top_kap_yer have their own get-up animations, and side dives
		// choose one by _jumpDirection. Front dives start none here, but the jump state is still
		// cleared.
		if (anim == Anim.k_top_cel_hav_2) {
			player.BeginStaticAnim (AnimMode.once, Anim.kalkma);
		} else if (anim == Anim.k_top_kap_yer) {
			player.BeginStaticAnim (AnimMode.once, Anim.k_kalkma);
		} else if (_jumpDirection == GD.right) {
			player.BeginStaticAnim (AnimMode.once, (Game.is3D) ? Anim.k_kalkma_sag_yan : Anim.d2_k_kalkma_sag_yan);
		} else if (_jumpDirection == GD.left) {
			player.BeginStaticAnim (AnimMode.once, (Game.is3D) ? Anim.k_kalkma_sol_yan : Anim.d2_k_kalkma_sol_yan);
		}

		_isJumping = false;
		_jumpDirection = GD.none;
	}
}
