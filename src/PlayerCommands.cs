/*
 * Drives one player step by step. Loop first fires a trigger left from a wait, resets per-restart
 * state when the event or game state changes, judges a running tackle and pins the ball for a
 * set-piece taker. It then hands control to SetPieceLoop, OwnerLoop or DutyLoop. Every kick goes
 * through DoBallShot, which stores the kick as pending; Kick performs it at once if the player has
 * the ball, otherwise RunUp brings him to the ball first. The ball events from PlayerController
 * (OnBallControl, OnBallShot) move ownership, fill shotInf and the team stats, and after a restart
 * kick set the flag that lets CheckContinue resume play.
 */
using UnityEngine;

// Each step carries out the player's duty (DutyManager) and what UIController/UIController2 ask for;
// keeps the ball's shot info and the team statistics on every touch.
public class PlayerCommands : BasePlayerCommands
{
    // bekleyen vurus: duran topta oyuncu once topa kosar, sonra vurur...
    bool _shotPending;
    /// <summary>
    /// Target, speed, launch angle, type and receiver of the pending kick, filled by DoBallShot and
    /// read by RunUp and Kick; the receiver is null unless the type is a pass.
    /// </summary>
    Vector2 _shotTarget;
    float _shotSpeed;
    float _shotAngle;
    ShotType _shotType;
    BasePlayer _shotPlayer;

    /// <summary>
    /// Set by OnBallShot when a restart kick is taken; CheckContinue then resumes play, and
    /// _kickTime caps that wait at 1 s.
    /// </summary>
    bool _continuePending;
    float _kickTime;

    /// <summary>
    /// The event and state seen on the last step; when either changes, Loop clears the spot, key
    /// and pending-kick state so a new restart starts fresh.
    /// </summary>
    EventInfo _event;
    GameState _eventState;
    /// <summary>
    /// _atSpot turns true once the taker reaches his restart spot; _readyTime is the earliest time
    /// he may kick from there.
    /// </summary>
    bool _atSpot;
    float _readyTime;
    /// <summary>
    /// _userKey keeps the last non-none key the human charged at a restart, so it can be fired on
    /// release.
    /// </summary>
    JKey _userKey;
    bool _waitingUserKey;

    /// <summary>
    /// _nextDecision is when OwnerLoop may next run Decide; _holdTime is when the keeper took the
    /// ball in his hands.
    /// </summary>
    float _nextDecision;
    float _holdTime;
    /// <summary>
    /// The one-touch roll is redone only when shotInf.shotTime changes, so each incoming ball is
    /// judged once however many steps the player spends near it.
    /// </summary>
    float _oneTouchTime = -1;
    bool _oneTouch;

    /// <summary>
    /// _tackleRival is the carrier of the current tackle until the jump ends; _tackleChecked blocks
    /// a second foul check on it; _nextTackleTime spaces tackle attempts.
    /// </summary>
    BasePlayer _tackleRival;
    bool _tackleChecked;
    float _nextTackleTime;

    public PlayerCommands(BasePlayer player) : base(player)
    {
    }

    // True while the set-piece taker of an automatic-control user waits (3 s) for the click that StartRunAndShot brings.
    public bool waitingUserKey { get { return _waitingUserKey; } }

    #region Loop

    /// <summary>
    /// The order matters. Play is resumed and the trigger fired first, then come the event reset,
    /// the tackle check and ball placement, and only then new commands. Those are skipped while the
    /// player waits or a ball control is running.
    /// </summary>
    public void Loop()
    {
        if (_continuePending) CheckContinue();

        // Wait bitince verilen tetik bir kere calisir...
        if (!own.isWaiting && own.trigger != null)
        {
            // The trigger is cleared before it is called, so a trigger that sets a new one keeps
            // it.
            NotifyEvent trigger = own.trigger;
            own.trigger = null;
            trigger();
        }

        // lastEvent is compared by reference, so a new event is caught even when the state
        // repeats, for example two corners in a row.
        if (_event != lastEvent || _eventState != gameState)
        {
            _event = lastEvent;
            _eventState = gameState;
            _atSpot = false;
            _userKey = JKey.none;
            _waitingUserKey = false;
            _shotPending = false;
        }

        if (_tackleRival != null) CheckTackle();

        // A set piece needs both a stopped game and a system duty; a player with SysDutys.none
        // keeps his normal duty during a stoppage.
        bool setPiece = gameState != GameState.Continue && tactic.sysDuty != SysDutys.none;
        // The taker pins the ball to the event point on every step until his kick is taken; a ball
        // held in hand is not moved.
        if (setPiece && IsTaker() && !_continuePending && !own.isBallHandHold) PlaceBall();

        // Bekleyen ya da top kontrolu/vurusu suren oyuncuya yeni komut verilmez; "after" olaylari
        // da once PlayerController.Loop'ta calismali.
        if (own.isWaiting || bc.type != BallControlType.none) return;

        // OwnerLoop runs only in open play for the carrier who dribbles or holds the ball;
        // everyone else goes to DutyLoop, which also drops any pending kick.
        if (setPiece) SetPieceLoop();
        else if (team.isGameContinue && ball.owner == own && (own.isBallDribbling || own.isBallHandHold)) OwnerLoop();
        else
        {
            _shotPending = false;
            DutyLoop();
        }
    }

    /// <summary>
    /// goBall and goPass both chase the ball; positioning and any other duty go to the tactical
    /// sync coordinate.
    /// </summary>
    void DutyLoop()
    {
        switch (tactic.duty)
        {
            case Dutys.goPoint:
                MoveTo(tactic.goPoint);
                break;
            case Dutys.goBall:
            case Dutys.goPass:
                GoBall();
                break;
            case Dutys.makePress:
                MakePress();
                break;
            default:
                MoveTo(tactic.syncCoord);
                break;
        }
    }

    void MoveTo(Vector2 point)
    {
        // Only positioning players are kept off the ball during a stoppage; goPoint runners are
        // not.
        if (!team.isGameContinue && tactic.duty == Dutys.positioning) KeepOff(ref point);
        // He keeps looking at the ball while he moves, at a speed chosen from how far the point
        // is.
        own.UpdateTargets(point, ball.position2d, 1f, RunSpeed(own.Distance(point)));
    }

    // At a restart of the other team a positioning point keeps 9.2 from the ball (2 at a throw-in).
    void KeepOff(ref Vector2 point)
    {
        // No keep-off applies to keepers, to the restarting team, when no team restarts, or to
        // restarts other than the kick states and throw-ins.
        if (own.isGkPlayer || lastEvent.userTeam == null || lastEvent.userTeam == team || (!IsKickState() && gameState != GameState.Tanc)) return;
        float distance = gameState == GameState.Tanc ? 2f : 9.2f;
        Vector2 use = lastEvent.usePoint;
        // Pushes the point out along the line from the restart point; for example, a point 5 from
        // it at a free kick moves to 9.2 in the same direction.
        if (Vector2.Distance(point, use) < distance) point = use + Geom.Normalize(point - use) * distance;
    }

