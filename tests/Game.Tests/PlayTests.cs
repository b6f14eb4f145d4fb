using System;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

// Match play from a quick match (Brazil v Chile): the kick-off, passes, shots, the restarts and the
// statistics they leave. The user's side (Brazil) is under user control and does nothing without
// keys, so its player is driven through the commands the controls call.
public class PlayTests : IDisposable
{
	readonly RuntimePlatform _platform = EngineHost.platform;

	public void Dispose()
	{
		EngineHost.platform = _platform;
		Settings.control = ControlType.user;
		Game.Reset();
		Game.mode = GameMode.none;
	}

	static BaseTeam Home { get { return Game.homeTeam; } }
	static BaseTeam Away { get { return Game.awayTeam; } }
	static BaseBall Ball { get { return Game.ball; } }

	// Quick match to the kick-off, then until the kick-off pass has reached the second taker.
	static BasePlayer KickOff(int seed)
	{
		EngineHost.platform = RuntimePlatform.WindowsEditor;
		Play.Start("_init", Play.NewDataFolder(), 2f, seed);
		foreach (string name in new[] { "btn_quick", "Brazil", "Chile#1", "btn_next", "4 - 3 - 3", "btn_play" })
			Play.Click(name, name == "btn_play" ? 3f : 1f);
		BasePlayer mate = Home.friends.Single(p => p.tactic.sysDuty == SysDutys.useCentre2);
		Assert.True(Play.Until(() => mate.isBallDribbling, 8f));
		return mate;
	}

	// The loose ball put down at a point, as the debug drag does, last touched by the player.
	static void PutBall(Vector2 point, BasePlayer lastTouch)
	{
		Ball.owner.ballControl.isDribbling = false;
		Ball.mRigidbody.isKinematic = false;
		Ball.position = Geom.V2ToV3(point, Ball.minHeight);
		Ball.shotInf.lastTouch = Ball.shotInf.shotOwner = lastTouch;
	}

