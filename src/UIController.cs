/*
 * Turns player input into actions for the local team each frame. Update reads either the PC
 * keyboard or the mobile joystick and touch pad into one snapshot of direction and key flags,
 * which GetNetworkData also returns. Then, depending on possession and game state, it drives
 * pressing of the rival ball owner or the team's ball holder: moving, sprinting, and charging a
 * pass or shot key. ShotLoop builds the hold time in _shotKeyPressTime and DoShooting turns it
 * into distance, speed and angle when the key is released. Without user control, a screen tap goes
 * through DoShooting2 instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Cap on the charged hold time in seconds; the shot bar shows _shotKeyPressTime as a
    /// percentage of this, and SelectPassPlayer scales its search distance by it.
    /// </summary>
    private const float _maxShotKeyPressTime = 0.40f;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static UIController current;

    /// <summary>
    /// Key that is charging a pass or shot; on mobile it is never one of the four flag keys, so
    /// holding one of those reads as no shot key.
    /// </summary>
    JKey _activeKey;
    private Vector2 _direction;
    private BasePlayer _activePlayer;
    private BasePlayer _pressPlayer;
    private bool _isSprintKeyPress;
    private bool _isPressKeyPress;
    private bool _isSelectKeyPress;
    private bool _isDashKeyPress;

    /// <summary>
    /// Key currently being charged; it stays set after _activeKey returns to none, which is how
    /// ShotLoop detects a release.
    /// </summary>
    JKey _lastShotKey;
    /// <summary>
    /// Weighted hold time of _lastShotKey, kept between 0 and _maxShotKeyPressTime by ShotLoop.
    /// </summary>
    float _shotKeyPressTime;
    /// <summary>
    /// Until this Time.time, Update still reads input but skips every action after the waiting-shot
    /// check.
    /// </summary>
    float _lockEndTime;
    /// <summary>
    /// Ball owner seen on the previous PressLoop call; a change triggers a possible reselection.
    /// </summary>
    BasePlayer _rival;
    /// <summary>
    /// Time of the last manual press-player switch; it rate-limits the select key and delays
    /// automatic reselection.
    /// </summary>
    float _selectPlayerTime;
    /// <summary>
    /// Sprint decision from DoSprint, read afterwards by DoMoving for the speed choice.
    /// </summary>
    bool _isRun;
    /// <summary>
    /// Marker from the last tap target, removed before the next one is created.
    /// </summary>
    TargetPointer _lastPointer;
    
    public BaseBall ball               { get { return Game.ball; } }
    public BaseTeam team               { get { return Game.myTeam; } }
    public BasePlayer activePlayer     { get { return _activePlayer; } } 
    public BasePlayer pressPlayer      { get { return _pressPlayer; } } 

    public JKey     activeKey          { get { return _activeKey; } } 
    public Vector2  direction          { get { return _direction; } } 
    public bool     isSprintKeyPress   { get { return _isSprintKeyPress; } }
    public bool     isPressKeyPress    { get { return _isPressKeyPress; } }
    public bool     isSelectKeyPress   { get { return _isSelectKeyPress; } }
    public bool     isDashKeyPress     { get { return _isDashKeyPress; } }
    
    void Awake() 
    {
        current = this;
    }

    /// <summary>
    /// Also stores the current ball owner as the press rival, so both press fields change together.
    /// </summary>
    public void SetPressPlayer(BasePlayer player)
    {
        _pressPlayer = player;
        team.dm.press.rival = ball.owner;
        team.dm.press.activePlayer = _pressPlayer;
    }

    /// <summary>
    /// Input is read before the client-mode and lock returns, so GetNetworkData stays current even
    /// when this instance takes no action.
    /// </summary>
    void Update()
    {
        //--pause
        if (Game.isPause) 
        {
            return;
        }
        //--replay
        if (Game.system.recorder.isReplay) 
        {
            return;
        }

        if (Settings.isUserControl && Game.isPC) // pc joystick
        {          
            _direction = KeyboardController.current.GetDirection();
            _activeKey = KeyboardController.current.GetKey();
            _isSprintKeyPress = KeyboardController.current.IsSprintKeyPress();
            _isPressKeyPress = KeyboardController.current.IsPressKeyPress();
            _isSelectKeyPress = KeyboardController.current.IsSelectKeyPress();
            _isDashKeyPress = KeyboardController.current.IsTackleKeyPress();
        }
        else if (Settings.isUserControl) //mobile joystick
        {
            // Passes 1 when our team owns the ball and 0 otherwise, so the touch pad can switch
            // its button set.
            TouchPadController.current.ShowButtons(ball.owner.team==team?1:0);

            _direction = Joystick.current.GetDirection();
            JKey key = TouchPadController.current.GetKey();

            //---set isSprintKeyPress true and shotKey none. if these buttons are pressed
            _activeKey = JKey.none;
            _isSprintKeyPress = key == JKey.sprint;
            _isPressKeyPress = key == JKey.press;
            _isSelectKeyPress = key == JKey.select;
            _isDashKeyPress = key == JKey.dash;
            // Only a non-flag key becomes the shot key; holding sprint, for example, leaves
            // _activeKey at none, which ShotLoop treats as releasing any charged key.
            if (!_isSprintKeyPress && !_isPressKeyPress && !_isSelectKeyPress && !_isDashKeyPress)
            {
                _activeKey = key;
            }
        }

        //--client online mode
        if (Game.IsClientMode()) return;

        //---shot waiting user
        if(Settings.isAutomaticControl && !Game.system.isGameContinue && ball.owner.team == team && ball.owner.cmd.waitingUserKey && Input.GetMouseButtonUp(0))
        {
            // In automatic control during a stoppage, releasing the mouse button turns the click
            // into a world point and starts the waiting owner's run and shot.
            Vector2 target =  Gui.ScreenToWorld2(Cam.game);
            ball.owner.cmd.StartRunAndShot(target);
        }

        //----lock time
        if (_lockEndTime > Time.time) return;

        //---User press rival player
        if (Settings.isUserControl && team.isBallOwnerRival)
        {
            // Clearing the charged key while defending means a key held when possession is lost is
            // not fired later as a release.
            _lastShotKey = JKey.none;
            PressLoop();
            return;
        }

        //---if Team has Corner Kick,Freekick,Out or Penalty 
        if (team.isBallOwnerOur && !team.isGameContinue)
        {
            if (team.gameState == GameState.Corner || 
                team.gameState == GameState.Out || 
                team.gameState == GameState.Penalty || 
                team.gameState == GameState.Freekick || 
                team.gameState == GameState.Offside)
            {
                // ShotLoop runs with false here, so the bar fills but neither reaching the cap nor
                // releasing the key calls DoShooting.
                _activePlayer = ball.owner;
                ShotLoop(false);
                return;
            }
        }
      
        //---our ownerPlayer dribbling or hand holding
        if ((team.isBallOwnerOur && (ball.isDribbling)) || ball.owner == team.goalkeeper && ball.isHandHold)
        {
            //---Active dribbling player
            if (_activePlayer != ball.owner)
            {
                // Counters reset only when the holder changes, so the 6-second sprint limit in
                // DoSprint starts fresh for each new player.
                _activePlayer = ball.owner;
                _activePlayer.sprintTime = 0;
                _activePlayer.dribblingTime = 0;
            }

            //---game is not start
            if (!team.isGameContinue) return;

            //---get up
            if(_activePlayer.IsPhysicalAnimPlaying())
            {
                return;
            }

            //---goalkeeper jumping
            if (_activePlayer.isGkPlayer)
            {
                // The goalkeeper is not controlled while jumping or getting back up.
                if (team.gkc.isJumping || team.gkc.CheckGetUp()) return;
            }

            //---user control
            if (Settings.isUserControl)
            {
                // Sprint must be decided before moving, because DoMoving reads _isRun for its
                // speed.
                DoSprint(_isSprintKeyPress);
                DoMoving(_direction);

                //---ShotLogic
                if (!_activePlayer.isBallShooting && !_activePlayer.isBallControlAndShooting && !_activePlayer.isHandShooting)
                {
                    // New charging only starts while the player has no shot of any kind in
                    // progress.
                    ShotLoop(true);
                }
            }
            else 
            {
                // Without user control, a mouse release picks a world target for a pass or shot.
                if(Input.GetMouseButtonUp(0))
                {
                    Vector2 target =  Gui.ScreenToWorld2(Cam.game);
                    DoShooting2(target);
                }
            }
        }
        else if (_activePlayer != null)
        {
            // Losing the ball clears the player's counters, any charged key and the bar, so the
            // next holder starts clean.
            _activePlayer.sprintTime = 0;
            _activePlayer.dribblingTime = 0;
            _activePlayer = null;
            _lastShotKey = JKey.none;
            ShotBar.current.Hide();
        }
    }

    public InputPackage GetNetworkData()
    {
        // Snapshot of the input read in the latest Update.
        return new InputPackage { activeKey = _activeKey, direction = _direction, isSprintKeyPress = _isSprintKeyPress, isPressKeyPress = _isPressKeyPress, isSelectKeyPress = _isSelectKeyPress, isDashKeyPress = _isDashKeyPress };
    }

    public void Lock(float time)
    {
        // Example: Lock(0.5) at Time.time 10 makes Update skip actions until 10.5.
        _lockEndTime = Time.time + time;
    }

    /// <summary>
    /// Three steps per frame: a new key starts a charge at zero, the same key held adds time, and a
    /// key gone fires the stored key. Example: holding pass for 0.2 s then releasing gives
    /// DoShooting(pass) with _shotKeyPressTime near 0.2.
    /// </summary>
    private void ShotLoop(bool shotActive)
    {
        // Switching to another key while one is charging restarts the charge from zero for the new
        // key.
        if (_activeKey != JKey.none && _lastShotKey != _activeKey)
        {
            _shotKeyPressTime = 0;
            _lastShotKey = _activeKey;
            ShotBar.current.Show(_activePlayer);
        }

        if (_activeKey != JKey.none && _lastShotKey == _activeKey)
        {
            //---rocket shot
            if (_activeKey == JKey.shot && team.rivalZone.shotArea.InArea(_activePlayer.position2d))
            {
                // Inside the rival shot area one frame adds the full maximum, so the bar reaches
                // 100% on the first held frame.
                _shotKeyPressTime += _maxShotKeyPressTime;
            }
            //--quick shot
            else if (_activeKey == JKey.shot && _activePlayer.pd.wingLevel < 3 && _activePlayer.rivalGoalDistance < 40)
            {
                // At 2.5 times the frame rate the bar fills in 0.16 s instead of 0.4 s.
                _shotKeyPressTime += Time.deltaTime * 2.5f;
            }
            //---normal
            else
            {
                // The bar fills after 0.4 s of holding.
                _shotKeyPressTime += Time.deltaTime ;
            }
            
             //---reset key
            if(_shotKeyPressTime > _maxShotKeyPressTime)
            {
                // With shotActive, clearing the key at the cap makes the fire step below run in
                // this same frame without waiting for release.
                if(shotActive) 
                {
                    _activeKey = JKey.none;
                }
                // Clamping keeps the value at the maximum, so later power formulas see at most
                // 0.4.
                _shotKeyPressTime = _maxShotKeyPressTime;
            }

            // Example: 0.2 s of a 0.4 s cap shows 50.
            ShotBar.current.UpdateBar(((_shotKeyPressTime*100)/_maxShotKeyPressTime));
        }

        //---do shot
        if (_activeKey == JKey.none && _lastShotKey != JKey.none)
        {
            if(shotActive)
            {
                DoShooting(_lastShotKey);
            }
            
            // The stored key is cleared even when shotActive is false, so set-piece charging ends
            // without a shot.
            _lastShotKey = JKey.none;
            ShotBar.current.Hide();
        }
    }

    private void PressLoop()
    {
        // Called each frame while the rival owns the ball and user control is on.
        BasePlayer owner = ball.owner;

        //---rival changed
        if (_rival != owner)
        {
            _rival = owner;
            
            //---reset if 3 sec later
            if (_selectPlayerTime + 3 < Time.time)
            {
                // A new owner triggers reselection only if the select key was not used in the last
                // 3 s; null means only the goalkeeper is skipped.
                SelectPressPlayer(null);
            }
        }
        //--select next player
        else if (_isSelectKeyPress && _selectPlayerTime + 0.35f < Time.time)
        {
            // A held select key switches at most every 0.35 s, and each switch skips the current
            // press player, so repeated presses move along the list.
            _selectPlayerTime = Time.time;
            SelectPressPlayer(_pressPlayer);
        }
    }

    private void SelectPressPlayer(BasePlayer exemptPlayer)
    {
        // Reference point 4 units behind the ball in our team's back direction.
        Vector2 arrangePoint = ball.position2d + team.vector.back * 4;
        List<BasePlayer> list = team.ArrangePlayers(arrangePoint, null);
        // Takes the first list entry that is neither the goalkeeper nor exemptPlayer; if none
        // qualifies, the press player stays as it was.
        foreach (BasePlayer player in list)
        {
            if (player.isGkPlayer || player == exemptPlayer) continue;
            //--select player
            SetPressPlayer(player);
            break;
        }
    }

    private void DoSprint(bool active)
    {
        // Sprint is allowed only while sprintTime is under 6 s, and time counts only when speed is
        // above 1, so sprinting while nearly still does not use it up.
        _isRun = active && _activePlayer.sprintTime < 6;
        if (_isRun && _activePlayer.speed > 1)
        {
            _activePlayer.sprintTime += Time.deltaTime;
        }
    }

    private void DoMoving(Vector2 moveDirection)
    {
        // Target is 5 units along the stick; a neutral stick gives the player's own position.
        Vector2 target = _activePlayer.position2d +(moveDirection * 5);
        // Walking speed is 75% of pSpeed.
        float speed = _isRun ? _activePlayer.pSpeed : _activePlayer.pSpeed * 0.75f;
        //---update targets
        _activePlayer.UpdateTargets(target, speed);

        //---change dribbling direction
        _activePlayer.dribblingTime += Time.deltaTime;
        // Ball direction changes only for a non-zero stick, so releasing the stick keeps the last
        // dribble direction.
        if (_activePlayer.isBallControlAndMoving && moveDirection != Vector2.zero)
        {
            _activePlayer.ballControl.goDirection = moveDirection;
        }
    }

    private void DoShooting(JKey key)
    {
        ShotType shotType = ShotType.none;
        // With a neutral stick, set pieces aim from the kick point and open play uses the player's
        // facing.
        Vector2 targetDirection = _direction;
        //---keypress
        if (targetDirection == Vector2.zero)
        {
            if (!team.isGameContinue)
            {
                if(team.system.lastEvent.state == GameState.Corner)
                {
                    // Corners aim at the rival penalty spot, other set pieces at the goal centre.
                    targetDirection = (team.rivalZone.penaltySpot - team.system.lastEvent.usePoint).normalized;
                }
                else
                {
                    targetDirection = (team.rivalZone.goalCentre - team.system.lastEvent.usePoint).normalized;
                }
            }
            else
            {
                targetDirection = _activePlayer.lookDirection2d;
            }
        }

        //---shot types
        if (key == JKey.pass) { shotType = ShotType.normalPass; }
        if (key == JKey.through) { shotType = ShotType.throughPass; }
        if (key == JKey.shot) { shotType = ShotType.goalShot; }

        //--goalshot
        if (shotType == ShotType.goalShot)
        {
            //---send air target
            if(team.gameState == GameState.Corner || _activePlayer.pd.wingLevel > 2 || _activePlayer.rivalGoalDistance > 40)
            {
                // Corners, wide players (wingLevel above 2) and shots from over 40 away become
                // random air shots rather than aimed goal shots.
                Vector2 direction = targetDirection;
                //---dont backward shot
                if(team.gameState != GameState.Corner && Geom.DirectionsAngle(team.vector.back, targetDirection) < 90) 
                {
                    // An aim within 90 degrees of our back direction is replaced by straight
                    // forward.
                    direction = team.vector.front;
                }

                //---near 
                if(team.gameState != GameState.Corner && _activePlayer.pd.wingLevel > 2 && _activePlayer.pd.areaLevel < 2)
                {
                    // A wide player with areaLevel under 2 aims at the penalty spot instead.
                    direction = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
                }

                //--get distance
                float distance = Mathf.Clamp(_shotKeyPressTime * (60 * 2), 10, 50);
                Vector2 target = _activePlayer.position2d + (direction * distance);
                _activePlayer.cmd.RandomAirShooting(target, 1, 5, false);
                return;
            }
        }

        //---natural long pass (if free man)
        if (team.isGameContinue && shotType == ShotType.normalPass && _activePlayer.pd.areaLevel < 1 && _activePlayer.pd.wingLevel > 1 && Geom.DirectionsAngle(team.vector.front, _activePlayer.lookDirection2d) < 100)
        {
            // An open-play pass by a wide player with areaLevel 0 facing within 100 degrees of
            // forward becomes an air pass toward the penalty spot.
            Vector2 direction = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
            // Example: 0.1 s gives 12, raised to 20; 0.4 s gives 48, lowered to 42.
            float distance = Mathf.Clamp(_shotKeyPressTime * (60 * 2), 20, 42);
            Vector2 target = _activePlayer.position2d + (direction * distance);
            _activePlayer.cmd.RandomAirPassing(target, 1, 5, true);
        }
        //---pass and through pass
        else if (shotType == ShotType.normalPass || shotType == ShotType.throughPass)
        {
            // Longer holds look further along the aim; see SelectPassPlayer.
            BasePlayer targetPlayer = SelectPassPlayer(_activePlayer, targetDirection, _shotKeyPressTime);
            Vector2 target = targetPlayer.position2d;

            //---send alarm to next pass if game is freekick or corner
            if (!team.isGameContinue && _activePlayer.Distance(targetPlayer) > 20)
            {
                // For set-piece passes over 20 units, a width-1 corridor scan for rivals is passed
                // to MakePass.
                Region region = new Region(_activePlayer.position2d, target, 1);
                _activePlayer.cmd.MakePass(targetPlayer, target, shotType, team.ScanRivals(region, null));
                return;
            }

            //---change trough pass target
            if (shotType == ShotType.throughPass && targetPlayer.rivalGoalXDistance > 4)
            {
                // Lead distance is 3 when the receiver is over 60 or under 8 from the rival goal
                // along x, and 6 otherwise.
                float distance = 0;
                if (targetPlayer.rivalGoalXDistance > 60) distance = 3;
                else if (targetPlayer.rivalGoalXDistance < 8) distance = 3;
                else distance = 6;
                target = targetPlayer.position2d + team.vector.front * distance;
            }

            //--get best pass point
            target = GetBestPassPoint(_activePlayer.position2d, target);

            //--forvet wing pass
            if (_activePlayer.pd.areaLevel > 0 && _activePlayer.pd.areaLevel < 5 && _activePlayer.pd.wingLevel > 2 &&  Geom.DirectionsAngle(team.vector.front,targetDirection) < 30)
            {
                // An attacking wide player aiming within 30 degrees of forward passes to a point
                // 15 ahead, received by the first player ArrangePlayers returns for it.
                target = _activePlayer.position2d + (team.vector.front * 15);
                targetPlayer = team.ArrangePlayers(target, _activePlayer)[0];
            }

            // Power comes from the same hold time that chose the receiver.
            ShotInfo info = GetPassShotInfo(_shotKeyPressTime);
            _activePlayer.cmd.bc.targetPlayer = targetPlayer;
            _activePlayer.cmd.DoBallShot(target, info.speed, info.angle, shotType);
        }
        //--goalshot
        else if(shotType == ShotType.goalShot)
        {
            // Goal target comes from the command object, with speed and angle from the hold time
            // and distance.
            Vector2 target = _activePlayer.cmd.CalcGoalShotPoint(false);
            ShotInfo info = GetGoalShotInfo(_shotKeyPressTime,_activePlayer.rivalGoalDistance,team.gameState == GameState.Freekick);

            //---set new target if freeshot
            if (!team.isGameContinue)
            {
                // Set-piece shots go along the aim at the same length as the goal distance.
                target = _activePlayer.position2d + (targetDirection * _activePlayer.rivalGoalDistance);
            }

            _activePlayer.cmd.DoBallShot(target, info.speed, info.angle, shotType);
        }
    }

    private ShotInfo GetPassShotInfo(float keyPressTime)
    {
        ShotInfo info = new ShotInfo();
        // Example: 0 s gives 10 and angle 0; 0.15 s gives 16.75 and angle 10; 0.4 s gives 28 and
        // angle 5.
        info.speed = 10f + (keyPressTime * 45); 
        if (info.speed < 15f)
        {
            info.angle = 0;
        }
        else if (info.speed < 20f)
        {
            info.angle = 10f;
            return info;
        }
        else
        {
            info.angle = 5; 
        }
        return info;
    }

    private ShotInfo GetGoalShotInfo(float keyPressTime, float distance, bool isFreekick)
    {
        ShotInfo info = new ShotInfo();
        // Example: 0.1 s gives 26 before Geom.ApplyLimit with 15 and 30.
        info.speed = Geom.ApplyLimit(10f + (keyPressTime * 160), 15, 30);

        // Angle ranges widen with distance, and free kicks use a higher lower bound in each band.
        if (distance < 15)
        {
            info.angle = Geom.Randomize(0, 10);
            if (isFreekick) info.angle = Geom.Randomize(5, 15);
        }
        else if (distance < 25)
        {
            info.angle = Geom.Randomize(0, 15);
            if (isFreekick) info.angle = Geom.Randomize(8, 20);
        }
        else
        {
            info.angle = Geom.Randomize(0, 20);
            if (isFreekick) info.angle = Geom.Randomize(10, 25);
        }
        return info;
    }

    private BasePlayer SelectPassPlayer(BasePlayer owner, Vector2 targetDirection, float keyPressTime)
    {
        // Equals 5 + 75 times the hold: 5 units at 0 s and 35 at the full 0.4 s.
        float distance = 5 + ((keyPressTime * 30) / _maxShotKeyPressTime);
        Radar radar = new Radar(owner.position2d, owner.position2d + targetDirection * distance, 3, 9);

        // The first arranged teammate inside the radar is returned; if none is inside, list[0] is
        // used.
        List<BasePlayer> list = team.ArrangePlayers(radar.targetPoint, owner);
        foreach(BasePlayer target in list)
        {
            if(radar.InArea(target.position2d))
            {
                return target;
            }
        }

        return list[0];
    }

    private Vector2 GetBestPassPoint(Vector2 passStart, Vector2 passTarget)
    {
        // Width-2 corridor from passer to target; no rival in it keeps the target.
        Region region = new Region(passStart, passTarget, 2);

        //--selected player area is clear
        if (!team.ScanRivals(region, null))
        {
            return passTarget;
        }

        //---rival near, so get best direction
        Vector2 point = Geom.MovePoint(passTarget, passStart, 4);
        Vector2 pointLeft = Geom.RotatePoint(point, passTarget, 90);
        Vector2 pointRight = Geom.RotatePoint(point, passTarget, -90);

        // When rivals are near the left point but not the right, the sides are swapped so the
        // clear side is tried first.
        if (team.ScanRivals(pointLeft, 4, null) && !team.ScanRivals(pointRight, 4,null))
        {
            pointLeft = Geom.RotatePoint(point, passTarget, -90);
            pointRight = Geom.RotatePoint(point, passTarget, 90);
        }

        Region regionLeft = new Region(passStart, pointLeft, 2);
        // A side point is used only if it is inside the game area and its corridor from the passer
        // has no rival.
        if (team.zone.gameArea.InArea(regionLeft.stop) && !team.ScanRivals(regionLeft, null))
        {
            return regionLeft.stop;
        }

        Region regionRight = new Region(passStart, pointRight, 2);
        if (team.zone.gameArea.InArea(regionRight.stop) && !team.ScanRivals(regionRight, null))
        {
            return regionRight.stop;
        }

        // If both sides fail, the original target is kept.
        return passTarget;
    }

    public void StaticShooting(BasePlayer player, JKey key)
    {
        // Uses the current _direction and _shotKeyPressTime; clearing _lastShotKey stops ShotLoop
        // from firing the key again.
        _activePlayer = player;
        _lastShotKey = JKey.none;
        DoShooting(key);
    }

    public void UpdateMobileUIVisibility()
    {
        // The touch controls are shown only on mobile with user control.
        SetMobileUIVisibility(Game.isMobile && Settings.isUserControl);
    }

    public void SetMobileUIVisibility(bool visibility)
    {
        if(visibility)
        {
            Joystick.current.Show();
            TouchPadController.current.Show();
        }
        else 
        {
            Joystick.current.Hide();
            TouchPadController.current.Hide();
        }
    }

    //---user ball control and then tap screen
    public void StaticShooting2(BasePlayer player, Vector2 target)
    {
        // Sets the active player so DoShooting2 acts on it.
        _activePlayer = player;
        DoShooting2(target);
        return;
    }

    private void DoShooting2(Vector2 target)
    {
        bool isPassRisky = false;
        ShotType type = ShotType.normalPass;

        float targetDistance = _activePlayer.Distance(target);
        BasePlayer targetPlayer = team.ArrangePlayers(target, _activePlayer)[0];

        //---get shot type
        if(Vector2.Distance(target, team.rivalZone.goalCentre) < 5)
        {
            type = ShotType.goalShot;
        }
        else if(Vector2.Distance(target, targetPlayer.position2d) > 3)
        {
            type = ShotType.throughPass;
        }

        //--check area is free for pass or goalshot
        Region region;
        region.width = 2;
        region.start = ball.position2d;
        region.stop = target;

        // A pass counts as risky if it is over 28 long or a rival is in the width-2 corridor from
        // the ball.
        isPassRisky = targetDistance > 28 || team.ScanRivals(region, null);

        //---do pass if pass else do shot with GoalShot Mechanic
        if(type == ShotType.normalPass || type == ShotType.throughPass) 
        {
            _activePlayer.cmd.MakePass(targetPlayer, target, type, isPassRisky);
        }
        else if(type == ShotType.goalShot)
        {
            _activePlayer.cmd.MakeGoalShot(target, team.gameState == GameState.Freekick, team.gameState == GameState.Penalty);
        }

        //---create target image
        try {Destroy(_lastPointer.gameObject);} catch{}
        // Any previous marker is destroyed first; the empty catch lets the first tap, with no
        // marker yet, continue to create one.
        _lastPointer = TargetPointer.Create(Geom.V2ToV3(target, 0), 2);
    }
}