    /// <summary>
    /// Example: a point 12 away gives 0.9 × pSpeed, 6 away gives 0.65 and 3 away gives 0.4, but a
    /// counter-attack lifts midfielders and forwards to 0.9. At period end everyone moves at 0.35.
    /// </summary>
    float RunSpeed(float distance)
    {
        if (team.isPeriodEnd) return own.pSpeed * 0.35f;
        if (distance > 10f || (dm.attack == Attacks.counterAttack && tactic.mainPosition > MainPos.D)) return own.pSpeed * 0.9f;
        if (distance > 4f) return own.pSpeed * 0.65f;
        return own.pSpeed * 0.4f;
    }

    // Stands still and turns to the point: the motor aims there with no speed.
    void Face(Vector2 point)
    {
        own.UpdateTargets(point, 0f);
    }

    #endregion

    #region Ball chase and control

    /// <summary>
    /// Only a loose ball in open play is chased; otherwise the player goes back to his sync
    /// coordinate.
    /// </summary>
    void GoBall()
    {
        if (!ball.isUnowned || !team.isGameContinue) { MoveTo(tactic.syncCoord); return; }
        // The keeper tries to pick the ball up first, then anyone within 1.2 of a ball under 3
        // high tries to control it; he runs only if both fail.
        if (own.isGkPlayer && GKPickUp()) return;
        if (own.ballDistance < 1.2f && ball.height < 3f && TryControl()) return;

        Vector2 point = GetBallPoint();
        // While more than 6 from the chase point he looks where he runs; closer in he watches the
        // ball.
        own.UpdateTargets(point, own.Distance(point) > 6f ? point : ball.position2d, own.pSpeed, own.pSpeed);
    }

    // As Player1.GoBall: the fall point of a high ball (2 short when someone stands there); a slow ball,
    // or one the player is behind, is chased; a fast one coming at him is met on its path.
    Vector2 GetBallPoint()
    {
        Vector2 point = ball.position2d;
        Vector2 dir = ball.direction2d;
        if (shotInf.longShot && ball.height > 1f)
        {
            point = shotInf.fallPoint;
            // He stops 2 short along the shot direction, so he arrives behind the landing spot
            // instead of on the player standing there.
            if (team.ScanRivals(point, 3.5f) || team.ScanFriends(point, 3.5f, own)) point = point - shotInf.shotDirection * 2f;
        }
        else if (ball.speed > own.pSpeed * 1.25f && !Geom.isBackDirection(Geom.PointDirection(own.position2d, ball.position2d, dir, 2f)))
            point = Geom.PointLineClosest(own.position2d, ball.position2d, dir);
        // Geom.ApplyLimit bounds the chase point with 56 and 34, wider than the 50 and 29 that
        // DribblePoint uses.
        return Geom.ApplyLimit(point, 56f, 34f);
    }

    /// <summary>
    /// Returns true once a control or a one-touch shot has started, so GoBall issues no run target
    /// that step.
    /// </summary>
    bool TryControl()
    {
        // rakip kale onunde arkadasindan gelen topa tek vurus karari, her vurus icin bir kere...
        if (_oneTouchTime != shotInf.shotTime)
        {
            _oneTouchTime = shotInf.shotTime;
            // Example: a ball above 1.2 with finishing 25 gives 0.8 × 1 = 0.8; a low ball with
            // finishing 0 gives 0.35 × 0.5 = 0.175.
            float chance = (ball.height > 1.2f ? 0.8f : 0.35f) * (0.5f + Skill(data.tech.finishing) * 0.5f);
            // Only outfield players inside the rival shot area may try it, and only on a ball last
            // shot by a teammate.
            _oneTouch = !own.isGkPlayer && rivalZone.shotArea.InArea(own.position2d) && shotInf.shotOwner != null
                && shotInf.shotOwner.team == team && Random.Range(0f, 1f) < chance;
        }
        if (_oneTouch && own.CheckBallControlAndShooting(true))
        {
            Vector2 target = CalcGoalShotPoint(true);
            float speed = ShotSpeed(own.Distance(target));
            // The strike reuses the player's last animation and is marked a goal shot with no
            // receiver.
            own.DefineShotParams(target, speed, ShotAngle(own.Distance(target), speed), own.lastAnim);
            bc.shotType = ShotType.goalShot;
            bc.targetPlayer = null;
            return true;
        }
        // A player moving faster than 2 carries the ball on toward DribblePoint; a slower one just
        // stops it.
        if (own.speed > 2f) return own.CheckBallControlAndMoving(DribblePoint());
        return own.CheckBallControl();
    }

    // The keeper takes a loose ball in his penalty area with his hands, unless it is a back pass.
    bool GKPickUp()
    {
        // There is no catch while the keeper is already jumping, on a back pass, with the ball
        // over 1.5 away or 2.6 high, or outside his own penalty area.
        if (team.gkc.isJumping || team.gkc.CheckBackPass() || own.ballDistance > 1.5f || ball.height > 2.6f || !zone.penaltyArea.InArea(ball.position2d)) return false;
        // Example: height 0.9 gives k_top_al_2, 1.5 gives k_top_al_4 and 2.0 gives k_top_al_5.
        Anim anim = ball.height < 0.6f ? Anim.k_top_al_1 : (ball.height < 1.2f ? Anim.k_top_al_2 : (ball.height < 1.8f ? Anim.k_top_al_4 : Anim.k_top_al_5));
        own.LookAt(ball.position2d);
        // In 2D the chosen 3D clip is mapped to its 2D counterpart.
        team.gkc.MakeJumping(Game.is3D ? anim : own.D3AnimToD2Anim(anim), GD.front, ball.position2d);
        return true;
    }

    #endregion

    #region Ball owner

    /// <summary>
    /// The checks run in order: user control, pending kick, hand hold, physical animation, then a
    /// decision every Delay seconds, and otherwise the carrier dribbles.
    /// </summary>
    void OwnerLoop()
    {
        // kullanicinin oyuncusunu UIController / UIController2 surer...
        if (team.isUserControlActive() || team.isNetworkControlActive())
        {
            // An AI kick that was pending when the human took over is dropped.
            _shotPending = false;
            return;
        }
        if (_shotPending) { Kick(); return; }
        if (own.isBallHandHold) { HoldLoop(); return; }
        if (own.IsPhysicalAnimPlaying()) return;
        if (Time.time > _nextDecision)
        {
            // Example: tempo 4 gives 0.6 − 0.2 = 0.4 s between decisions.
            _nextDecision = Time.time + Delay();
            if (Decide()) return;
        }
        // He runs at full pace on a counter-attack or with no rival within 8; otherwise at 0.75 ×
        // pSpeed.
        bool free = dm.attack == Attacks.counterAttack || RivalDistance() > 8f;
        own.UpdateTargets(DribblePoint(), free ? own.pSpeed : own.pSpeed * 0.75f);
    }

