/*
 * Turns each network input package into player actions for the controlled team. After copying
 * inputs and stopping while paused, replaying or locked, NetworkUpdate runs pressing when the
 * rival holds the ball, charges set-piece kicks, or steers the dribbling owner. ShotLoop charges
 * _shotKeyPressTime while a key is held and shows it on ShotBar. On release, DoShooting turns key,
 * direction and charge into a pass, cross or shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIController2 : MonoBehaviour
{
	/// <summary>
	/// Full charge in seconds; the bar shows the charge as a percentage of it, so 0.2 s shows 50.
	/// </summary>
	const float _maxShotKeyPressTime = 0.4f;
	public static UIController2 current;

	public BaseBall ball { get { return Game.ball; } }
	public BaseTeam team { get { return Game.rivalTeam; } }
	public BasePlayer activePlayer { get { return _activePlayer; } }
	public BasePlayer pressPlayer { get { return _pressPlayer; } }


	JKey _activeKey;
	Vector2 _direction;
	BasePlayer _activePlayer;
	BasePlayer _pressPlayer;
	bool _isSprintKeyPress;
	bool _isPressKeyPress;
	bool _isSelectKeyPress;
	bool _isDashKeyPress;
	JKey _lastShotKey;
	float _shotKeyPressTime;
	float _lockEndTime;
	BasePlayer _rival;
	float _selectPlayerTime;
	bool _isRun;

	public JKey activeKey { get { return _activeKey; } }
	public Vector2 direction { get { return _direction; } }
	public bool isSprintKeyPress { get { return _isSprintKeyPress; } }
	public bool isPressKeyPress { get { return _isPressKeyPress; } }
	public bool isSelectKeyPress { get { return _isSelectKeyPress; } }
	public bool isDashKeyPress { get { return _isDashKeyPress; } }


	void Awake()
	{
		current = this;
	}


	public void NetworkUpdate(InputPackage package)
	{
		_direction = package.direction;
		_activeKey = package.activeKey;
		_isSprintKeyPress = package.isSprintKeyPress;
		_isPressKeyPress = package.isPressKeyPress;
		_isSelectKeyPress = package.isSelectKeyPress;
		_isDashKeyPress = package.isDashKeyPress;

		if (Game.isPause || Game.system.recorder.isReplay)
			return;

		if (_lockEndTime > Time.time)
			return;

		if (team.isBallOwnerRival)
		{
			// Drops any charging key when possession is lost.
			_lastShotKey = JKey.none;
			PressLoop();
			return;
		}

		// Kick Ball
		if (team.isBallOwnerOur && !team.isGameContinue)
		{
			// Here the key only charges the bar (shotActive false); no kick is fired from
			// ShotLoop.
			if (team.gameState == GameState.Corner || team.gameState == GameState.Out ||
				team.gameState == GameState.Penalty || team.gameState == GameState.Freekick || team.gameState == GameState.Offside)
			{
				_activePlayer = ball.owner;
				ShotLoop(false);
				return;
			}
		}

		// Active & Passive Dribbling
		if ((team.isBallOwnerOur && ball.isDribbling) || (ball.owner == team.goalkeeper && ball.isHandHold))
		{
			// Wiring player change
			if (_activePlayer != ball.owner)
			{
				// A new owner restarts its sprint and dribbling timers.
				_activePlayer = ball.owner;
				_activePlayer.sprintTime = 0f;
				_activePlayer.dribblingTime = 0f;
			}

			if (!team.isGameContinue)
				return;

			if (_activePlayer.IsPhysicalAnimPlaying())
				return;

			if (_activePlayer.isGkPlayer)
			{
				if (team.gkc.isJumping || team.gkc.CheckGetUp())
					return;
			}

			DoSprint(_isSprintKeyPress);
			DoMoving(_direction);

			// No charging while a kick or throw is already under way.
			if (!_activePlayer.isBallShooting && !_activePlayer.isBallControlAndShooting && !_activePlayer.isHandShooting)
				ShotLoop(true);
		}
		// Quit Dribbling
		else if (_activePlayer != null)
		{
			_activePlayer.sprintTime = 0f;
			_activePlayer.dribblingTime = 0f;
			_activePlayer = null;
			_lastShotKey = JKey.none;
			ShotBar.current.Hide();
		}
	}


	public void Lock(float time)
	{
		_lockEndTime = Time.time + time;
	}


	void ShotLoop(bool shotActive)
	{
		// A newly pressed key restarts the charge from zero.
		if ((_activeKey != JKey.none) && _lastShotKey != _activeKey)
		{
			_shotKeyPressTime = 0f;
			_lastShotKey = _activeKey;

			ShotBar.current.Show(_activePlayer);
		}

		if ((_activeKey != JKey.none) && _lastShotKey == _activeKey)
		{
			// In the shot area one tick adds the full 0.4 s; near goal (under 40 units, wingLevel
			// below 3) the charge fills in 0.16 s instead of 0.4 s.
			if (_activeKey == JKey.shot && team.rivalZone.shotArea.InArea(_activePlayer.position2d))
				_shotKeyPressTime += _maxShotKeyPressTime;
			else if (_activeKey == JKey.shot && _activePlayer.pd.wingLevel < 3 && _activePlayer.rivalGoalDistance < 40f)
				_shotKeyPressTime += Time.deltaTime * 2.5f;
			else
				_shotKeyPressTime += Time.deltaTime;

			// At the cap a dribbling shot clears _activeKey, so the release block fires this tick
			// at full power; in set pieces the charge just holds at 0.4.
			if (_shotKeyPressTime > _maxShotKeyPressTime)
			{
				if (shotActive)
					_activeKey = JKey.none;
				_shotKeyPressTime = _maxShotKeyPressTime;
			}

			ShotBar.current.UpdateBar(_shotKeyPressTime * 100 / _maxShotKeyPressTime);
		}

		// Release: the stored charge is used for the shot only when shotActive is true.
		if (_activeKey == JKey.none && _lastShotKey != JKey.none)
		{
			if (shotActive)
				DoShooting(_lastShotKey);
			_lastShotKey = JKey.none;

			ShotBar.current.Hide();
		}
	}


	void PressLoop()
	{
		BasePlayer rival = ball.owner;
		// A new carrier re-picks the presser automatically only if the last manual pick is over 3
		// s old; the select key cycles at most every 0.35 s, skipping the current presser.
		if (_rival != rival)
		{
			_rival = rival;
			if (_selectPlayerTime + 3f < Time.time)
				SelectPressPlayer(null);
		}
		else if (_isSelectKeyPress && _selectPlayerTime + 0.35f < Time.time)
		{
			_selectPlayerTime = Time.time;
			SelectPressPlayer(_pressPlayer);
		}
	}


	void SelectPressPlayer(BasePlayer exemptPlayer)
	{
		// Ranks players around a point 4 units behind the ball and takes the first who is neither
		// goalkeeper nor exempt; if none qualifies the previous presser stays.
		Vector2 arrangePoint = ball.position2d + team.vector.back * 4f;
		List<BasePlayer> players = team.ArrangePlayers(arrangePoint, null);
		foreach (BasePlayer player in players)
		{
			if (!player.isGkPlayer && player != exemptPlayer)
			{
				_pressPlayer = player;
				break;
			}
		}

		team.dm.press.rival = ball.owner;
		team.dm.press.activePlayer = _pressPlayer;
	}


	void DoSprint(bool active)
	{
		// Sprint is allowed until 6 s have accrued, and time accrues only above speed 1.
		_isRun = active && _activePlayer.sprintTime < 6f;
		if (_isRun && _activePlayer.speed > 1f)
			_activePlayer.sprintTime += Time.deltaTime;
	}


	void DoMoving(Vector2 moveDirection)
	{
		// Target is 5 units along the stick; walking uses 75% of pSpeed.
		Vector2 p = _activePlayer.position2d + moveDirection * 5f;
		float speed = _isRun ? _activePlayer.pSpeed : _activePlayer.pSpeed * 0.75f;
		_activePlayer.UpdateTargets(p, speed);

		_activePlayer.dribblingTime += Time.deltaTime;

		if (_activePlayer.isBallControlAndMoving)
		{
			if (moveDirection != Vector2.zero)
				_activePlayer.ballControl.goDirection = moveDirection;
		}
	}


	void DoShooting(JKey key)
	{
		ShotType type = ShotType.none;
		Vector2 direction = _direction;
		// Without stick input, set pieces aim from the event point at the penalty spot on corners
		// or the goal centre otherwise; open play uses the facing direction.
		if (direction == Vector2.zero)
		{
			if (!team.isGameContinue)
			{
				if (team.system.lastEvent.state == GameState.Corner)
					direction = (team.rivalZone.penaltySpot - team.system.lastEvent.usePoint).normalized;
				else
					direction = (team.rivalZone.goalCentre - team.system.lastEvent.usePoint).normalized;
			}
			else
				direction = _activePlayer.lookDirection2d;
		}

		if (key == JKey.pass)
			type = ShotType.normalPass;
		else if (key == JKey.through)
			type = ShotType.throughPass;
		else if (key == JKey.shot)
			type = ShotType.goalShot;

		if (type == ShotType.goalShot)
		{
			// Corners, wide players and shots from beyond 40 units become a random lofted shot,
			// with distance = charge × 120 clamped to 10..50 (full charge gives 48).
			if (team.gameState == GameState.Corner || _activePlayer.pd.wingLevel > 2 || _activePlayer.rivalGoalDistance > 40f)
			{
				Vector2 d = direction;
				// Backward aims become straight forward, and a wide player with areaLevel below 2
				// aims at the penalty spot.
				if (team.gameState != GameState.Corner && Geom.DirectionsAngle(team.vector.back, direction) < 90f)
					d = team.vector.front;
				if (team.gameState != GameState.Corner && _activePlayer.pd.wingLevel > 2 && _activePlayer.pd.areaLevel < 2)
					d = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
				float distance = Mathf.Clamp(_shotKeyPressTime * 60f * 2f, 10f, 50f);
				Vector2 p = _activePlayer.position2d + d * distance;
				_activePlayer.cmd.RandomAirShooting(p, 1, 5);
				return;
			}

		}

		// In open play a normal pass with areaLevel below 1, wingLevel above 1 and facing within
		// 100 degrees of forward becomes a lofted cross to the penalty spot, 20..42 units away
		// (full charge gives 42).
		if (team.isGameContinue && type == ShotType.normalPass &&
			_activePlayer.pd.areaLevel < 1 && _activePlayer.pd.wingLevel > 1 && Geom.DirectionsAngle(team.vector.front, _activePlayer.lookDirection2d) < 100f)
		{
			Vector2 d = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
			float distance = Mathf.Clamp(_shotKeyPressTime * 60f * 2f, 20f, 42f);
			Vector2 p = _activePlayer.position2d + d * distance;
			_activePlayer.cmd.RandomAirPassing(p, 1, 5, true);
			return;
		}
		else if (type == ShotType.normalPass || type == ShotType.throughPass)
		{
			BasePlayer target = SelectPassPlayer(_activePlayer, direction, _shotKeyPressTime);
			Vector2 point = target.position2d;
			// Set-piece passes over 20 units skip the lead and point adjustment and go straight to
			// MakePass.
			if (!team.isGameContinue && _activePlayer.Distance(target) > 20f)
			{
				Region r = new Region(_activePlayer.position2d, point, 1f);
				_activePlayer.cmd.MakePass(target, point, type, team.ScanRivals(r));
				return;
			}
			// Through passes lead a receiver whose rivalGoalXDistance exceeds 4 by 3 units when it
			// is over 60 or under 8, else by 6.
			if (type == ShotType.throughPass && target.rivalGoalXDistance > 4f)
			{
				float offset = 0f;
				if (target.rivalGoalXDistance > 60f)
					offset = 3f;
				else if (target.rivalGoalXDistance < 8f)
					offset = 3f;
				else
					offset = 6f;
				point = target.position2d + team.vector.front * offset;
			}
			point = GetBestPassPoint(_activePlayer.position2d, point);
			// Wide players in areaLevel 1..4 aiming within 30 degrees of forward pass into space
			// 15 units ahead instead.
			if (_activePlayer.pd.areaLevel > 0 && _activePlayer.pd.areaLevel < 5 && _activePlayer.pd.wingLevel > 2 &&
				Geom.DirectionsAngle(team.vector.front, direction) < 30f)
			{
				point = _activePlayer.position2d + team.vector.front * 15f;
				target = team.ArrangePlayers(point, _activePlayer)[0];
			}
			ShotInfo passShotInfo = GetPassShotInfo(_shotKeyPressTime);
			_activePlayer.cmd.bc.targetPlayer = target;
			_activePlayer.cmd.DoBallShot(point, passShotInfo.speed, passShotInfo.angle, type);

		}
		else if (type == ShotType.goalShot)
		{
			Vector2 point = _activePlayer.cmd.CalcGoalShotPoint(false);
			ShotInfo goalShotInfo = GetGoalShotInfo(_shotKeyPressTime, _activePlayer.rivalGoalDistance, team.gameState == GameState.Freekick);
			// In set pieces the aim follows the chosen direction, at the rival goal distance.
			if (!team.isGameContinue)
				point = _activePlayer.position2d + direction * _activePlayer.rivalGoalDistance;
			_activePlayer.cmd.DoBallShot(point, goalShotInfo.speed, goalShotInfo.angle, type);
		}
	}


	ShotInfo GetPassShotInfo(float keyPressTime)
	{
		ShotInfo shotInfo = new ShotInfo();
		// Speed = 10 + 45 × charge: 0.1 s gives 14.5 (flat), 0.2 s gives 19 (angle 10), 0.4 s
		// gives 28 (angle 5).
		shotInfo.speed = 10f + keyPressTime * (45f);
		if (shotInfo.speed < 15f)
			shotInfo.angle = 0f;
		else if (shotInfo.speed < 20f)
			shotInfo.angle = 10f;
		else
			shotInfo.angle = 5f;

		return shotInfo;
	}

	ShotInfo GetGoalShotInfo(float keyPressTime, float distance, bool isFreekick)
	{
		ShotInfo goalShotInfo = new ShotInfo();
		// Raw speed 10 + 160 × charge is 74 at full charge before Geom.ApplyLimit with 15 and 30;
		// free kicks use higher angle ranges.
		goalShotInfo.speed = Geom.ApplyLimit(10f + keyPressTime * (160f), 15f, 30f);
		if (distance < 15f)
		{
			goalShotInfo.angle = Geom.Randomize(0, 10);
			if (isFreekick)
				goalShotInfo.angle = Geom.Randomize(5, 15);
		}
		else if (distance < 25f)
		{
			goalShotInfo.angle = Geom.Randomize(0, 15);
			if (isFreekick)
				goalShotInfo.angle = Geom.Randomize(8, 20);
		}
		else
		{
			goalShotInfo.angle = Geom.Randomize(0, 20);
			if (isFreekick)
				goalShotInfo.angle = Geom.Randomize(10, 25);
		}

		return goalShotInfo;
	}


	BasePlayer SelectPassPlayer(BasePlayer owner, Vector2 targetDirection, float keyPressTime)
	{
		// Reach grows from 5 units at no charge to 35 at full; the first ranked teammate inside
		// the radar wins, else the first ranked overall.
		float shotDistance = 5f + keyPressTime / _maxShotKeyPressTime * 30f;
		Radar area = new Radar(owner.position2d, owner.position2d + targetDirection * shotDistance, 3f, 9f);
		List<BasePlayer> players = team.ArrangePlayers(area.targetPoint, owner);

		foreach (BasePlayer player in players)
		{
			if (area.InArea(player.position2d))
				return player;
		}

		return players[0];
	}


	Vector2 GetBestPassPoint(Vector2 passStart, Vector2 passTarget)
	{
		Region pathArea = new Region(passStart, passTarget, 2f);
		if (!team.ScanRivals(pathArea))
			return passTarget;

		// A blocked path tries two side points, made by turning a point 4 units toward the passer
		// ±90 degrees around the target; the clear side goes first when only one side has rivals
		// nearby.
		Vector2 offsetTarget = Geom.MovePoint(passTarget, passStart, 4f);
		Vector2 p1 = Geom.RotatePoint(offsetTarget, passTarget, 90f);
		Vector2 p2 = Geom.RotatePoint(offsetTarget, passTarget, -90f);
		if (team.ScanRivals(p1, 4f) && !team.ScanRivals(p2, 4f))
		{
			p1 = Geom.RotatePoint(offsetTarget, passTarget, -90f);
			p2 = Geom.RotatePoint(offsetTarget, passTarget, 90f);
		}

		Region pathArea1 = new Region(passStart, p1, 2f);
		// Each side point needs to be in the game area with a clear path; otherwise the original
		// target is kept.
		if (team.zone.gameArea.InArea(pathArea1.stop) && !team.ScanRivals(pathArea1))
			return pathArea1.stop;

		Region pathArea2 = new Region(passStart, p2, 2f);
		if (team.zone.gameArea.InArea(pathArea2.stop) && !team.ScanRivals(pathArea2))
			return pathArea2.stop;

		return passTarget;
	}


	public void StaticShooting(BasePlayer player, JKey key)
	{
		// Shoots at once with the last stored charge.
		_activePlayer = player;
		_lastShotKey = JKey.none;
		DoShooting(key);
	}
}