	// As the debug keys do: the striker dragged out in front of the Chile goal, that far behind the
	// penalty spot, the ball at his feet; returned once he has it.
	static BasePlayer StrikerOnTheBall(float behindSpot)
	{
		BasePlayer striker = Home.friends.First(p => p.isMainPos(MainPos.F));
		striker.position2d = Away.zone.penaltySpot - Home.vector.front * behindSpot;
		PutBall(striker.position2d + Home.vector.front * 0.5f, Away.goalkeeper);
		Assert.True(Play.Until(() => striker.isBallDribbling, 3f));
		return striker;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void APassReachesItsTargetAndIsCountedForThePasser(bool lofted)
	{
		BasePlayer mate = KickOff(1);
		Assert.Equal(GameState.Continue, Game.system.state);
		BasePlayer target = Home.friends.Where(p => !p.isGkPlayer && p != mate && !Home.ScanRivals(p.position2d, 6f)).OrderBy(p => Math.Abs(mate.Distance(p) - 20f)).First();
		mate.cmd.MakePass(target, target.position2d, ShotType.normalPass, lofted);
		Assert.True(Play.Until(() => target.isBallDribbling, 6f));
		Assert.Same(mate, Ball.shotInf.passOwner);
		Assert.Equal(new[] { 2, 2 }, new[] { Home.stats.pass, Home.stats.validPass });  // with the kick-off pass
		Assert.Equal(new[] { 1, 1 }, new[] { mate.stats.pass, mate.stats.validPass });
	}

	[Fact]
	public void AShotFromTheShotAreaGoesOnGoalAndIsCountedAsAnAttempt()
	{
		KickOff(1);
		BasePlayer striker = StrikerOnTheBall(7f);  // 18 m out
		Assert.True(Away.zone.shotArea.InArea(striker.position2d));
		striker.cmd.MakeGoalShot(striker.cmd.CalcGoalShotPoint(false), false, false);
		Assert.True(Play.Until(() => Game.system.state == GameState.Goal || Away.goalkeeper.stats.keepShot > 0, 3f));
		Assert.Equal(new[] { 1, 1 }, new[] { Home.stats.shot, Home.stats.validShot });
		Assert.Contains(Game.system.events, e => e.state == GameState.GoalPosition && e.actionOwner == striker);
	}

	// The keeper's place: near his line while the ball is near, on the line from his goal to the ball.
	[Fact]
	public void TheKeeperStandsBetweenTheBallAndHisGoal()
	{
		KickOff(1);
		BasePlayer keeper = Away.goalkeeper;
		Vector2 goal = Away.zone.goalCentre;
		PutBall(goal - Home.vector.front * 12f + Home.vector.left * 6f, keeper);
		EngineHost.Advance(0.5f);
		Vector2 sync = keeper.tactic.syncCoord;
		Assert.InRange(Vector2.Distance(goal, sync), 1.5f, 3f);
		Vector2 a = Geom.Normalize(Ball.position2d - goal), b = sync - goal;
		Assert.True(Math.Abs(a.x * b.y - a.y * b.x) < 0.3f && a.x * b.x + a.y * b.y > 0);  // on the line toward the ball
	}

	[Fact]
	public void TheKeeperHoldsAShotAtHimAndThenPlaysTheBallOut()
	{
		KickOff(1);
		BasePlayer striker = StrikerOnTheBall(7f), keeper = Away.goalkeeper;
		striker.cmd.DoBallShot(keeper.position2d, 15f, 3f, ShotType.goalShot);
		Assert.True(Play.Until(() => keeper.isBallHandHold, 3f));
		Assert.Equal(new[] { 1, 1 }, new[] { keeper.stats.keepShot, Home.stats.validShot });
		Assert.True(Play.Until(() => Ball.shotInf.shotOwner == keeper, 5f));  // thrown or kicked out after 2 s
		Assert.False(keeper.isBallHandHold);
	}

	// A low dive at the feet that meets no ball ends in its own get-up; a shot at the corner then gets no dive until he is up.
	[Fact]
	public void AKeeperGettingUpFromALowDiveMakesNoSaveUntilHeIsUp()
	{
		KickOff(1);
		BasePlayer striker = StrikerOnTheBall(2f), keeper = Away.goalkeeper;
		Away.gkc.MakeJumping(Anim.k_top_kap_yer, GD.front, keeper.position2d);
		Assert.True(Play.Until(() => keeper.IsPlaying(Anim.k_kalkma), 3f));
		striker.cmd.DoBallShot(Away.zone.goalCentre + Home.vector.left * 3.3f, 20f, 3f, ShotType.goalShot);
		Assert.True(Play.Until(() => Away.gkc.isJumping || !keeper.IsPlaying(Anim.k_kalkma), 2f));
		Assert.False(Away.gkc.isJumping);
	}

	[Theory]
	[InlineData(GameState.Tanc)]
	[InlineData(GameState.Out)]
	[InlineData(GameState.Corner)]
	[InlineData(GameState.Freekick)]
	[InlineData(GameState.Penalty)]
	public void EachRestartOfTheRivalIsTakenAndPlayGoesOn(GameState state)
	{
		BasePlayer mate = KickOff(2);
		BasePlayer rival = Away.friends.First(p => p.isMainPos(MainPos.F)), back = Home.friends.First(p => p.isMainPos(MainPos.D));
		Vector2 front = Home.vector.front, left = Home.vector.left;
		if (state == GameState.Tanc) PutBall(new Vector2(10f, 34f), mate);                                  // over the touchline
		else if (state == GameState.Out) PutBall(Away.zone.goalCentre + front * 3f + left * 12f, mate);      // over Chile's goal line
		else if (state == GameState.Corner) PutBall(Home.zone.goalCentre - front * 3f + left * 12f, back);   // over Brazil's own goal line
		else
		{
			// fouled 25 m out, or in the box
			EngineHost.Advance(3f);  // (no penalty in the first 15 s)
			rival.position2d = Home.zone.goalCentre + front * (state == GameState.Penalty ? 12f : 25f) + left * 5f;
			Game.system.CheckFoulEvent(back, rival, true);
		}
		Assert.True(Play.Until(() => Game.system.state == state, 1f));
		Assert.Same(Away, Game.system.lastEvent.userTeam);
		EngineHost.Step();
		BasePlayer taker = Away.friends.Single(p => p.tactic.sysDuty != SysDutys.none);
		BasePlayer wall = null;
		Assert.Equal(state == GameState.Freekick, Play.Until(() => (wall = Home.friends.FirstOrDefault(p => p.tactic.sysDuty == SysDutys.makeBaraj)) != null, 0.5f));
		if (wall != null) Assert.True(Play.Until(() => wall.Distance(wall.tactic.dutyPoint) < 1f, 10f) && Game.system.state == state);  // the wall stands before the kick
		Assert.True(Play.Until(() => Game.system.isGameContinue, 15f), state + " not taken");
		Assert.Same(taker, Ball.shotInf.shotOwner);
		Assert.True(Vector2.Distance(Ball.shotInf.shotStart, Game.system.lastEvent.usePoint) < 1.5f);
		Assert.Equal(new[] { state == GameState.Corner ? 1 : 0, state == GameState.Freekick ? 1 : 0 }, new[] { Away.stats.corner, Away.stats.freekick });
	}

	[Fact]
	public void AGoalShowsOnTheMatchBarAndTheOtherSideKicksOff()
	{
		KickOff(1);
		BasePlayer striker = Home.friends.First(p => p.isMainPos(MainPos.F));
		striker.position2d = Away.zone.goalCentre - Home.vector.front * 8f;
		Away.goalkeeper.position2d = Away.zone.goalCentre + Home.vector.left * 15f;  // drawn out to the side
		PutBall(striker.position2d + Home.vector.front * 0.5f, Away.goalkeeper);
		Assert.True(Play.Until(() => striker.isBallDribbling, 3f));
		striker.cmd.MakeGoalShot(striker.cmd.CalcGoalShotPoint(false), false, false);
		Assert.True(Play.Until(() => Game.system.state == GameState.Goal, 3f));
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Home.stats.score, striker.stats.goal, Home.stats.validShot });
		Assert.True(Play.Until(() => Game.system.isGameContinue, 30f));  // the goal's replay, then the kick-off
		Assert.Equal("1 - 0", BitHost.Find("score").Text);
		Assert.Same(Away, Ball.shotInf.shotOwner.team);
	}

	[Theory]
	[InlineData(ControlType.user)]
	[InlineData(ControlType.automatic)]
	public void TheUsersFreeKickWaitsForHisKeyOrBrieflyForHisClick(ControlType control)
	{
		BasePlayer mate = KickOff(3);
		Settings.control = control;
		BasePlayer rival = Away.friends.Where(p => !p.isGkPlayer).OrderBy(p => p.Distance(mate)).First();
		Game.system.CheckFoulEvent(rival, mate, true);
		Assert.Equal(GameState.Freekick, Game.system.state);
		BasePlayer taker = Home.friends.Single(p => p.tactic.sysDuty == SysDutys.useFreekick);
		if (control == ControlType.user)
		{
			EngineHost.Advance(20f);
			Assert.Equal(GameState.Freekick, Game.system.state);  // the human takes it: the pass key
			Input.SetKey(KeyCode.S, true);
			EngineHost.Advance(0.2f);
			Input.SetKey(KeyCode.S, false);
			Assert.True(Play.Until(() => Game.system.isGameContinue, 3f));
		}
		else
		{
			Assert.True(Play.Until(() => taker.cmd.waitingUserKey, 12f));
			Assert.True(Play.Until(() => Game.system.isGameContinue, 8f));  // no click: after 3 s he takes it himself
		}
		Assert.Same(taker, Ball.shotInf.shotOwner);
	}

	[Fact]
	public void ARivalWinningTheBallOffTheCarrierCountsAStealAndALoss()
	{
		BasePlayer mate = KickOff(2);  // he keeps the ball: the user's side waits for keys
		Assert.True(Play.Until(() => Ball.owner.team == Away && Ball.isDribbling || !Game.system.isGameContinue, 20f));
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Away.stats.ballSteal, Home.stats.ballLose, Ball.owner.stats.ballSteal, mate.stats.ballLose });
	}
}