    /// <summary>
    /// Returns true when the ball has been played; false leaves the carrier dribbling with
    /// ballAction set. The keeper is handled first, then a shot, a cross, a pass and a clearance.
    /// </summary>
    bool Decide()
    {
        Vector2 pos = own.position2d;
        bool pressed = RivalDistance() < 2f;
        if (own.isGkPlayer)
        {
            // The keeper always releases the ball: a pass if one is found, otherwise a long ball
            // 40 ahead.
            if (!TryPass()) RandomAirPassing(pos + vector.front * 40f, 1, 5, true);
            return true;
        }
        if (ShotChance())
        {
            MakeGoalShot(CalcGoalShotPoint(true), false, false);
            return true;
        }
        // kale cizgisine inen kanat oyuncusu ortalar...
        if (pd.areaLevel < 1 && pd.wingLevel > 1)
        {
            // The cross aims 7 from the goal centre toward the penalty spot, with an error of 1 to
            // 4.
            RandomAirPassing(Geom.MovePoint(rivalZone.goalCentre, rivalZone.penaltySpot, 7f), 1, 5, true);
            return true;
        }
        // kendi bolgesinde sikisan oyuncu (yarisinda hemen, yoksa pas bulamazsa) topu yakin taca dogru uzaklastirir...
        bool clear = pressed && pd.areaLevel > 5 && Random.Range(0f, 1f) < 0.5f;
        // A pressed player with areaLevel over 5 skips passing half the time. Otherwise he tries a
        // pass when pressed, or on a tempo chance: for example, tempo 5 gives 0.3 + 0.2 = 0.5.
        if (!clear && (pressed || Random.Range(0f, 1f) < 0.3f + team.tactics.tempo * 0.04f) && TryPass()) return true;
        if (pressed && pd.areaLevel > 5)
        {
            // If he is still pressed there, a high ball goes 25 ahead and 20 out toward the side
            // of his own y, at the 40° shooting angle.
            RandomAirShooting(pos + vector.front * 25f + new Vector2(0f, pos.y < 0f ? -20f : 20f), 1, 5);
            return true;
        }
        // When not pressed, ballAction goes back to none; when pressed with no pass, it becomes
        // hiding.
        own.ballAction = pressed ? BallAction.hiding : BallAction.none;
        return false;
    }

    bool ShotChance()
    {
        // Example: 28 from goal outside the area with long shots allowed gives 0.2. A rival in the
        // 2.5 lane to the goal centre cuts it to 0.08, which finishing 0 halves to 0.04. Within 10
        // the base is 2, so even finishing 0 reaches 1.
        bool inArea = rivalZone.shotArea.InArea(own.position2d);
        if (!inArea && own.rivalGoalDistance > (team.tactics.useLongGoalShot ? 32f : 25f)) return false;
        float chance = own.rivalGoalDistance < 10f ? 2f : (inArea ? 0.6f : 0.2f);
        if (team.ScanRivals(new Region(own.position2d, rivalZone.goalCentre, 2.5f), rivalTeam.goalkeeper)) chance *= 0.4f;
        return Random.Range(0f, 1f) < chance * (0.5f + Skill(data.tech.finishing) * 0.5f);
    }

    bool TryPass()
    {
        PassData data = null;
        // The offside area is refreshed first so the target searches below use it.
        pm.UpdateOffsideArea();
        // A through pass is tried only on a counter-attack or with forward passing on. Failing
        // that, a normal pass is tried, and false comes back when neither finds a target.
        bool through = (dm.attack == Attacks.counterAttack || team.tactics.useForwardPassing) && passingCmd.GetTargetThroughPassing(out data);
        if (!through && !passingCmd.GetPassTarget(out data)) return false;
        // normalLong passes are lofted through MakePass's risky flag.
        MakePass(data.player, Aim(data.passPoint), through ? ShotType.throughPass : ShotType.normalPass, data.passType == PassType.normalLong);
        return true;
    }

    // The AI's pass misses its point by up to 15% of the distance, less the passer's skill.
    Vector2 Aim(Vector2 point)
    {
        // Example: a 20 pass with pass skill 0 may miss by up to 3; with skill 25 it has no error.
        return Geom.MakeRandomPoint(point, 0f, own.Distance(point) * 0.15f * (1f - Skill(data.tech.pass)), 10f, team.random);
    }

    // A free teammate (no rival within 2 of him or in the lane) nearest the ball, within reach.
    bool ShortPass(float maxDistance)
    {
        // The first candidate in ArrangePlayers order that passes both checks gets the ball;
        // keepers and anyone beyond maxDistance are skipped.
        foreach (BasePlayer p in team.ArrangePlayers(ball.position2d, own))
        {
            if (p.isGkPlayer || Vector2.Distance(ball.position2d, p.position2d) > maxDistance) continue;
            if (!team.ScanRivals(p.position2d, 2f) && !team.ScanRivals(new Region(ball.position2d, p.position2d, 1.5f)))
            {
                // A throw-in's short pass is sent as risky, so MakePass lofts it instead of
                // playing it along the ground.
                MakePass(p, Aim(p.position2d), ShotType.normalPass, tactic.sysDuty == SysDutys.useTanc);
                return true;
            }
        }
        return false;
    }

    // Towards the rival goal, 50 degrees away from a rival in the way.
    Vector2 DribblePoint()
    {
        Vector2 pos = own.position2d;
        // With areaLevel over 2 the direction mixes two parts forward with one part goal
        // direction; otherwise it is the goal direction alone.
        Vector2 dir = pd.areaLevel > 2 ? Geom.Normalize(vector.front * 2f + pd.goalDirection) : pd.goalDirection;
        foreach (BasePlayer r in rivals)
        {
            // A rival counts only within 5, ahead of him (positive dot product) and within 2.5 of
            // his running line; the first such rival decides the swerve.
            if (own.Distance(r) < 5f && Geom.VectorDotProduct(r.position2d - pos, dir) > 0 && Geom.PointLineDist(r.position2d, pos, dir) < 2.5f)
            {
                // The sign of CCW for the rival picks which way the direction turns by 50°.
                dir = Geom.RotateDirection(dir, Geom.CCW(pos, pos + dir, r.position2d) > 0 ? 50f : -50f);
                break;
            }
        }
        // The target is 5 along the final direction, bounded with 50 and 29.
        return Geom.ApplyLimit(pos + dir * 5f, 50f, 29f);
    }

