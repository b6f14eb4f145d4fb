/*
 * Tests the referee's foul, card, injury, penalty and offside calls in a quick match started from
 * the menus. Kickoff builds the match, Stage places the two players and the ball, and Foul seeds
 * Unity's Random before calling CheckFoulEvent, so each seed gives a repeatable draw. Tackles and
 * FoulWith run seeds 1 to 400 over one staged tackle, either to collect every outcome or to stop
 * at the first wanted one. All helpers work on the static Game state, so Kickoff must come first
 * in each test.
 */
using System.Collections.Generic;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class RefereeTests : System.IDisposable
{
	/// <summary>
	/// Game is static and outlives each test, so the mode is reset here.
	/// </summary>
	public void Dispose() { Game.mode = GameMode.none; }

	// Quick match Belgium (the user, team 1) against Brazil (team 2), played until the kick-off pass.
	static GameSystem Kickoff()
	{
		Game.system = null;  // a match an earlier test left behind is not this one
		Play.Start("_init", Play.NewDataFolder());
		// Each click is asserted with the button name as its message, and one engine second passes
		// before the next click.
		foreach (string b in new[] { "btn_quick", "Belgium#0", "Brazil#1", "btn_next", "btn_play" })
		{
			Assert.True(BitHost.Click(b), b);
			EngineHost.Advance(1);
		}
		Assert.True(Play.Until(() => Game.system != null && Game.system.state == GameState.Continue, 20));
		return Game.system;
	}

	/// <summary>
	/// The index counts outfield players only: Outfield(team, 9) is the tenth non-keeper, and
	/// ElementAt throws if there are fewer.
	/// </summary>
	static BasePlayer Outfield(BaseTeam team, int i) { return team.friends.Where(p => !p.isGkPlayer).ElementAt(i); }

	// The fouled player runs at the goal he attacks, dist from it; the fouler comes from behind.
	static void Stage(BasePlayer fouler, BasePlayer fouled, float dist)
	{
		// The fouled player stands dist behind the rival goal along his own back vector, facing
		// it; the fouler is 0.8 further back on the same line and the ball is at the fouled
		// player's feet.
		Vector2 goal = fouled.rivalZone.goalCentre;
		fouled.position2d = goal + fouled.vector.back * dist;
		fouled.LookAt(goal);
		fouler.position2d = fouled.position2d + fouled.vector.back * 0.8f;
		Game.ball.position2d = fouled.position2d;
		fouled.team.pm.Loop();
	}

	// A seeded tackle from open play: whether the referee called a foul.
	static bool Foul(BasePlayer fouler, BasePlayer fouled, int seed)
	{
		// State is set to Continue first, so any change seen after CheckFoulEvent comes from this
		// call alone.
		Game.system.SetState(GameState.Continue);
		UnityEngine.Random.InitState(seed);
		Game.system.CheckFoulEvent(fouler, fouled);
		// A called foul is detected only as a change of state, such as to Freekick or Penalty.
		return Game.system.state != GameState.Continue;
	}

	// Seeds 1-400 with fresh stats but the card and injury held: the card given and the fouled
	// player's state after each foul, and whether the event told of an injury.
	static List<(CardState card, DisabilityState hurt, bool told)> Tackles(BasePlayer fouler, BasePlayer fouled, CardState card, DisabilityState hurt)
	{
		// Stats are cleared on every seed so cards from earlier seeds don't build up; the held
		// card and injury are then set again, and only fouls that were called are recorded.
		var fouls = new List<(CardState, DisabilityState, bool)>();
		for (int seed = 1; seed <= 400; seed++)
		{
			fouler.stats.ClearStats();
			fouled.stats.ClearStats();
			fouler.stats.card = card;
			fouled.stats.disability = hurt;
			if (Foul(fouler, fouled, seed)) fouls.Add((Game.system.lastEvent.cardState, fouled.stats.disability, Game.system.lastEvent.disability));
		}
		return fouls;
	}

	static void FoulWith(BasePlayer fouler, BasePlayer fouled, System.Func<EventInfo, bool> wanted)
	{
		// Only the fouler's stats are cleared; the loop returns at the first matching foul and
		// leaves the match in that foul's state.
		for (int seed = 1; seed <= 400; seed++)
		{
			fouler.stats.ClearStats();
			if (Foul(fouler, fouled, seed) && wanted(Game.system.lastEvent)) return;
		}
		Assert.Fail("no such foul");
	}

	/// <summary>
	/// Null when nobody has the duty; SingleOrDefault throws if two players have it.
	/// </summary>
	static BasePlayer Taker(BaseTeam team, SysDutys duty) { return team.friends.SingleOrDefault(p => p.tactic.sysDuty == duty); }

	/// <summary>
	/// Distinct values in sort order, so the expected arrays below follow the enums' order.
	/// </summary>
	static T[] Seen<T>(IEnumerable<T> values) { return values.Distinct().OrderBy(v => v).ToArray(); }

	[Fact]
	public void TheCardDrawGivesEachCardAndAHeldYellowTurnsToRed()
	{
		GameSystem s = Kickoff();
		BasePlayer fouler = Outfield(s.team1, 1), fouled = Outfield(s.team2, 9);
		Stage(fouler, fouled, 22f);
		Assert.True(fouled.pd.areaLevel < 3);

		// Over 400 seeds with no card held, each of none, yellow and red comes up; with a yellow
		// held, the yellow outcome shows as yellowToRed.
		Assert.Equal(new[] { CardState.none, CardState.yellow, CardState.red }, Seen(Tackles(fouler, fouled, CardState.none, DisabilityState.none).Select(f => f.card)));
		Assert.Equal(new[] { CardState.none, CardState.yellowToRed, CardState.red }, Seen(Tackles(fouler, fouled, CardState.yellow, DisabilityState.none).Select(f => f.card)));
	}

	[Fact]
	public void AKeeperIsNeverSentOffAndAHeldYellowGivesHimAWarning()
	{
		GameSystem s = Kickoff();
		BasePlayer keeper = s.team1.goalkeeper, fouled = Outfield(s.team2, 9);
		Stage(keeper, fouled, 22f);

		Assert.Equal(new[] { CardState.none, CardState.yellow }, Seen(Tackles(keeper, fouled, CardState.none, DisabilityState.none).Select(f => f.card)));
		// With a yellow already held, the keeper's yellow outcome shows as warning, and red never
		// appears in either run.
		Assert.Equal(new[] { CardState.none, CardState.warning }, Seen(Tackles(keeper, fouled, CardState.yellow, DisabilityState.none).Select(f => f.card)));
	}

	[Fact]
	public void TheInjuryDrawHurtsAndASecondKnockMakesAMildInjuryWorse()
	{
		GameSystem s = Kickoff();
		BasePlayer fouler = Outfield(s.team1, 1), fouled = Outfield(s.team2, 9);
		Stage(fouler, fouled, 30f);

		var fouls = Tackles(fouler, fouled, CardState.none, DisabilityState.none);
		// An uninjured player can end up mild or normal, and the event reports an injury exactly
		// when one happened.
		Assert.Equal(new[] { DisabilityState.none, DisabilityState.mild, DisabilityState.normal }, Seen(fouls.Select(f => f.hurt)));
		Assert.All(fouls, f => Assert.Equal(f.hurt != DisabilityState.none, f.told));
		// With a mild injury held, he stays mild or becomes normal, and only the change to normal
		// is reported.
		fouls = Tackles(fouler, fouled, CardState.none, DisabilityState.mild);
		Assert.Equal(new[] { DisabilityState.mild, DisabilityState.normal }, Seen(fouls.Select(f => f.hurt)));
		Assert.All(fouls, f => Assert.Equal(f.hurt == DisabilityState.normal, f.told));
	}

	[Theory]
	[InlineData(25f, false)]
	[InlineData(10f, true)]
	public void ATackleThatIsAFoulGivesAFreeKickWithAWallOrInTheBoxAPenalty(float dist, bool box)
	{
		GameSystem s = Kickoff();
		Assert.True(Play.Until(() => Time.time > 15f, 10));  // the 15 s penalty cooldown also runs from the game's start
		BasePlayer fouler = Outfield(s.team1, 1), fouled = Outfield(s.team2, 9);
		Stage(fouler, fouled, dist);
		Vector2 spot = fouled.position2d;
		BasePlayer set = Outfield(s.team2, 2);  // the rival's tactics name him for penalties and free kicks
		// One player is both penalty and free kick taker, so the same player is expected whichever
		// kick is given.
		s.team2.tactics.penaltyUser = s.team2.tactics.freekickUser = set.info;
		FoulWith(fouler, fouled, e => true);

		EventInfo foul = s.lastEvent;
		Assert.Equal(box ? GameState.Penalty : GameState.Freekick, s.state);
		Assert.Equal(s.team2, foul.userTeam);
		Assert.Equal(1, s.team1.stats.foul);
		// A penalty is taken from team1's penalty spot, and a free kick from where the fouled
		// player stood.
		Assert.Equal(box ? s.team1.zone.penaltySpot : spot, foul.usePoint);
		Assert.Same(set, Taker(s.team2, box ? SysDutys.usePenalty : SysDutys.useFreekick));
		Assert.Same(set, Game.ball.owner);
		EngineHost.Advance(1);
		Assert.Contains(BitHost.Screen(), l => l.Contains(box ? "\"PENALTY\"" : "\"FOUL\""));
		// A free kick also gives some team1 player the makeBaraj duty.
		if (!box) Assert.Contains(s.team1.friends, p => p.tactic.sysDuty == SysDutys.makeBaraj);
		// Waits until play moves past this set piece, by a new state or a new event.
		Assert.True(Play.Until(() => s.state != foul.state || s.lastEvent != foul, 40));
	}

	[Fact]
	public void ASentOffPlayerLeavesAfterSixSecondsAndPlayGoesOnWithTen()
	{
		GameSystem s = Kickoff();
		BasePlayer fouler = Outfield(s.team1, 1), fouled = Outfield(s.team2, 9);
		Stage(fouler, fouled, 22f);
		FoulWith(fouler, fouled, e => e.cardState == CardState.red);

		Assert.Equal("rcard", BitHost.Find("_icon").Image.name);
		Assert.Equal(1, s.team1.stats.rcard);
		// While the send-off runs, the rival has no free kick taker yet.
		Assert.True(s.sendingOffPlayer);
		Assert.Null(Taker(s.team2, SysDutys.useFreekick));
		// After 6.5 s the fouler is gone and a taker is named; five seconds after play resumes the
		// team still has ten.
		EngineHost.Advance(6.5f);
		Assert.False(s.sendingOffPlayer);
		Assert.Equal(10, s.team1.friends.Count);
		Assert.DoesNotContain(fouler, s.team1.friends);
		Assert.NotNull(Taker(s.team2, SysDutys.useFreekick));
		Assert.True(Play.Until(() => s.state == GameState.Continue, 40));
		EngineHost.Advance(5);
		Assert.Equal(10, s.team1.friends.Count);
	}

	[Theory]
	[InlineData(3f, true)]
	[InlineData(35f, false)]
	public void APassIntoTheOffsideAreaGivesTheDefendersAFreeKick(float dist, bool offside)
	{
		GameSystem s = Kickoff();
		BasePlayer passer = Outfield(s.team1, 5), target = Outfield(s.team1, 9);
		Vector2 goal = s.team1.rivalZone.goalCentre;
		// The passer is 30 behind the goal team1 attacks, and the target is dist behind it and 10
		// to the left: 3 gives offside, 35 does not.
		passer.position2d = goal + s.team1.vector.back * 30f;
		Game.ball.position2d = passer.position2d;
		target.position2d = goal + s.team1.vector.back * dist + s.team1.vector.left * 10f;
		passer.ballControl.shotType = ShotType.normalPass;
		passer.ballControl.targetPlayer = target;
		passer.ballControl.shotTarget = target.position2d;
		passer.cmd.OnBallShot(BallControlType.shot, Anim.none);

		Assert.Equal(offside ? GameState.Offside : GameState.Continue, s.state);
		Assert.Equal(offside ? 1 : 0, s.team1.stats.offside);
		if (!offside) return;
		Assert.Same(s.team2, s.lastEvent.userTeam);
		Assert.Same(target, s.lastEvent.affected);
		Assert.True(s.lastEvent.useRegion.Contains(s.lastEvent.usePoint));  // the lane kept clear for the kick starts at the offside spot
		Assert.Same(Taker(s.team2, SysDutys.useFreekick), Game.ball.owner);
		Assert.True(Play.Until(() => s.state == GameState.Continue, 40));
	}
}
