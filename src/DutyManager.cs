/*
 * Assigns per-frame duties to one team's players in a football match. During open play, Loop
 * resets every player to positioning. It then updates the counter-attack flag and adds special
 * duties: ball chaser, interceptor, sliding tackler, presser and goalkeeper actions. Later
 * assignments in the frame override earlier ones. StateLoop handles stoppages such as throw-ins,
 * corners, free kicks, penalties, goals and period ends; _lastState makes some of its setup run
 * only once per state. The public Define*User methods pick the set-piece taker, give it a sysDuty
 * and duty point, and hand it the ball; MakeCentre lines the team up for a kickoff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps duty state across frames: the counter-attack mode, press bookkeeping, the current sliding
/// player and the one-shot guard StateLoop uses.
/// </summary>
public class DutyManager
{
    private BaseTeam _team;

    /// <summary>
    /// Guards one-time setup blocks in StateLoop. Loop resets it to Continue each time it runs, so
    /// a setup block runs again whenever StateLoop sees its state after a Loop call.
    /// </summary>
    private GameState _lastState;
    /// <summary>
    /// Set in the Goal branch taken when lastEvent.userTeam is the rival team; later frames of that
    /// branch steer teammates toward this player.
    /// </summary>
    private BasePlayer _enjoyPlayer;
    /// <summary>
    /// Only none and counterAttack are used here: CheckAttackState sets counterAttack,
    /// UpdateAttackState clears it, and SetAttack can overwrite it directly.
    /// </summary>
    private Attacks _attack;
    /// <summary>
    /// Reused across frames so rivalWaitTime can accumulate and the active presser can be kept
    /// while it stays inside the press area.
    /// </summary>
    private PressData _press;
    /// <summary>
    /// Cleared at the start of every Loop and set only by DefineGoBallPlayer or
    /// DefineGoRivalPassPlayer, so it reflects the current frame only.
    /// </summary>
    private BasePlayer _goBallPlayer;  // topa sahiplenmek icin vazifelendrilen oyuncu
    /// <summary>
    /// Survives across frames until the foul check in Loop consumes it; while it is still in its
    /// jump-and-control state, DefineSlidePlayer picks no one else.
    /// </summary>
    private BasePlayer _sliderPlayer;  // topa kayma yapiyor

    /// <summary>
    /// Starts with no counter-attack and a fresh PressData; the properties below read through the
    /// team on every access, so nothing else is captured here.
    /// </summary>
    public DutyManager(BaseTeam Team)
    {
        _team = Team;
        _attack = Attacks.none;
        _press = new PressData();
    }

    /// <summary>
    /// Each shortcut forwards to the team or game system on every call; no value is cached in this
    /// class.
    /// </summary>
    public GameSystem system { get { return _team.system; } }
    public BaseTeam team { get { return _team; } }
    public BaseTeam rivalTeam { get { return _team.rivalTeam; } }
    public BaseBall ball { get { return _team.ball; } }
    public TeamVectors vector { get { return _team.vector; } }
    public TeamZones zone { get { return _team.zone; } }
    public TeamZones rivalZone { get { return _team.rivalTeam.zone; } }    
    public PositionManager pm { get { return _team.pm; } }
    public Attacks attack { get { return _attack; } }
    public GameState gameState { get { return system.state; } }
    public EventInfo lastEvent { get { return system.lastEvent; } }
    public PressData press { get { return _press; } }

    /// <summary>
    /// If counterAttack is set here, the next Loop calls UpdateAttackState rather than
    /// CheckAttackState, which may clear it again.
    /// </summary>
    public void SetAttack(Attacks value)
    {
        _attack = value;
    }

    /// <summary>
    /// Tactik sync ları resetler...
    /// </summary>
    public void ResetAllPlayerSync()
    {
        // Only tactic sync state is reset; duties and sysDuties are left as they are.
        foreach (BasePlayer player in team.friends)
        {
            player.tactic.ResetSync();
        }
    }


    /// <summary>
    /// Tüm oyuncuların sistem görevlerini belirler...
    /// </summary>
    public void SetAllPlayerSysDutys(SysDutys value)
    {
        foreach (BasePlayer player in team.friends)
        {
            player.tactic.sysDuty = value;
        }
    }


    /// <summary>
    /// Tüm oyuncuların görevlerini belirler...
    /// </summary>
    public void SetAllPlayerDutys(Dutys value)
    {
        foreach (BasePlayer player in team.friends)
        {
            player.tactic.duty = value;
        }
    }


    /// <summary>
    /// Runs once per open-play frame. All duties first go back to positioning, so any duty set
    /// below lasts one frame, and a later step can overwrite an earlier one for the same player.
    /// </summary>
    public void Loop()
    {
        _goBallPlayer = null;
        // Re-arms the one-time setup blocks in StateLoop.
        _lastState = GameState.Continue;
        SetAllPlayerDutys(Dutys.positioning);
        // Detection runs only while we own the ball and no counter-attack is running; otherwise
        // UpdateAttackState checks whether a running counter has ended, and it does nothing when
        // the mode is none.
        if (_attack != Attacks.counterAttack && team.isBallOwnerOur)
        {
            CheckAttackState();
        }
        else
        {
            UpdateAttackState();
        }

        // While the ball is held in hand, no chase, slide, press or keeper logic runs, so all
        // players keep the positioning duty set above.
        if (ball.isHandHold)
        {
            return;
        }

        // topa sahiplenmek icin goball yapan kisiyi bul...
        if ((ball.isRandomShot || ball.speed < 3.0f) && ball.isUnowned)
        {
            // A loose random shot, or any loose ball slower than 3, is chased from its projected
            // point by DefineGoBallPlayer.
            DefineGoBallPlayer();
        }
        else if (ball.isPassShot && ball.isUnowned)
        {
            // A rival's long pass higher than 0.5 is chased like a loose ball; a rival's other
            // passes go to interception; our own pass goes to its target player.
            if (team.isBallOwnerRival && ball.shotInf.longShot && ball.height > 0.5f)
            {
                DefineGoBallPlayer();
            }
            else if (team.isBallOwnerRival)
            {
                DefineGoRivalPassPlayer();
            }
            else
            {
                DefineGoPassPlayer();
            }
        }

        // kayan oyuncu topun sahibi rakibe ulasirsa hakem bir kez karar verir...
        if (_sliderPlayer != null && _sliderPlayer.isJumpAndBallControlling && team.isBallOwnerRival && _sliderPlayer.Distance(ball.owner) < 1.5f)
        {
            // The slider is cleared right after the check, so the foul is judged once even if both
            // players stay within 1.5 on later frames.
            system.CheckFoulEvent(_sliderPlayer, ball.owner);
            _sliderPlayer = null;
        }

        // topa kaydir
        if (team.isBallOwnerRival && ball.isUnowned && ball.owner.pd.areaLevel < 3 && ball.speed > 10.0f && ball.height < 1.5f)
        {
            // Tried only against a fast ball (speed over 10) that is lower than 1.5 while
            // ball.owner.pd.areaLevel is below 3.
            DefineSlidePlayer();
        }


        // askiya alinmadiginda baski yapariz rakibe...
        if (team.isBallOwnerRival)
        {
            // Pressing runs only while the rival dribbles or while user or network control is
            // active for this team.
            if (ball.isDribbling || team.isUserControlActive() || team.isNetworkControlActive())
            {
                DefinePressPlayers();
            }
        }

        // topun yolunu takip et...
        if (ball.isUnowned && ball.shotInf.longShot && Vector2.Distance(zone.goalCentre, ball.shotInf.fallPoint) < 8.0f)
        {
            // A long ball falling within 8 of our goal centre is claimed by the keeper if no rival
            // is near the fall point. Otherwise a loose ball in the shot area is traced. Failing
            // both, the keeper may come out against a dribbling owner.
            GKAirBallTracing();
        }
        else if (ball.isUnowned && zone.shotArea.InArea(ball.position2d))
        {
            GKBallTracing();
        }
        else if (team.isBallOwnerRival && ball.owner.isBallDribbling)
        {
            GKAbandonGoal();
        }

    }


    /// <summary>
    /// Counts rivals, passing their goalkeeper to GetRivalCount, in a 40-wide strip from the centre
    /// spot to the rival goal. Fewer than 4 rivals with attackPD.areaLevel above 1 starts a
    /// counter-attack when the tactic allows it, or else when goalXDist is under 60. Example: 3
    /// rivals, areaLevel 2, useCounterAttack false, goalXDist 55 gives counterAttack.
    /// </summary>
    private void CheckAttackState()
    {
        // Region is filled field by field without new, so it is a value type.
        Region region;
        region.width = 40.0f;
        region.start = zone.centreSpot;
        region.stop = rivalZone.goalCentre;
        int rivalCount = team.GetRivalCount(region.corners, rivalTeam.goalkeeper);
        if (rivalCount < 4 && pm.attackPD.areaLevel > 1 && team.tactics.useCounterAttack)
        {
            _attack = Attacks.counterAttack;
        }
        else if (rivalCount < 4 && pm.attackPD.areaLevel > 1 && pm.attackPD.goalXDist < 60.0f)
        {
            _attack = Attacks.counterAttack;
        }

        // Loop calls this only when no counter-attack is running, so this logs just the start of
        // one.
        if (_attack == Attacks.counterAttack)
        {
            team.WriteLog("KontrAtak basladi...");
        }
    }

    /// <summary>
    /// Ends a running counter-attack when the rival owns the ball or our attack's areaLevel drops
    /// below 2. At areaLevel 2 with the ball ours, it recounts rivals from the attack's x to the
    /// rival goal and ends at 4 or more. From areaLevel 3 up, or with no owner, the counter
    /// continues.
    /// </summary>
    private void UpdateAttackState()
    {
        if (_attack == Attacks.counterAttack)
        {
            if (team.isBallOwnerRival || (team.isBallOwnerOur && pm.attackPD.areaLevel < 2))
            {
                _attack = Attacks.none;
            }
            else if (team.isBallOwnerOur && pm.attackPD.areaLevel < 3)
            {
                Region region;
                region.width = 40.0f;
                // The strip starts on y = 0 at the attack's x, so it covers the field from the
                // ball's depth to the rival goal.
                region.start = new Vector2(pm.attackPD.coord.x, 0);
                region.stop = rivalZone.goalCentre;
                int rivalCount = team.GetRivalCount(region.corners, rivalTeam.goalkeeper);
                if (rivalCount > 3)
                {
                    _attack = Attacks.none;
                }
            }
            if (_attack == Attacks.none)
            {
                team.WriteLog("KontrAtak bitti.!!");
            }
        }
    }


    /// <summary>
    /// Called with the current stoppage state. The stalled-restart check runs first; after it, only
    /// the first matching branch runs, so branch order matters. Example: a Freekick far from both
    /// goals matches no branch and changes nothing here.
    /// </summary>
    public void StateLoop(GameState state)
    {
        if (state == GameState.Freekick || state == GameState.Penalty)
        {
            // A free kick or penalty still not taken 10 seconds after its event, with the ball
            // more than 0.05 from the event point, is forced. The ball is shot softly (5) toward
            // vector.front as a random shot, dribbling is cleared and play continues.
            if (lastEvent.realTime + 10.0f < Time.time && ball.Distance(lastEvent.usePoint) > 0.05f)
            {
                ball.owner.Wait(0.1f);
                ball.ResetHeight();
                ball.shotInf.shotType = ShotType.randomShot;
                ball.Shot(5.0f, 0.0f, ball.position2d + vector.front, true);
                ball.owner.ballControl.isDribbling = false;
                system.GameContinue();
                return;
            }
        }

        if (state == GameState.Tanc && team.isBallOwnerOur)
        {
            // The first player ArrangePlayersAsTactic returns for the event point is sent to a
            // point MovePoint gives at distance 8 from the event point toward the midpoint.
            BasePlayer pl1 = team.ArrangePlayersAsTactic(lastEvent.usePoint, ball.owner)[0];
            // point2 is the midpoint between the player's sync coordinate and the pitch origin.
            Vector2 point2 = pl1.tactic.syncCoord / 2.0f;
            pl1.tactic.duty = Dutys.goPoint;
            pl1.tactic.goPoint = Geom.MovePoint(lastEvent.usePoint, point2, 8.0f);
        }
        else if (state == GameState.Tanc && team.isBallOwnerRival)
        {
            BasePlayer pl1 = team.ArrangePlayersAsTactic(lastEvent.usePoint)[0];
            pl1.tactic.duty = Dutys.goPoint;
            // Same pattern for a rival throw, using distance 10 toward the player's own sync
            // coordinate.
            pl1.tactic.goPoint = Geom.MovePoint(lastEvent.usePoint, pl1.tactic.syncCoord, 10.0f);
        }
        else if (state == GameState.Corner && team.isBallOwnerOur)
        {
            // Attackers whose sync spot is within 10 of the forward line's centre are jittered by
            // up to 3 around it, while a pick based on MainPos.D comes 10 toward its sync spot as
            // a short option.
            DynamicPositioning(pm.lineF.center, 10.0f, 3.0f);
            BasePlayer pl1 = team.ArrangePlayersAsTactic(lastEvent.usePoint, MainPos.D, ball.owner)[0];
            pl1.tactic.duty = Dutys.goPoint;
            pl1.tactic.goPoint = Geom.MovePoint(lastEvent.usePoint, pl1.tactic.syncCoord, 10.0f);
        }
        else if (state == GameState.Corner && team.isBallOwnerRival)
        {
            // Defenders near the defensive line jitter by up to 2. A midfielder, or a forward if
            // the forward group has more than one player, waits 14 from the corner point toward
            // our penalty spot.
            DynamicPositioning(pm.lineD.center, 10.0f, 2.0f);
            MainPos mp1 = MainPos.M;
            if (team.fGroup.playerCount > 1)
            {
                mp1 = MainPos.F;
            }
            BasePlayer pl1 = team.ArrangePlayersAsTactic(lastEvent.usePoint, mp1)[0];
            pl1.tactic.duty = Dutys.goPoint;
            pl1.tactic.goPoint = Geom.MovePoint(lastEvent.usePoint, zone.penaltySpot, 14.0f);
        }
        else if (state == GameState.Freekick && pm.rivalGoalDist < 40.0f && team.isBallOwnerOur)
        {
            DynamicPositioning(pm.lineF.center, 10.0f, 3.0f);
            BasePlayer pl1 = team.ArrangePlayersAsTactic(lastEvent.usePoint, MainPos.D, ball.owner)[0];
            pl1.tactic.duty = Dutys.goPoint;
            pl1.tactic.goPoint = Geom.MovePoint(lastEvent.usePoint, pl1.tactic.syncCoord, 8.0f);
        }
        else if (state == GameState.Freekick && pm.myGoalDist < 40.0f && team.isBallOwnerRival)
        {
            // The wall is built once per free kick; later frames only jitter positions, and
            // DynamicPositioning skips wall members.
            if (_lastState != state)
            {
                _lastState = state;
                DefineBarragePlayers();
            }
            DynamicPositioning(pm.lineD.center, 10.0f, 2.0f);
        }
        else if (state == GameState.Penalty)
        {
            SetAllPlayerDutys(Dutys.positioning);
            TeamZones zone = rivalZone;
            Vector2 vb1 = vector.back;
            if (team.isBallOwnerRival)
            {
                zone = this.zone;
                vb1 = vector.front;
                // When defending, the keeper's sync coordinate is set to our goal centre, and the
                // loop below never gives him a goPoint.
                team.goalkeeper.tactic.syncCoord = zone.goalCentre;
            }

            for (int i = 0; i < team.friends.Count; i++)
            {
                bool point_changed = false;
                BasePlayer pl = team.friends[i];
                Vector2 point2 = pl.tactic.syncCoord;
                if (zone.penaltyArea.InArea(point2) || zone.penaltyArea.InArea(pl.position2d))
                {
                    Vector2 penaltyLine = zone.goalCentre + (vb1 * 17.0f);
                    point2.x = penaltyLine.x;
                    point_changed = true;
                }
                if (Vector2.Distance(zone.penaltySpot, point2) < 9.0f)
                {
                    Vector2 dirToTarget = Geom.Normalize(point2 - zone.penaltySpot);
                    point2 = (zone.penaltySpot + (dirToTarget * 9.0f));
                    point_changed = true;
                }

                // Only moved players get goPoint; the rest keep the positioning duty set above.
                if (point_changed && pl != team.goalkeeper)
                {
                    pl.tactic.duty = Dutys.goPoint;
                    pl.tactic.goPoint = point2;
                }
            }
        }
        else if (state == GameState.Goal && lastEvent.userTeam == rivalTeam)
        {
            if (_lastState != state)
            {
                _lastState = state;

                // Falls back to the first player ArrangePlayers returns for the shot start when
                // the shot owner is missing or not on this team.
                _enjoyPlayer = ball.shotInf.shotOwner;
                SetAllPlayerDutys(Dutys.goPoint);
                team.goalkeeper.tactic.duty = Dutys.positioning;
                if (_enjoyPlayer == null || _enjoyPlayer.team != team)
                {
                    _enjoyPlayer = team.ArrangePlayers(ball.shotInf.shotStart)[0];
                }

                // A random run target 20 to 35 from the player, clamped by ApplyLimit to 56 by 34.
                Vector2 target = Geom.MakeRandomPoint(_enjoyPlayer.position2d, 20.0f, 35.0f, team.random);
                Geom.ApplyLimit(ref target, 56, 34);
                _enjoyPlayer.tactic.goPoint = target;
                _enjoyPlayer.SetGoTarget(target);
                _enjoyPlayer.LookAt(target);

                if (Game.is3D)
                {
                    _enjoyPlayer.BeginStaticAnim(AnimMode.loop, Anim.kosu_sevinc, true, true, 1.5f);
                }
                else
                {
                    _enjoyPlayer.BeginStaticAnim(AnimMode.loop, Anim.d2_sevinc, true, true, 1.0f);
                }
            }

            // Runs every frame of the state: teammates still on goPoint chase the celebrating
            // player and drop back to positioning within 1.5 of him.
            foreach (BasePlayer pl in team.friends)
            {
                if (_enjoyPlayer != pl && pl != team.goalkeeper && pl.tactic.duty == Dutys.goPoint)
                {
                    pl.tactic.goPoint = _enjoyPlayer.position2d;
                    if (pl.Distance(_enjoyPlayer) < 1.50f)
                    {
                        pl.tactic.duty = Dutys.positioning;
                    }
                }
            }
            // The animation stops once the player is within 6 of the target, and within 0.5 he
            // also goes back to positioning.
            if (_enjoyPlayer.goDistance < 0.5f)
            {
                _enjoyPlayer.EndStaticAnim();
                _enjoyPlayer.tactic.duty = Dutys.positioning;
            }
            else if (_enjoyPlayer.goDistance < 6.0f)
            {
                _enjoyPlayer.EndStaticAnim();
            }
        }
        else if (state == GameState.Goal && lastEvent.userTeam == team)
        {
            // One-time setup: each non-keeper more than 3 from its go target gets a new target 3
            // ahead along its current direction, and every player's goPoint mirrors its go target.
            if (_lastState != state)
            {
                _lastState = state;
                SetAllPlayerDutys(Dutys.goPoint);
                team.RandomWaitPlayers(1.0f, 4.0f, false);
                foreach (BasePlayer pl in team.friends)
                {
                    if (pl != team.goalkeeper && pl.goDistance > 3.0f)
                    {
                        pl.SetGoTarget(pl.position2d + (pl.goDirection * 3.00f));
                    }
                    pl.tactic.goPoint = pl.goTarget;
                    pl.ResetLastStaticAnim();
                }
            }

            foreach (BasePlayer pl in team.friends)
            {
                // Keepers, sliding or rising players and anyone still more than 0.25 from their
                // target are skipped this frame.
                if (pl.isMainPos(MainPos.G) || pl.IsPlaying(Anim.kayma) || pl.IsPlaying(Anim.kalkma) || pl.goDistance > 0.25f)
                {
                    continue;
                }

                // The lastStaticAnim check keeps each player from restarting the once-played
                // animation every frame; FirstPlayer gets a different animation from the rest.
                if (pl.lastStaticAnim != Anim.uzuntu_1 && pl.lastStaticAnim != Anim.uzuntu_3 && pl.lastStaticAnim != Anim.d2_uzuntu_1 && pl.lastStaticAnim != Anim.d2_uzuntu_2)
                {
                    pl.SetDeltaVel(0.0f);
                    pl.tactic.goPoint = pl.tactic.syncCoord;

                    if (team.FirstPlayer() == pl)
                    {
                        pl.BeginStaticAnim(AnimMode.once, Game.is3D ? Anim.uzuntu_1 : Anim.d2_uzuntu_1);
                    }
                    else
                    {
                        pl.BeginStaticAnim(AnimMode.once, Game.is3D ? Anim.uzuntu_3 : Anim.d2_uzuntu_2);
                    }
                }
            }

            BasePlayer gk = team.goalkeeper;
            // The keeper plays his own animation only when not jumping, not already animating and
            // not having played it, and he steps 2 along vector.front.
            if (!team.gkc.isJumping && gk.staticAnim == Anim.none && gk.lastStaticAnim != Anim.uzuntu_k && gk.lastStaticAnim != Anim.d2_uzuntu_1)
            {
                gk.SetDeltaVel(0.0f);
                gk.tactic.goPoint = gk.position2d + vector.front * 2.0f;
                gk.BeginStaticAnim(AnimMode.once, Game.is3D ? Anim.uzuntu_k : Anim.d2_uzuntu_1);
            }
        }
        else if (state == GameState.HalfTime || state == GameState.FullTime || state == GameState.ExtraTime)
        {
            // Once per period end, every player is sent to (0, -50) after RandomWaitPlayers with a
            // 0.5 to 3 range.
            if (_lastState != state)
            {
                _lastState = state;
                
                team.RandomWaitPlayers(0.5f, 3.00f, false, ball.owner);
                Vector2 point = new Vector2(0, -50.0f);
                foreach (BasePlayer pl in team.friends)
                {
                    pl.tactic.duty = Dutys.goPoint;
                    pl.tactic.goPoint = point;
                }
            }
        }
    }




    /// <summary>
    /// Bu metodun sonucunda oyunculara göre tactic.duty ayarlanmış olur...
    /// </summary>
    private void DefinePressPlayers()
    {
        //  Baski yapicak oyunculari seç...
        if (_press.rival == ball.owner && _press.rival.speed < 2.0f)
        {
            // rivalWaitTime grows only while the same rival keeps the ball at a speed under 2; a
            // new owner or a faster rival resets it to zero.
            _press.rivalWaitTime += team.deltaTime;
        }
        else
        {
            _press.rival = ball.owner;
            _press.rivalWaitTime = 0.0f;
        }

        // press:distance belirle...
        if (Game.mode != GameMode.multiPlayer && Settings.gameLevel == GameLevel.hard && !team.isUserControlActive())
        {
            if (_press.rival.pd.goalDist < 15.0f)
            {
                _press.distance = 1.0f;
            }
            else if (_press.rival.pd.goalDist < 22.0f)
            {
                _press.distance = 2.0f;
            }
            else if (_press.rival.pd.areaLevel > 5)
            {
                _press.distance = 7.0f;
            }
            else if (_press.rival.pd.areaLevel > 3)
            {
                _press.distance = 5.0f;
            }
            else
            {
                _press.distance = 4.0f;
            }

            if (_press.rivalWaitTime > 2.0f)
            {
                _press.distance = 0.5f;
            }
        }
        else
        {
            if (_press.rival.pd.goalDist < 15.0f)
            {
                _press.distance = 1.0f;
            }
            else if (_press.rival.pd.goalDist < 18.0f)
            {
                _press.distance = 2.0f;
            }
            else if (_press.rival.pd.areaLevel > 5)
            {
                _press.distance = 9.0f;
            }
            else if (_press.rival.pd.areaLevel > 3)
            {
                _press.distance = 7.0f;
            }
            else
            {
                _press.distance = 5.0f;
            }

            if (_press.rivalWaitTime > 3.0f)
            {
                _press.distance = 0.5f;
            }
        }


        // A rival moving faster than 3 is never pressed closer than 3, which overrides the 0.5
        // close-in.
        if (_press.distance < 3.0f && _press.rival.speed > 3.0f)
        {
            _press.distance = 3.0f;
        }

        // press direction belirle...

        if (_press.rival.pd.areaLevel < 3)
        {
            _press.direction = _press.rival.pd.goalDirection;
        }
        else
        {
            _press.direction = vector.back;
        }

        // press area belirle...
        _press.area.eyePoint = _press.rival.position2d;
        _press.area.eyeWidth = 3.0f;
        _press.area.targetPoint = _press.rival.position2d + (_press.direction * 10.0f);
        _press.area.targetWidth = 6.0f;

        // Under user or network control the presser comes from the UI controller. When the ball is
        // loose that player gets goBall and the method returns early, so the press target keeps
        // last frame's value.
        if (team.isUserControlActive() || team.isNetworkControlActive())
        {
            if (team.isUserControlActive())
            {
                _press.activePlayer = UIController.current.pressPlayer;
            }
            else if (team.isNetworkControlActive())
            {
                _press.activePlayer = UIController2.current.pressPlayer;
            }

            if (_press.activePlayer != null && ball.isUnowned)
            {
                _press.activePlayer.tactic.duty = Dutys.goBall;
                return;
            }
        }
        else
        {
            // press active player secimi...    
            if (_press.activePlayer == null || !_press.area.InArea(_press.activePlayer.position2d))
            {
                // ArrangePlayers is called for a point 5 along the press direction with the keeper
                // passed; the first returned player inside the press area becomes the presser,
                // else the first in the list.
                Vector2 presspoint = _press.rival.position2d + (_press.direction * 5.0f);
                List<BasePlayer> list = team.ArrangePlayers(presspoint, team.goalkeeper);
                _press.activePlayer = null;
                foreach (BasePlayer pl in list)
                {
                    if (_press.area.InArea(pl.position2d))
                    {
                        _press.activePlayer = pl;
                        break;
                    }
                }
                if (_press.activePlayer == null)
                {
                    _press.activePlayer = list[0];
                }
            }
        }

        if (_press.activePlayer != null)
        {
            _press.activePlayer.tactic.duty = Dutys.makePress;
        }

        // Example: distance 3 and direction (0, -1) put the target 3 below the rival's position.
        _press.target = _press.rival.position2d + (_press.direction * _press.distance);
    }


    /// <summary>
    /// Pulls the first central midfielder in sync order 30% of the way toward the attack point and
    /// the first centre forward 25%, by editing syncCoord directly. Example: a midfielder 20 away
    /// moves 6 closer.
    /// </summary>
    private void DefineZonePressPlayers()
    {        
        List<BasePlayer> list = team.ArrangePlayersAsSync(pm.attackPD.coord);

        foreach (BasePlayer pl in list)
        {
            if (pl.isTacticPos(TacticPos.MC) || pl.isTacticPos(TacticPos.DMC) || pl.isTacticPos(TacticPos.AMC))
            {
                float distFactor = (Vector2.Distance(pm.attackPD.coord, pl.tactic.syncCoord) * 3.0f) / 10.0f;
                pl.tactic.syncCoord += (Geom.Normalize(pm.attackPD.coord - pl.tactic.syncCoord) * distFactor);
                break;
            }
        }

        foreach (BasePlayer pl in list)
        {
            if (pl.isTacticPos(TacticPos.FC))
            {
                float distFactor = (Vector2.Distance(pm.attackPD.coord, pl.tactic.syncCoord) * 2.5f) / 10.0f;
                pl.tactic.syncCoord += (Geom.Normalize(pm.attackPD.coord - pl.tactic.syncCoord) * distFactor);
                break;
            }
        }
    }


    /// <summary>
    /// Skips while the last slider is still jumping and controlling. Otherwise it takes the first
    /// non-keeper for which Geom.PointDir returns GD.frontL or GD.frontR against the ball's path,
    /// and whose closest path point lies within 4 of the ball and 3 of the player. That player
    /// turns to the point and slides 3 ahead.
    /// </summary>
    private void DefineSlidePlayer()
    {
        if (_sliderPlayer != null && _sliderPlayer.isJumpAndBallControlling)
        {
            return;
        }

        foreach (BasePlayer player in team.friends)
        {
            if (player == team.goalkeeper)
            {
                continue;
            }
            GD userPointDir = Geom.PointDir(player.position2d, ball.position2d, ball.shotInf.shotDirection, 2.0f, 1.0f);
            Vector2 lookPoint = Geom.PointLineClosest(player.position2d, ball.position2d, ball.shotInf.shotDirection);
            if (userPointDir == GD.frontL || userPointDir == GD.frontR)
            {
                if (Vector2.Distance(lookPoint, ball.position2d) < 4.0f && Vector2.Distance(lookPoint, player.position2d) < 3.0f)
                {
                    player.LookAt(lookPoint);
                    Vector2 point2 = player.position2d + (player.lookDirection2d * 3.0f);
                    player.MakeJumpAction(point2, Game.is3D ? Anim.kayma_1 : Anim.d2_kayma, 1.25f, false);
                    // Stored so Loop can run one foul check if the slide reaches the rival who
                    // gets the ball.
                    _sliderPlayer = player;
                    team.WriteLog("Topa Kaydı : " + player.data.per.name);
                    break;
                }
            }
        }
    }



    /// <summary>
    /// Two passes. From attackPD.areaLevel 3 up, a central midfielder with rivals on his path steps
    /// 8 toward a wing, and blocked central middle-group players move 6 forward if that spot is
    /// clear. Below areaLevel 5, one fullback on the invWingSide side goes to a point beside and
    /// behind the attack point. Only players on positioning are moved.
    /// </summary>
    private void DefineEscapePlayers()
    {
        Region region = new Region();

        // coord a baskı yapan önde çıkmaya çalışan sahipsiz toplar...
        if (pm.attackPD.areaLevel > 2)
        {
            BasePlayer pl = null;            
            List<BasePlayer> list = team.ArrangePlayersAsSync(pm.attackPD.coord, pm.attackPD.player);
            foreach (BasePlayer player in list)
            {
                if (player.isTacticPos(TacticPos.MC) || player.isTacticPos(TacticPos.DMC) || player.isTacticPos(TacticPos.AMC))
                {
                    pl = player;
                    break;
                }
            }

            if (pl != null && pl.tactic.duty == Dutys.positioning)
            {
                region.width = 5.0f;
                region.start = pl.tactic.syncCoord;
                region.stop = pm.attackPD.coord;

                Vector2 wingpoint = vector.left;
                // wingpoint starts as vector.left and flips to vector.right when PointDirection,
                // judged from the origin along vector.front, reports the sync coordinate on the
                // right.
                GD dir = Geom.PointDirection(pl.tactic.syncCoord, Vector2.zero, vector.front, 1.0f);
                if (Geom.isRightDirection(dir))
                {
                    wingpoint = vector.right;
                }

                if (team.ScanRivals(region))
                {
                    Vector2 point2 = pl.tactic.syncCoord + (wingpoint * 8.0f);
                    pl.tactic.duty = Dutys.goPoint;
                    pl.tactic.goPoint = point2;
                }
            }


            foreach (BasePlayer player in team.mGroup.CPlayers)
            {
                Vector2 vec1 = Geom.Normalize(pm.attackPD.coord - player.tactic.syncCoord);
                region.width = 5.0f;
                region.start = player.tactic.syncCoord;
                region.stop = region.start + (vec1 * 8.0f);
                // The first scan checks an 8-long, 5-wide path from the sync spot toward the
                // attack point; the player moves only if the path from the forward spot, 4 wide,
                // is free.
                if (player.tactic.duty == Dutys.positioning && team.ScanRivals(region))
                {
                    Vector2 point2 = player.tactic.syncCoord + (vector.front * 6.0f);
                    vec1 = Geom.Normalize(pm.attackPD.coord - point2);
                    region.width = 4.0f;
                    region.start = point2;
                    region.stop = region.start + (vec1 * 8.0f);
                    if (!team.ScanRivals(region))
                    {
                        player.tactic.duty = Dutys.goPoint;
                        player.tactic.goPoint = point2;
                    }
                }
            }
        }

        // Topları taşıdığı bölgelere yakın kanatlardan tarayıp asılsızları koy...
        if (pm.attackPD.areaLevel < 5)
        {
            WingSide wSide = pm.attackPD.invWingSide;
            if (team.dGroup.LPlayer != null)
            {
                if (wSide == WingSide.leftOut || wSide == WingSide.leftIn || wSide == WingSide.middleLeft)
                {
                    BasePlayer pl = team.dGroup.LPlayer;
                    Vector2 point = pm.attackPD.coord;
                    // leftOut shifts the point 10 along vector.right; leftIn and middleLeft shift
                    // it 10 along vector.left.
                    if (wSide == WingSide.leftOut)
                    {
                        point += vector.right * 10.0f;
                    }
                    else
                    {
                        point += vector.left * 10.0f;
                    }

                    // At areaLevel 0 the point drops 10 back; at higher levels only 2.
                    if (pm.attackPD.areaLevel > 0)
                    {
                        point += vector.back * 2.0f;
                    }
                    else
                    {
                        point += vector.back * 10.0f;
                    }

                    Geom.ApplyLimit(ref point, 55, 30);
                    if (pl.tactic.duty == Dutys.positioning)
                    {
                        pl.tactic.duty = Dutys.goPoint;
                        pl.tactic.goPoint = point;
                    }
                    // Once the left side matches, the method returns, so the right fullback is not
                    // considered even if the left back kept another duty.
                    return;
                }
            }

            if (team.dGroup.RPlayer != null)
            {
                if (wSide == WingSide.rightOut || wSide == WingSide.rightIn || wSide == WingSide.middleRight)
                {
                    BasePlayer pl = team.dGroup.RPlayer;
                    Vector2 point = pm.attackPD.coord;
                    if (wSide == WingSide.rightOut)
                    {
                        point += vector.left * 10.0f;
                    }
                    else
                    {
                        point += vector.right * 10.0f;
                    }
                    
                    if (pm.attackPD.areaLevel > 0)
                    {
                        point += vector.back * 2.0f;
                    }
                    else
                    {
                        point += vector.back * 10.0f;
                    }
                    
                    Geom.ApplyLimit(ref point, 55, 30);
                    if (pl.tactic.duty == Dutys.positioning)
                    {
                        pl.tactic.duty = Dutys.goPoint;
                        pl.tactic.goPoint = point;
                    }
                }
            }
        }

    }


    // sut doğrultusundaki yanından geçen adama vur oyuncu asılmaz...
    private void DefineGoPassPlayer()
    {
        // Expects shotInf.targetPlayer to be set for our passes. If the target is behind the ball
        // along its direction, or the ball has slowed below 3, the pass becomes a random shot, so
        // the next Loop treats it as a loose ball for DefineGoBallPlayer.
        BasePlayer pl = ball.shotInf.targetPlayer;
        pl.tactic.duty = Dutys.goPass;

        GD plDir = Geom.PointDirection(pl.position2d, ball.position2d, ball.shotInf.shotDirection, 4.0f);
        if (Geom.isBackDirection(plDir) || ball.speed < 3.0f)
        {
            ball.shotInf.shotType = ShotType.randomShot;
        }
    }

    private void DefineGoBallPlayer()
    {
        // Aims 0.15 × speed ahead along the shot direction: speed 10 along (1, 0) puts the point
        // 1.5 ahead. A long ball higher than 0.5 uses its fall point instead.
        Vector2 ballpoint = ball.position2d + (ball.shotInf.shotDirection * ball.speed * 0.15f);
        if (ball.shotInf.longShot && ball.height > 0.5f)
        {
            ballpoint = ball.shotInf.fallPoint;
        }
        // The keeper is passed to ArrangePlayers unless our own pass targets him, in which case
        // null is passed.
        BasePlayer ex = team.goalkeeper;
        if (team.isBallOwnerOur && ball.shotInf.targetPlayer == team.goalkeeper)
        {
            ex = null;
        }
        List<BasePlayer> list = team.ArrangePlayers(ballpoint, ex);
        // The chosen player's goBall duty lasts only this frame; Loop chooses again on the next
        // one.
        list[0].tactic.duty = Dutys.goBall;
        _goBallPlayer = list[0];
    }

    /// <summary>
    /// When ball.owner.rivalGoalXDistance is under 30, the window is 6 wide from 3 behind to 9
    /// ahead of the ball; otherwise it is 4 wide from 2 behind to 6 ahead. The first player in
    /// ArrangePlayers order inside it gets goBall; if none is inside, nobody does.
    /// </summary>
    private void DefineGoRivalPassPlayer()
    {
        Vector2 ballpoint = ball.position2d;
        Region region;
        region = new Region();

        List<BasePlayer> list = team.ArrangePlayers(ballpoint, team.goalkeeper);
        if (ball.owner.rivalGoalXDistance < 30.0f)
        {
            region.width = 6.0f;
            region.start = ballpoint - (ball.shotInf.shotDirection * 3.0f);
            region.stop = ballpoint + (ball.shotInf.shotDirection * 9.0f);
        }
        else
        {
            region.width = 4.0f;
            region.start = ballpoint - (ball.shotInf.shotDirection * 2.0f);
            region.stop = ballpoint + (ball.shotInf.shotDirection * 6.0f);
        }
        foreach (BasePlayer pl in list)
        {
            if (region.Contains(pl.position2d))
            {
                pl.tactic.duty = Dutys.goBall;
                _goBallPlayer = pl;
                break;
            }
        }
    }




    /// <summary>
    /// The keeper goes for a loose ball in the shot area only if no other teammate stands in the
    /// 6-wide strip from the ball to goal centre and he is among the first three players
    /// ArrangePlayers returns.
    /// </summary>
    private void GKBallTracing()
    {
        BasePlayer pl = team.goalkeeper;
        List<BasePlayer> list = team.ArrangePlayers(ball.position2d);
        Region region;
        region.start = ball.position2d;
        region.stop = zone.goalCentre;
        region.width = 6.0f;
        if (!team.ScanFriends(region, pl))
        {
            if (pl == list[0] || pl == list[1] || pl == list[2])
            {
                pl.tactic.duty = Dutys.goBall;
            }
        }
    }


    /// <summary>
    /// Scans for rivals within 1 of the fall point; with none there, the keeper claims the ball.
    /// </summary>
    private void GKAirBallTracing()
    {
        BasePlayer pl = team.goalkeeper;
        if (!team.ScanRivals(ball.shotInf.fallPoint, 1.0f))
        {
            pl.tactic.duty = Dutys.goBall;
        }
    }


    /// <summary>
    /// When pm.myGoalDist is under 20 and goalWingDist under 9, the keeper presses if no other
    /// teammate is in the 18-wide strip running 18 along vector.back from the ball.
    /// </summary>
    private void GKAbandonGoal()
    {
        BasePlayer pl = team.goalkeeper;

        if (pm.myGoalDist < 20.0f && pm.goalWingDist < 9.0f)
        {
            Region region;
            region = new Region();
            region.width = 18.0f;
            region.start = ball.position2d;
            region.stop = region.start + (vector.back * 18.00f);
            if (!team.ScanFriends(region, pl))
            {
                pl.tactic.duty = Dutys.makePress;
            }
        }
    }


    /// <summary>
    /// Wall size by distance from goal: over 30 gives 1, over 24 gives 2, over 18 gives 3,
    /// otherwise 4. Forwards fill first up to barragecount, then ML or MR, then DL or DR, each in
    /// ArrangePlayersAsTactic order. The list may end shorter than count.
    /// </summary>
    private void DefineBarragePlayers()
    {
        int count = 0;
        float dist = Vector2.Distance(zone.goalCentre, lastEvent.usePoint);
        if (dist > 30.0f)
        {
            count = 1;
        }
        else if (dist > 24.0f)
        {
            count = 2;
        }
        else if (dist > 18.0f)
        {
            count = 3;
        }
        else
        {
            count = 4;
        }

        List<BasePlayer> list = new List<BasePlayer>();
        List<BasePlayer> temp = team.ArrangePlayersAsTactic(lastEvent.usePoint, team.goalkeeper);

        int barragecount = 0;
        // barragecount is 2 when the wall has more than one member and the forward group has more
        // than 2 players, 1 when it has more than 1, else 0.
        if (count > 1 && team.fGroup.Players.Count > 2)
        {
            barragecount = 2;
        }
        else if (team.fGroup.Players.Count > 1)
        {
            barragecount = 1;
        }

        if (barragecount > 0)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i].tactic.mainPosition == MainPos.F)
                {
                    list.Add(temp[i]);
                }
                if (list.Count >= count || list.Count >= barragecount)
                {
                    break;
                }
            }
        }

        if (list.Count < count)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                TacticPos pos = temp[i].tactic.position;
                if (pos == TacticPos.ML || pos == TacticPos.MR)
                {
                    list.Add(temp[i]);
                }
                if (list.Count >= count)
                {
                    break;
                }
            }
        }

        if (list.Count < count)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                TacticPos pos = temp[i].tactic.position;
                if (pos == TacticPos.DL || pos == TacticPos.DR)
                {
                    list.Add(temp[i]);
                }
                if (list.Count >= count)
                {
                    break;
                }
            }
        }

        // The wall centre is 9.5 from the ball toward goal. point1 is set back by (count − 1) ×
        // 0.6 and rotated 90° about the centre, so members step 0.6 toward it. Example: count 4
        // gives offsets 1.8, 1.2, 0.6 and 0 from the centre.
        float distSpace = (count - 1) * 0.6f;
        Vector2 dir = Geom.Normalize(zone.goalCentre - lastEvent.usePoint);
        Vector2 point = lastEvent.usePoint + (dir * 9.5f);
        Vector2 point1 = point - (dir * distSpace);
        Geom.RotatePoint(ref point1, point, 90.0f);


        Vector2 vnorm = Geom.Normalize(point - point1);
        for (int i = 0; i < list.Count; i++)
        {
            BasePlayer pl = list[i];
            pl.tactic.sysDuty = SysDutys.makeBaraj;
            pl.tactic.dutyPoint = point1;
            point1 += (vnorm * 0.6f);
        }
    }


    /// <summary>
    /// Skips keepers and wall members. Each other player who has arrived (goDistance under 0.25)
    /// with a sync spot within radius of spot gets a random point up to maxDist from that sync
    /// spot, passed through GetRegionOutPoint for the event region. Because it runs every frame,
    /// players re-jitter each time they arrive.
    /// </summary>
    private void DynamicPositioning(Vector2 spot, float radius, float maxDist)
    {
        foreach (BasePlayer pl in team.friends)
        {
            if (pl.isGkPlayer || pl.tactic.sysDuty == SysDutys.makeBaraj)
            {
                continue;
            }
            if (pl.goDistance < 0.25f && Vector2.Distance(pl.tactic.syncCoord, spot) < radius)
            {
                Vector2 target = Geom.MakeRandomPoint(pl.tactic.syncCoord, 0, maxDist, team.random);
                pl.tactic.duty = Dutys.goPoint;
                pl.tactic.goPoint = GetRegionOutPoint(target, lastEvent.useRegion);
            }
        }
    }


    /// <summary>
    /// A point inside the region is replaced by MovePoint from the region's closest point toward it
    /// by half the region width; a point outside is returned unchanged.
    /// </summary>
    private Vector2 GetRegionOutPoint(Vector2 point, Region region)
    {
        Vector2 target = point;
        if (region.Contains(target))
        {
            target = Geom.MovePoint(region.GetClosest(target), target, region.width / 2.0f);
        }
        return target;
    }


    /// <summary>
    /// Starts from MovePoint with distance −3 from the event point toward the player's rival goal
    /// centre. It then rotates that point about the event point by −45° for a right-footed taker
    /// and +45° for a left-footed one; any other foot value leaves it unrotated.
    /// </summary>
    private Vector2 GetShotPointAsFoot(BasePlayer player)
    {
        Vector2 shotPoint = Geom.MovePoint(system.lastEvent.usePoint, player.rivalZone.goalCentre, -3.0f);

        if (player.tactic.shotFoot == Foots.R)
        {
            Geom.RotatePoint(ref shotPoint, system.lastEvent.usePoint, -45.0f);
        }
        else if (player.tactic.shotFoot == Foots.L)
        {
            Geom.RotatePoint(ref shotPoint, system.lastEvent.usePoint, 45.0f);
        }
        return shotPoint;
    }


    /// <summary>
    /// Forward-group players are removed from the sync-ordered candidates and the first one left
    /// takes the throw, so at least one must remain. The duty point is the event point clamped to
    /// 52 by 33.
    /// </summary>
    public void DefineTancUser()
    {
        Vector2 point = lastEvent.usePoint;
        List<BasePlayer> list = team.ArrangePlayersAsSync(point, team.goalkeeper);
        for (int i = 0; i < team.fGroup.Players.Count; i++)
        {
            list.Remove(team.fGroup.Players[i]);
        }

        BasePlayer player = list[0];
        player.ballAction = BallAction.none;
        player.tactic.sysDuty = SysDutys.useTanc;
        player.tactic.dutyPoint = Geom.ApplyLimit(point, 52.0f, 33.0f);
        ChangeBallOwner(player, true);
    }

    /// <summary>
    /// Always the keeper: he waits 2, and his duty point lies 3 along his vector.back from the
    /// event point.
    /// </summary>
    public void DefineOutUser()
    {
        BasePlayer gk = team.goalkeeper;

        gk.Wait(2.0f);
        gk.ballAction = BallAction.none;
        gk.tactic.sysDuty = SysDutys.useOut;
        gk.tactic.dutyPoint = system.lastEvent.usePoint + (gk.vector.back * 3.0f);
        ChangeBallOwner(gk, true);
    }

    /// <summary>
    /// Picked like the throw taker, with forwards removed; the duty point depends on the taker's
    /// shot foot.
    /// </summary>
    public void DefineCornerUser()
    {
        Vector2 point = system.lastEvent.usePoint;
        List<BasePlayer> list = team.ArrangePlayersAsSync(point, team.goalkeeper);
        for (int i = 0; i < team.fGroup.Players.Count; i++)
        {
            list.Remove(team.fGroup.Players[i]);
        }

        BasePlayer player = list[0];
        player.tactic.sysDuty = SysDutys.useCorner;
        player.tactic.dutyPoint = GetShotPointAsFoot(player);
        ChangeBallOwner(player, true);
    }

    /// <summary>
    /// The keeper is picked first when the point lies in zone.targetArea. The tactic's freekickUser
    /// overrides that for a free kick within 35 of the rival goal, if still among friends.
    /// Otherwise the first non-forward in sync order takes it.
    /// </summary>
    public void DefineFreekickUser()
    {
        BasePlayer player = null;
        Vector2 point = system.lastEvent.usePoint;
        if (zone.targetArea.InArea(point))
        {
            player = team.goalkeeper;
        }
        if (gameState == GameState.Freekick && Vector2.Distance(rivalZone.goalCentre, point) < 35.0f
            && team.tactics.freekickUser != null && team.friends.Contains(team.tactics.freekickUser.obj))
        {
            player = team.tactics.freekickUser.obj;
        }

        if (player == null)
        {
            List<BasePlayer> list = team.ArrangePlayersAsSync(point, team.goalkeeper);
            foreach (BasePlayer pl in list)
            {
                if (pl.tactic.mainPosition != MainPos.F)
                {
                    player = pl;
                    break;
                }
            }
        }

        player.Wait(2.0f);
        player.ballAction = BallAction.none;
        player.tactic.sysDuty = SysDutys.useFreekick;
        player.tactic.dutyPoint = GetShotPointAsFoot(player);
        ChangeBallOwner(player, true);
    }

    /// <summary>
    /// Uses the tactic's penaltyUser if still among friends, otherwise the first player
    /// ArrangePlayersAsSync returns for the rival penalty spot.
    /// </summary>
    public void DefinePenaltyUser()
    {
        BasePlayer player = null;
        if (team.tactics.penaltyUser != null && team.friends.Contains(team.tactics.penaltyUser.obj))
        {
            player = team.tactics.penaltyUser.obj;
        }
        else
        {
            player = team.ArrangePlayersAsSync(rivalZone.penaltySpot)[0];
        }
        player.Wait(2.0f);
        player.tactic.sysDuty = SysDutys.usePenalty;
        player.tactic.dutyPoint = GetShotPointAsFoot(player);
        ChangeBallOwner(player, true);
    }


    /// <summary>
    /// Kickoff setup. With useCentre, the first two tactic-ordered players for a point 2 right of
    /// the rival goal centre take the kick. The ball is stopped and made kinematic on the centre
    /// spot; p1 stands 0.5 right of it, p2 2 left. With applyCoord, players are placed directly
    /// instead of walking.
    /// </summary>
    public void MakeCentre(bool useCentre, bool applyCoord)
    {
        if (useCentre)
        {
            List<BasePlayer> list = team.ArrangePlayersAsTactic(rivalZone.goalCentre + (vector.right * 2.0f));
            BasePlayer p1 = list[0];
            BasePlayer p2 = list[1];
            ChangeBallOwner(p1, true);

            ball.Stop();
            ball.ResetHeight();
            ball.position2d = zone.centreSpot;
            // Kinematic keeps physics from moving the ball until the kick.
            ball.GetComponent<Rigidbody>().isKinematic = true;

            p1.tactic.sysDuty = SysDutys.useCentre;
            p2.tactic.sysDuty = SysDutys.useCentre2;
            p1.tactic.goPoint = zone.centreSpot + (vector.right * 0.5f);
            p2.tactic.goPoint = zone.centreSpot + (vector.left * 2.0f);

            if (applyCoord)
            {
                p1.Wait(4.0f);
                p1.position2d = p1.tactic.goPoint;
                p1.LookAt(p2.tactic.goPoint);
                p1.BeginStaticAnim(AnimMode.onceWait, Game.is3D ? Anim.from_hand_sinyal_1 : Anim.d2_topu_bekle_1);
                p2.position2d = p2.tactic.goPoint;
                p2.LookAt(p1.tactic.goPoint);
                p2.BeginStaticAnim(AnimMode.loop, Game.is3D ? Anim.sinyal_bekle_1 : Anim.d2_sinyal_bekle_1);
            }
        }

        // pm.Loop runs before the syncCoord values below are read.
        pm.Loop();
        foreach (BasePlayer pl in team.friends)
        {
            if (pl.tactic.sysDuty == SysDutys.useCentre || pl.tactic.sysDuty == SysDutys.useCentre2)
            {
                continue;
            }

            pl.tactic.duty = Dutys.goPoint;
            pl.tactic.goPoint = pl.tactic.syncCoord;

            if (!pl.isMainPos(MainPos.G) && !pl.isMainPos(MainPos.D))
            {
                if (pl.isTacticPos(TacticPos.DMC) || pl.isTacticPos(TacticPos.MC) || pl.isTacticPos(TacticPos.AMC) || pl.isTacticPos(TacticPos.FC))
                {
                    // Central midfielders and forwards take the x of vector.back × 9 and are then
                    // placed 9 from the origin along that direction by MovePoint; other
                    // non-defenders take the x of vector.back × 0.5.
                    pl.tactic.goPoint.x = (vector.back * 9.0f).x;
                    pl.tactic.goPoint = Geom.MovePoint(Vector2.zero, pl.tactic.goPoint, 9.0f);
                }
                else
                {
                    pl.tactic.goPoint.x = (vector.back * 0.5f).x;
                }
            }

            if (applyCoord)
            {
                pl.position2d = pl.tactic.goPoint;
                pl.LookAt(zone.centreSpot);
                pl.EndStaticAnim();
            }
        }


        // Any pair closer than 1.4 moves p1 1.5 along vector.back. Later checks use the updated
        // points, so one player can be moved more than once.
        List<BasePlayer> players = team.ArrangePlayersAsTactic(zone.goalCentre);
        foreach (BasePlayer p1 in players)
        {
            foreach (BasePlayer p2 in players)
            {
                if (p1 != p2 && Vector2.Distance(p1.tactic.goPoint, p2.tactic.goPoint) < 1.4f)
                {
                    p1.tactic.goPoint = p1.tactic.goPoint + (vector.back * 1.5f);
                    if (applyCoord)
                    {
                        p1.position2d = p1.tactic.goPoint;
                    }
                }
            }
        }
    }


    /// <summary>
    /// With resetControls, shot, dribble and hand-hold flags are cleared after SetOwner, so the new
    /// owner starts the restart without carrying the previous control state.
    /// </summary>
    private void ChangeBallOwner(BasePlayer player, bool resetControls)
    {
        ball.SetOwner(player);
        if (resetControls)
        {
            player.ballControl.isShotOk = false;
            player.ballControl.isDribbling = false;
            player.ballControl.isHandHold = false;
        }
    }
}