    // The keeper with the ball in his hands waits 2 s, then throws it to a free teammate or kicks it long.
    void HoldLoop()
    {
        // He faces 5 ahead on every step while holding the ball.
        Face(own.position2d + vector.front * 5f);
        if (Time.time < _holdTime + 2f) return;
        // With long goal kicks on he never looks for a throw; otherwise ShortPass searches within
        // 30 before the long kick.
        if (team.tactics.useLongGoalShot || !ShortPass(30f)) RandomAirPassing(own.position2d + vector.front * 40f, 1, 5, true);
    }

    #endregion

    #region Press and tackle

    void MakePress()
    {
        BasePlayer rival = ball.owner;
        // He presses only a rival carrier in open play; if the ball is his team's, he goes back to
        // position.
        if (rival.team == team || !team.isGameContinue) { MoveTo(tactic.syncCoord); return; }
        if (own.isGkPlayer)
        {
            // kaleci topu surene cikar ve ayaklarina atlar...
            own.UpdateTargets(ball.position2d, own.pSpeed);
            // He dives only at a dribbled ball within 1.8 and not while already jumping; the dive
            // is tracked as a tackle on the carrier.
            if (ball.isDribbling && own.ballDistance < 1.8f && !team.gkc.isJumping)
            {
                own.LookAt(ball.position2d);
                team.gkc.MakeJumping(Game.is3D ? Anim.k_top_kap_yer : Anim.d2_k_top_kap_yer, GD.front, ball.position2d);
                StartTackle(rival);
            }
            return;
        }
        // The human's selected pressing player is driven by keys instead of by the AI.
        if ((team.isUserControlActive() && UIController.current.pressPlayer == own) || (team.isNetworkControlActive() && UIController2.current.pressPlayer == own))
        {
            UserPress(rival);
            return;
        }

        float distance = own.Distance(rival);
        // He runs to dm.press.target facing the carrier, slowing to 0.7 of his pace once within 4.
        own.UpdateTargets(dm.press.target, rival.position2d, 1f, distance > 4f ? own.pSpeed : own.pSpeed * 0.7f);
        // A tackle is rolled at most every 0.5 s within 3 of a dribbling carrier. For example,
        // ballSteal 25 and aggressive 25 give 0.15 + 0.25 + 0.1 = 0.5; both at 0 give 0.15.
        if (ball.isDribbling && distance < 3f && Time.time > _nextTackleTime)
        {
            _nextTackleTime = Time.time + 0.5f;
            if (Random.Range(0f, 1f) < 0.15f + Skill(data.tech.ballSteal) * 0.25f + Skill(data.mental.aggressive) * 0.1f) Tackle(rival);
        }
    }

    // Stick moves (sprint runs), press key alone goes goal-side of the carrier, dash tackles.
    void UserPress(BasePlayer rival)
    {
        Vector2 dir;
        bool run, press, dash;
        if (team.isUserControlActive())
        {
            UIController ui = UIController.current;
            dir = ui.direction; run = ui.isSprintKeyPress; press = ui.isPressKeyPress; dash = ui.isDashKeyPress;
        }
        else
        {
            UIController2 ui = UIController2.current;
            dir = ui.direction; run = ui.isSprintKeyPress; press = ui.isPressKeyPress; dash = ui.isDashKeyPress;
        }

        // Dash tackles only near a dribbled ball and after the cooldown, which StartTackle sets to
        // 1.5 s.
        if (dash && ball.isDribbling && own.Distance(rival) < 3f && Time.time > _nextTackleTime)
            Tackle(rival);
        else if (dir != Vector2.zero)
            own.UpdateTargets(own.position2d + Geom.Normalize(dir) * 5f, ball.position2d, 0, run ? own.pSpeed : own.pSpeed * 0.75f);
        else if (press)
            own.UpdateTargets(rival.position2d + rival.pd.goalDirection, rival.position2d, 1f, own.pSpeed);
        else
            Face(ball.position2d);
    }

    // A standing tackle (top calma) at the ball when it is within 1.3, otherwise a 3 m slide.
    void Tackle(BasePlayer rival)
    {
        // Aims where the carrier will be in 0.2 s at his current speed and direction.
        Vector2 point = ball.position2d + rival.moveDirection * (rival.speed * 0.2f);
        own.LookAt(point);
        if (own.Distance(point) < 1.3f)
            own.MakeJumpAction(point, Game.is3D ? Anim.top_calma : Anim.d2_top_calma, 1f, false);
        else
            own.MakeJumpAction(own.position2d + own.lookDirection2d * 3f, Game.is3D ? Anim.kayma : Anim.d2_kayma, 1.25f, false);
        StartTackle(rival);
    }

    /// <summary>
    /// Resets the foul check and blocks further tackles for 1.5 s; the keeper's dive uses it too.
    /// </summary>
    void StartTackle(BasePlayer rival)
    {
        _tackleRival = rival;
        _tackleChecked = false;
        _nextTackleTime = Time.time + 1.5f;
    }

    // A tackle that reaches the carrier (within 1) is judged once by the referee.
    void CheckTackle()
    {
        // Tracking ends as soon as the jump control is over or play stops, so a later touch is not
        // judged as this tackle.
        if (!own.isJumpAndBallControlling || !team.isGameContinue)
        {
            _tackleRival = null;
            return;
        }
        // The flag stays set until the next StartTackle, and OnBallControl shares it, so contact
        // and winning the ball do not both call a foul check.
        if (!_tackleChecked && own.Distance(_tackleRival) < 1f)
        {
            _tackleChecked = true;
            system.CheckFoulEvent(own, _tackleRival);
        }
    }

    #endregion

    #region Set pieces

    /// <summary>
    /// Only the useTanc, useOut, useCorner, useFreekick and usePenalty duties count; useCentre and
    /// useCentre2 do not, so PlaceBall does not move the ball for them.
    /// </summary>
    bool IsTaker()
    {
        SysDutys d = tactic.sysDuty;
        return d == SysDutys.useTanc || d == SysDutys.useOut || d == SysDutys.useCorner || d == SysDutys.useFreekick || d == SysDutys.usePenalty;
    }

    // The restarts the human takes with a key (or, in automatic control, a click).
    bool IsKickState()
    {
        // Offside is grouped with free kicks here, as OnBallShot does for the stats.
        GameState s = gameState;
        return s == GameState.Corner || s == GameState.Out || s == GameState.Penalty || s == GameState.Freekick || s == GameState.Offside;
    }

    void PlaceBall()
    {
        Vector2 point = lastEvent.usePoint;
        // Skips when the ball is already kinematic at the point, so it is reset only after it
        // moved or became physical.
        if (ball.mRigidbody.isKinematic && ball.Distance(point) < 0.01f) return;
        // Stopped and made kinematic so physics cannot roll it off the spot, then set at minHeight
        // over the point.
        ball.Stop();
        ball.mRigidbody.isKinematic = true;
        ball.position = Geom.V2ToV3(point, ball.minHeight);
    }

    /// <summary>
    /// Wall players and the useCentre2 partner just hold their points. The taker goes to his spot,
    /// waits, then kicks through the human's key or AISetPiece.
    /// </summary>
    void SetPieceLoop()
    {
        SysDutys duty = tactic.sysDuty;
        if (duty == SysDutys.makeBaraj || duty == SysDutys.useCentre2)
        {
            Vector2 point = duty == SysDutys.makeBaraj ? tactic.dutyPoint : tactic.goPoint;
            own.UpdateTargets(point, ball.position2d, 1f, RunSpeed(own.Distance(point)));
            return;
        }
        // Once the kick is taken and play has not yet resumed, he only faces the ball.
        if (_continuePending) { Face(ball.position2d); return; }
        if (_shotPending) { RunUp(); return; }

        // olaydan 7 sn sonra (yerine rakip yuzunden varamayan) oyuncu 1.5 m yakinda da hazirdir...
        bool late = Time.time > lastEvent.realTime + 7f;
        if (!_atSpot)
        {
            Vector2 spot = duty == SysDutys.useCentre ? tactic.goPoint : tactic.dutyPoint;
            // Reached means within 0.4, or within 1.5 once late.
            if (own.Distance(spot) > (late ? 1.5f : 0.4f))
            {
                own.UpdateTargets(spot, ball.position2d, 1f, RunSpeed(own.Distance(spot)));
                return;
            }
            _atSpot = true;
            // The useCentre taker may go at once; other takers wait 1.5 s after arriving.
            _readyTime = Time.time + (duty == SysDutys.useCentre ? 0f : 1.5f);
            if (duty == SysDutys.useTanc)
            {
                // taci atacak oyuncu topu eline alir...
                bc.isDribbling = false;
                bc.isHandHold = true;
                bc.handObj = Game.is3D ? own.rHand : own.objHand;
                ball.SetOwner(own);
            }
        }
        // A throw-in taker faces the centre spot; other takers face the ball.
        Face(duty == SysDutys.useTanc ? zone.centreSpot : ball.position2d);

        // Only kick states of a human-controlled team use keys; throw-ins and useCentre restarts
        // always go through AISetPiece.
        if (IsKickState() && (team.isUserControlActive() || team.isNetworkControlActive())) UserKeyLoop();
        else
        {
            // otomatik kontrolde kullanicinin tiklamasi 3 sn beklenir, sonra oyuncu kendisi vurur; digerleri
            // yerlesince ya da olaydan 7 sn sonra...
            _waitingUserKey = IsKickState() && team == Game.myTeam && Settings.isAutomaticControl;
            // Example: an AI free kick waits for _readyTime, then goes once fewer than 3 players
            // run or once late. A waiting user restart needs 3 s more and then kicks only when
            // late.
            if (Time.time > _readyTime + (_waitingUserKey ? 3f : 0f) && (late || (!_waitingUserKey && Settled()))) AISetPiece(duty);
        }
    }

    // The key the human charges at the restart (UIController.ShotLoop) is taken when released.
    void UserKeyLoop()
    {
        // The last non-none key read is kept; the first step that reads none fires it once through
        // StaticShooting and clears it, so one release makes one kick.
        bool local = team.isUserControlActive();
        JKey key = local ? UIController.current.activeKey : UIController2.current.activeKey;
        if (key != JKey.none) _userKey = key;
        else if (_userKey != JKey.none)
        {
            key = _userKey;
            _userKey = JKey.none;
            if (local) UIController.current.StaticShooting(own, key);
            else UIController2.current.StaticShooting(own, key);
        }
    }

    /// <summary>
    /// Counts players of both teams moving faster than 1.5; the field is settled with at most 2
    /// still running.
    /// </summary>
    bool Settled()
    {
        int moving = 0;
        foreach (BasePlayer p in friends) if (p.speed > 1.5f) moving++;
        foreach (BasePlayer p in rivals) if (p.speed > 1.5f) moving++;
        return moving < 3;
    }

    /// <summary>
    /// Each case either plays the ball and returns or breaks to the default long ball 30 ahead; box
    /// is 7 from the goal centre toward the penalty spot.
    /// </summary>
    void AISetPiece(SysDutys duty)
    {
        Vector2 pos = ball.position2d;
        Vector2 box = Geom.MovePoint(rivalZone.goalCentre, rivalZone.penaltySpot, 7f);
        float distance = Vector2.Distance(pos, rivalZone.goalCentre);
        switch (duty)
        {
            case SysDutys.useCentre:
                // The useCentre taker passes to the useCentre2 partner at the partner's own
                // position; with none found, play falls to the default.
                foreach (BasePlayer p in friends)
                {
                    if (p.tactic.sysDuty == SysDutys.useCentre2)
                    {
                        MakePass(p, p.position2d, ShotType.normalPass, false);
                        return;
                    }
                }
                break;
            case SysDutys.usePenalty:
                MakeGoalShot(CalcGoalShotPoint(true), false, true);
                return;
            case SysDutys.useFreekick:
                // freekickDistance -1 ve alti: hicbir zaman, yoksa 20 + 5 * deger metreden kaleye...
                if (team.tactics.freekickDistance > -1 && distance < 20f + team.tactics.freekickDistance * 5f)
                {
                    MakeGoalShot(CalcGoalShotPoint(true), true, false);
                    return;
                }
                // A free kick within 35 that is not a shot becomes a cross into the box; farther
                // out a pass is tried, then the default long ball.
                if (distance < 35f) { RandomAirPassing(box, 1, 5, true); return; }
                if (TryPass()) return;
                break;
            case SysDutys.useCorner:
                // A short corner is played only when allowed and a free teammate is within 15;
                // otherwise a cross with an error of 1 to 4.
                if (!team.tactics.useShortCorner || !ShortPass(15f)) RandomAirPassing(box, 1, 5, true);
                return;
            case SysDutys.useTanc:
                // A long throw goes into the box within 30 of goal when allowed; otherwise a short
                // throw within 20, or a throw 15 ahead with an error of 1 to 3.
                if (team.tactics.useLongTanc && distance < 30f) RandomAirPassing(box, 1, 4, true);
                else if (!ShortPass(20f)) RandomAirPassing(pos + vector.front * 15f, 1, 4, true);
                return;
            case SysDutys.useOut:
                // A short pass within 25 is tried unless long goal kicks are set; otherwise the
                // ball goes 45 ahead with an error of 2 to 7.
                if (!team.tactics.useLongGoalShot && ShortPass(25f)) return;
                RandomAirPassing(pos + vector.front * 45f, 2, 8, true);
                return;
        }
        RandomAirPassing(pos + vector.front * 30f, 1, 5, true);
    }

    // Runs to 0.5 behind the ball on the line to the target, then kicks (a throw-in needs no run).
    void RunUp()
    {
        // A ball in hand needs no run-up and is thrown from where he stands.
        if (own.isBallHandHold) { Kick(); return; }
        if (own.staticAnim != Anim.none) own.EndStaticAnim();
        // Example: with the ball at (0,0) and the target at (10,0) the spot is (-0.5,0), and he
        // kicks once within 0.3 of it.
        Vector2 spot = ball.position2d - Geom.Normalize(_shotTarget - ball.position2d) * 0.5f;
        if (own.Distance(spot) > 0.3f)
        {
            // He approaches at half pace, watching the ball.
            own.UpdateTargets(spot, ball.position2d, 1.5f, own.pSpeed * 0.5f);
            return;
        }
        Kick();
    }

    // Play goes on once the kicked ball is in the game area (a throw starts on the line), or after 1 s.
    void CheckContinue()
    {
        // Returns early only while all three conditions hold; any one failing ends the wait.
        if (gameState != GameState.Continue && !system.gameArea.InArea(ball.position2d) && Time.time < _kickTime + 1f) return;
        _continuePending = false;
        // If the state is already Continue, only the flag is cleared; duties and GameContinue are
        // left alone.
        if (gameState == GameState.Continue) return;
        // Both teams drop their set-piece duties before GameContinue, so no player stays in
        // SetPieceLoop.
        dm.SetAllPlayerSysDutys(SysDutys.none);
        rivalTeam.dm.SetAllPlayerSysDutys(SysDutys.none);
        system.GameContinue();
    }

    // Automatic control: the click on the waiting restart; the taker runs up and kicks as UIController decides.
    public void StartRunAndShot(Vector2 target)
    {
        _waitingUserKey = false;
        UIController.current.StaticShooting2(own, target);
    }

    #endregion

    #region Passing and shooting

    // A ground pass, or a lofted one that lands on the point when risky or longer than 30.
    public void MakePass(BasePlayer target, Vector2 point, ShotType type, bool risky)
    {
        // Example: a 20 pass on the ground goes at 7 + 11 = 18 and a 5 pass at 9.75, within 8 to
        // 24. A risky pass or one beyond 30 is a 25° lob with its speed from AirSpeed.
        float distance = own.Distance(point);
        bc.targetPlayer = target;
        if (risky || distance > 30f)
            DoBallShot(point, AirSpeed(distance, 25f, 0f), 25f, type);
        else
            DoBallShot(point, Geom.ApplyLimit(7f + distance * 0.55f, 8f, 24f), 0f, type);
    }

    public void MakeGoalShot(Vector2 target, bool isFreekick, bool isPenalty)
    {
        float distance = own.Distance(target);
        float speed = ShotSpeed(distance);
        float angle;
        if (isPenalty)
        {
            // Example: penalty skill 25 gives speed 24, skill 0 gives 17; the angle is then solved
            // for that speed.
            speed = 17f + Skill(data.tech.penalty) * 7f;
            angle = ShotAngle(distance, speed);
        }
        else if (isFreekick)
        {
            // barajin uzerinden kaleye dusen top...
            angle = 20f;
            // A 20° ball aimed to be 0.8 high at the target, plus a skill-weighted random of −1 to
            // 2; with freekick 0 that height ranges from −0.2 to 2.8.
            speed = AirSpeed(distance, angle, 0.8f + (1f - Skill(data.tech.freekick)) * Random.Range(-1f, 2f));
        }
        else angle = ShotAngle(distance, speed);
        bc.targetPlayer = null;
        DoBallShot(target, speed, angle, ShotType.goalShot);
    }

    // By the post farther from the keeper; useRandom adds the finishing error (can miss the post).
    public Vector2 CalcGoalShotPoint(bool useRandom)
    {
        Vector2 pole = rivalZone.goalLPole;
        Vector2 other = rivalZone.goalRPole;
        BasePlayer gk = rivalTeam.goalkeeper;
        // If the keeper is nearer the left post, the start post becomes the right one; with no
        // keeper, Geom.RandomResult0 decides the swap.
        if (gk != null ? Vector2.Distance(gk.position2d, pole) < Vector2.Distance(gk.position2d, other) : Geom.RandomResult0())
        {
            Vector2 t = pole;
            pole = other;
            other = t;
        }
        float inside = 0.8f;
        // inside is the distance from that post toward the other. Finishing 25 gives 0.4 to 2.4;
        // finishing 0 can go as low as 0.4 − 2.5 = −2.1.
        if (useRandom) inside = Random.Range(0.4f, 2.4f) - (1f - Skill(data.tech.finishing)) * Random.Range(0f, 2.5f);
        return Geom.MovePoint(pole, other, inside);
    }

    // A high ball to a random point minError..maxError-1 off the target; selectTarget makes the teammate
    // nearest its landing point the receiver (targetPass), otherwise it is a random shot.
    public void RandomAirShooting(Vector2 target, int minError, int maxError, bool selectTarget = false)
    {
        AirBall(target, minError, maxError, selectTarget, 40f);
    }

    public void RandomAirPassing(Vector2 target, int minError, int maxError, bool selectTarget)
    {
        AirBall(target, minError, maxError, selectTarget, 25f);
    }

    void AirBall(Vector2 target, int minError, int maxError, bool selectTarget, float angle)
    {
        // The random landing point is bounded with 53 and 31 before use.
        Vector2 point = Geom.ApplyLimit(Geom.MakeRandomPoint(target, minError, maxError, team.random), 53f, 31f);
        // With selectTarget the receiver is the first player ArrangePlayers returns for the
        // landing point, with the kicker excluded.
        bc.targetPlayer = selectTarget ? team.ArrangePlayers(point, own)[0] : null;
        // Shooting uses 40° and passing 25°; AirSpeed solves the speed for a landing at ground
        // height.
        DoBallShot(point, AirSpeed(own.Distance(point), angle, 0f), angle, selectTarget ? ShotType.targetPass : ShotType.randomShot);
    }

    // Kicks (or throws) at once when the player has the ball, else after the run-up of a restart.
    public void DoBallShot(Vector2 target, float speed, float angle, ShotType type)
    {
        _shotTarget = target;
        _shotSpeed = speed;
        _shotAngle = angle;
        _shotType = type;
        _shotPlayer = IsPass(type) ? bc.targetPlayer : null;
        // The pending flag stays set until OnBallShot clears it when the foot meets the ball.
        _shotPending = true;
        // Choosing a kick ends the automatic-control wait for the user's click.
        _waitingUserKey = false;
        // Without the ball nothing is kicked here; SetPieceLoop then goes through RunUp to reach
        // it.
        if (own.isBallDribbling || own.isBallHandHold) Kick();
    }

    void Kick()
    {
        // The pending type and receiver are copied into the ball control on each try, since
        // OnBallShot clears bc after a kick.
        bc.shotType = _shotType;
        bc.targetPlayer = _shotPlayer;
        if (own.staticAnim != Anim.none) own.EndStaticAnim();
        // For the keeper, a long ball means an angle over 15° or a target beyond 30.
        if (own.isBallHandHold)
        {
            // kaleci uzun topu degajla, kisayi elle atar; tac elle atilir...
            if (own.isGkPlayer && (_shotAngle > 15f || own.Distance(_shotTarget) > 30f))
                own.FootShot(_shotTarget, _shotSpeed, _shotAngle, Game.is3D ? Anim.k_degaj : Anim.d2_k_degaj, 1f);
            else if (own.isGkPlayer)
                own.HandShot(_shotTarget, _shotSpeed, _shotAngle, Game.is3D ? Anim.k_top_atma : Anim.d2_k_top_atma, 1f);
            else
                own.HandShot(_shotTarget, _shotSpeed, _shotAngle, Game.is3D ? Anim.tac_atisi : Anim.d2_tac_atisi, 1f);
            return;
        }
        // Restarts always count as moving, so they use the running clips.
        bool moving = own.speed > 2f || gameState != GameState.Continue;
        Anim anim = ShotAnim(moving);
        // In 3D the clip's own shot speed is applied; in 2D it plays at 1.
        own.FootShot(_shotTarget, _shotSpeed, _shotAngle, anim, Game.is3D ? own.GetShotAnimSpeed(anim) : 1f, moving);
    }

    // Shot foot (both-footed: the target's side), unbalanced with a rival near; passes inside or toe.
    Anim ShotAnim(bool moving)
    {
        // R and L force the foot; any other value picks the foot by which side of his look line
        // the target lies.
        bool left = tactic.shotFoot == Foots.L || (tactic.shotFoot != Foots.R && Geom.CCW(own.position2d, own.position2d + own.lookDirection2d, _shotTarget) > 0);
        float rival = RivalDistance();
        Anim anim;
        // Goal shots with a rival within 1 or 2 use the unbalanced clips. Goal shots and balls
        // faster than 20 use the shot clips, passes lofted over 10° use pas_ayak_ucu, and the rest
        // use pas_ayak_ici.
        if (_shotType == ShotType.goalShot && rival < 1f)
            anim = left ? Anim.sut_sol_ayak_dengesiz_2 : Anim.sut_sag_ayak_dengesiz_2;
        else if (_shotType == ShotType.goalShot && rival < 2f)
            anim = left ? Anim.sut_sol_ayak_dengesiz_1 : Anim.sut_sag_ayak_dengesiz_1;
        else if (_shotType == ShotType.goalShot || _shotSpeed > 20f)
            anim = moving ? (left ? Anim.sut_sol_ayak_har : Anim.sut_sag_ayak_har) : (left ? Anim.sut_sol_ayak : Anim.sut_sag_ayak);
        else if (_shotAngle > 10f)
            anim = Anim.pas_ayak_ucu;
        else
            anim = moving ? Anim.pas_ayak_ici_har : Anim.pas_ayak_ici;
        return Game.is3D ? anim : own.D3AnimToD2Anim(anim);
    }

    float ShotSpeed(float distance)
    {
        // Example: 20 away with shot skill 25 gives 16 + 7 + 6 = 29, and skill 0 gives 23, bounded
        // to 16 to 30.
        return Geom.ApplyLimit(16f + distance * 0.35f + Skill(data.tech.shot) * 6f, 16f, 30f);
    }

    // Angle reaching the distance at height h: tan = (h + g·d²/2v²) / d.
    float ShotAngle(float distance, float speed)
    {
        // h is the target height at the goal: 0.3 to 2, plus up to 1.5 more for weaker shooters.
        float h = Random.Range(0.3f, 2f) + (1f - Skill(data.tech.shot)) * Random.Range(0f, 1.5f);
        // Example: d 20, v 25, h 1 gives tan = (1 + 4.9 × 400 / 625) / 20 = 4.136 / 20 ≈ 0.207,
        // about 11.7°.
        return Mathf.Atan2(h + 4.9f * distance * distance / (speed * speed), distance) * 180f / Mathf.PI;
    }

    // Speed reaching the distance at the height: v² = g·d² / (2·cos²·(d·tan - h)).
    static float AirSpeed(float distance, float angle, float height)
    {
        float a = Mathf.PI * angle / 180f;
        float c = Mathf.Cos(a);
        // k is the height the ball would reach over the distance at this angle, minus the target
        // height. It is floored at 0.5 so a flat angle or high target cannot give zero or a
        // negative value under the root.
        float k = distance * Mathf.Sin(a) / c - height;
        if (k < 0.5f) k = 0.5f;
        // Example: d 30, 25°, h 0 gives k ≈ 13.99 and cos² ≈ 0.821, so v² ≈ 8820 / 22.98 ≈ 384 and
        // v ≈ 19.6, within 6 to 32.
        return Geom.ApplyLimit(Mathf.Sqrt(9.8f * distance * distance / (2f * c * c * k)), 6f, 32f);
    }

    static bool IsPass(ShotType type)
    {
        // goalShot and randomShot are not passes, so they carry no receiver.
        return type == ShotType.normalPass || type == ShotType.throughPass || type == ShotType.wallPass || type == ShotType.targetPass || type == ShotType.shotPass;
    }

    static float Skill(int value)
    {
        // Maps attribute values to a fraction of 25, bounded to 0 to 1; for example, 15 gives 0.6.
        return Geom.ApplyLimit(value / 25f, 0f, 1f);
    }

    float Delay()
    {
        // Example: tempo 0 gives 0.6 s and tempo 6 gives 0.3 s.
        return 0.6f - team.tactics.tempo * 0.05f;
    }

    float RivalDistance()
    {
        // Stays 1000 when there are no rivals.
        float distance = 1000f;
        foreach (BasePlayer r in rivals)
        {
            if (own.Distance(r) < distance) distance = own.Distance(r);
        }
        return distance;
    }

    #endregion

    #region Ball events (PlayerController)

    /// <summary>
    /// Takes the ball over: judges a tackle, credits a steal or a completed pass, makes him the
    /// owner, then handles a keeper, a slide or a normal control.
    /// </summary>
    public void OnBallControl(BallControlType type, Anim anim)
    {
        // Outside open play a touch only ends his dribble.
        if (!team.isGameContinue) { bc.isDribbling = false; return; }
        BasePlayer prev = ball.owner;
        // It is a tackle when he wins the ball from the rival he is tackling while that rival
        // still dribbles.
        bool tackle = prev != null && prev.team != team && prev == _tackleRival && ball.isDribbling;
        if (tackle && !_tackleChecked)
        {
            _tackleChecked = true;
            system.CheckFoulEvent(own, prev);
            // The foul check may stop play; the ball is then not taken.
            if (!team.isGameContinue) { bc.isDribbling = false; return; }
        }

        if (prev != null && prev != own)
        {
            prev.ballControl.isDribbling = false;
            prev.ballControl.isHandHold = false;
            prev.ballAction = BallAction.none;
            if (prev.team != team)
            {
                // top rakipten alindi (kaleye sut kurtarisi sayilmaz)...
                if (tackle || shotInf.lastShotType != ShotType.goalShot)
                {
                    team.stats.AddBallSteal(own);
                    prev.team.stats.AddBallLose(prev);
                }
                shotInf.passOwner = null;
            }
            else if (ball.isLastShotPass && shotInf.shotOwner == prev && shotInf.lastTouch == prev)
            {
                team.stats.AddSuccessfulPass(prev);
            }
        }

        ball.Stop();
        ball.SetOwner(own);
        shotInf.lastTouch = own;
        shotInf.targetPlayer = null;
        if (own.isGkPlayer)
        {
            team.gkc.OnBallControl(type, anim);
            // Starts the 2 s hold that HoldLoop waits for.
            if (own.isBallHandHold) _holdTime = Time.time;
        }
        else if (anim == Anim.kayma || anim == Anim.kayma_1 || anim == Anim.d2_kayma)
        {
            // kayarak topa dokunan oyuncu topu onune atar...
            bc.isDribbling = false;
            shotInf.shotOwner = own;
            shotInf.lastShotType = ShotType.randomShot;
            // The slide pokes the ball 5 ahead along his look direction, recorded as his random
            // shot, so he does not keep it.
            ball.Shot(7f, 5f, ball.position2d + own.lookDirection2d * 5f, false);
        }
        else
        {
            // top surulurken kaleye girerse gol surene yazilir...
            shotInf.shotOwner = own;
            ball.mRigidbody.isKinematic = true;
        }
        // Any earlier shot type on the ball resets to randomShot.
        shotInf.shotType = ShotType.randomShot;

        if (tackle)
        {
            // After a slide the loser falls and waits 1.5 s; after a top_calma he only staggers
            // for 0.8 s.
            bool fall = anim != Anim.top_calma && anim != Anim.d2_top_calma;
            prev.BeginStaticAnim(AnimMode.once, Game.is3D ? (fall ? Anim.dusme : Anim.sendeleme) : (fall ? Anim.d2_dusme : Anim.d2_sendeleme));
            prev.Wait(fall ? 1.5f : 0.8f);
        }
        // The new owner waits one Delay before his first decision.
        _nextDecision = Time.time + Delay();
    }

    public void OnAfterBallControl(BallControlType type, Anim anim)
    {
        _nextDecision = Time.time + Delay();
    }

    // The kick meets the ball (before ball.Shot).
    public void OnBallShot(BallControlType type, Anim anim)
    {
        // An untyped kick is recorded as a random shot.
        ShotType shotType = bc.shotType == ShotType.none ? ShotType.randomShot : bc.shotType;
        bool pass = IsPass(shotType);
        BasePlayer target = pass ? bc.targetPlayer : null;
        // A pass with no receiver, or one aimed at a rival, goes to the first teammate
        // ArrangePlayers returns for the kick target.
        if (pass && (target == null || target.team != team)) target = team.ArrangePlayers(bc.shotTarget, own)[0];

        BasePlayer prev = ball.owner;
        if (prev != null && prev != own)
        {
            prev.ballControl.isDribbling = false;
            prev.ballControl.isHandHold = false;
        }
        ball.SetOwner(own);
        shotInf.shotType = shotType;
        shotInf.lastShotType = shotType;
        shotInf.shotOwner = own;
        shotInf.lastTouch = own;
        shotInf.targetPlayer = target;
        // The ball control is cleared for the next touch, and the pending kick is done.
        bc.shotType = ShotType.none;
        bc.targetPlayer = null;
        _shotPending = false;
        own.ballAction = BallAction.none;

        // A restart kick starts the wait for play to resume and counts corners and free kicks,
        // offside included, in the stats.
        if (gameState != GameState.Continue)
        {
            _continuePending = true;
            _kickTime = Time.time;
            if (gameState == GameState.Corner) team.stats.AddPosition(GameState.CornerPosition, own);
            else if (gameState == GameState.Freekick || gameState == GameState.Offside) team.stats.AddPosition(GameState.FreekickPosition, own);
            foreach (BasePlayer p in friends)
            {
                // The useCentre2 partner leaves his static pose when the ball is played.
                if (p.tactic.sysDuty == SysDutys.useCentre2) p.EndStaticAnim();
            }
        }

        if (pass)
        {
            shotInf.passOwner = own;
            // The pass point is stored and the offside check is made against the receiver at the
            // moment of the kick.
            team.stats.shotInfo.passPoint = own.position2d;
            team.stats.AddPass(own);
            system.CheckOffsideEvent(own, target);
        }
        else if (shotType == ShotType.goalShot)
        {
            TeamStats stats = team.stats;
            int count = stats.shot;
            stats.shotInfo.minute = system.minute;
            stats.shotInfo.shotPoint = own.position2d;
            stats.shotInfo.targetPoint = bc.shotTarget;
            stats.AddShot(own);
            // An attempt event is added only when AddShot raised the shot count, so a shot it does
            // not count makes no replay entry.
            if (stats.shot > count) AddAttempt();
        }
    }

    // A GoalPosition event for the replay browser's attempts; lastEvent stays as it is.
    void AddAttempt()
    {
        EventInfo e = new EventInfo();
        e.state = GameState.GoalPosition;
        e.realTime = Time.time;
        // The recorder's current time and frame let the replay seek to the shot.
        e.eventTime = system.recorder.time;
        e.eventFrame = system.recorder.recPosition;
        e.minute = system.minute;
        e.cardState = CardState.none;
        e.actionOwner = own;
        e.userTeam = team;
        e.usePoint = own.position2d;
        system.AddEvent(e);
    }

    public void OnAfterBallShot(BallControlType type, Anim anim)
    {
        // A kick that never met the ball leaves the shot pending; Loop runs up and kicks again.
        if (Game.is3D && (anim == Anim.sut_sag_ayak_dengesiz_2 || anim == Anim.sut_sol_ayak_dengesiz_2)) own.BeginStaticAnim(AnimMode.once, Anim.kalkma);
    }

    public void OnAfterJump(BallControlType type, Anim anim)
    {
        // The jump is over, so tackle tracking ends before the keeper's own handler runs.
        _tackleRival = null;
        if (own.isGkPlayer) team.gkc.OnAfterJump(type, anim);
        else if (Game.is3D && (anim == Anim.kayma || anim == Anim.kayma_1)) own.BeginStaticAnim(AnimMode.once, Anim.kalkma);
    }

    #endregion
}
