/*
 * Drives the menus from the init scene to a quick match and checks how the match begins. It covers
 * the score bar, both line-ups in their own halves, the formation shapes, the tactics board's
 * points, each team's positional reading of the ball, and the referee's call when the ball crosses
 * a line. ToFormations and KickOff share the menu path. Lines turns positions into a count string,
 * and Forward projects a player onto his team's front. Loop and Leave place the ball by hand and
 * run single updates. Dispose resets the Game statics so each test starts with mode none.
 */
using System.Collections.Generic;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class KickoffTests : System.IDisposable
{
	public void Dispose()
	{
		Game.Reset();
		Game.mode = GameMode.none;
	}

	// Main menu -> quick match: France (second page) against Brazil -> the formation screen.
	static void ToFormations(bool twoD = false)
	{
		// Each run gets a new temporary data folder, so nothing saved by an earlier test is read.
		Play.Start("_init", Play.NewDataFolder());
		if (twoD)
		{
			// The 2D engine is picked on the settings screen; the test checks it through each
			// player's mode being d2.
			Play.Click("btn_settings");
			Play.Click("btn_n4", 0);
			Play.Click("btn_next");
		}
		Play.Click("btn_quick");
		Play.Click("btn_n1");
		Play.Click("France", 0);
		Play.Click("Brazil", 0);
		Play.Click("btn_next");
	}

	static void KickOff(bool twoD = false)
	{
		ToFormations(twoD);
		Play.Click("4 - 3 - 3", 0);
		Play.Click("btn_play", 3);
	}

	static string Lines(IEnumerable<MainPos> players)
	{
		// Counts G, D, M and F in that order: a keeper, four backs, three midfielders and three
		// forwards give "1 - 4 - 3 - 3", and an empty line gives 0.
		return string.Join(" - ", new[] { MainPos.G, MainPos.D, MainPos.M, MainPos.F }.Select(m => players.Count(p => p == m)));
	}

	static float Forward(BaseTeam team, BasePlayer p)
	{
		// This is the dot product of the player's position with his team's front vector, so the
		// centre spot gives 0 and the own half reads at or below 0.
		return p.position2d.x * team.vector.front.x + p.position2d.y * team.vector.front.y;
	}

	// Picking the rival half a second after one's own team fades the info line in again from 0 at
	// its own pace, 0.5 a second; the first fade is dropped.
	[Fact]
	public void EachPickFadesTheInfoLineInAgainFromZero()
	{
		Play.Start("_init", Play.NewDataFolder());
		Play.Click("btn_quick");
		Play.Click("Brazil", 0.5f);
		Play.Click("Chile#1", 1);
		Assert.Equal("READY", BitHost.Find("info").Text);
		// One second of fading at 0.5 a second from 0 gives 0.5, checked to three places.
		Assert.Equal(0.5, JQ.GetOpacity(BitHost.Find("info")), 3);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PlayLeadsToTheKickOffWithBothLineUpsInTheirOwnHalves(bool twoD)
	{
		KickOff(twoD);
		// These are the bar's four texts read in order: home name, score, away name and clock.
		Assert.Equal(new[] { "FRA", "0 - 0", "BRA", "0:00" }, new[] { "homeTeamName", "score", "awayTeamName", "time" }.Select(n => BitHost.Find(n).Text));
		Assert.Equal(GameState.Centre, Game.system.state);
		// The ball must sit within 1 cm of the centre spot.
		Assert.True(Game.ball.position2d.magnitude < 0.01f);
		BaseTeam home = Game.homeTeam, away = Game.awayTeam;
		Assert.Same(Game.myTeam, home);
		Assert.Equal(new[] { User.tactics, Rival.tactics }, new[] { home.tactics, away.tactics });  // the instructions they play
		Assert.Equal("1 - 4 - 3 - 3", Lines(home.friends.Select(p => p.tactic.mainPosition)));
		Assert.Equal("1 - 4 - 4 - 2", Lines(away.friends.Select(p => p.tactic.mainPosition)));  // the rival's tactics
		foreach (BaseTeam team in new[] { home, away })
		{
			Assert.All(team.friends, p => Assert.Equal(twoD ? EngineMode.d2 : EngineMode.d3, p.mode));
			// The 0.01 margin lets players stand on the halfway line.
			Assert.All(team.friends, p => Assert.True(Forward(team, p) <= 0.01f, "own half"));
			BasePlayer[] backs = team.friends.Where(p => p.isMainPos(MainPos.D)).ToArray();
			// The keeper must stand more than 40 m back along his team's front.
			Assert.True(Forward(team, team.goalkeeper) < -40f);
			// The most advanced defender must still be behind the deepest midfielder or forward.
			Assert.True(backs.Max(p => Forward(team, p)) < team.friends.Where(p => p.isMainPos(MainPos.M) || p.isMainPos(MainPos.F)).Min(p => Forward(team, p)));
		}
		// Single requires exactly one home player with the useCentre duty, and he must hold the
		// ball within 1 m of it.
		BasePlayer taker = home.friends.Single(p => p.tactic.sysDuty == SysDutys.useCentre);
		Assert.Same(taker, Game.ball.owner);
		Assert.True(taker.Distance(Game.ball.position2d) < 1f);
	}

	[Fact]
	public void EachFormationPutsElevenPlayersOnItsLinesFromTheKeeperForward()
	{
		ToFormations();
		foreach (string formation in new[] { "4 - 5 - 1", "4 - 4 - 2", "4 - 3 - 3", "3 - 5 - 2", "3 - 4 - 3" })
		{
			Play.Click(formation, 0);
			List<TacticalPoint> points = User.GetAcePlayers().Select(p => p.tacticsHandler.point).ToList();
			Assert.Equal("1 - " + formation, Lines(points.Select(p => p.mainPosition)));
			// The value -100 is below any pitch x, so the keeper's line always passes; after that,
			// each line's nearest x must exceed the previous line's farthest.
			float back = -100f;
			foreach (MainPos line in new[] { MainPos.G, MainPos.D, MainPos.M, MainPos.F })
			{
				List<Vector2> at = points.Where(p => p.mainPosition == line).Select(p => p.WorldCoord).ToList();
				Assert.True(at.Min(v => v.x) > back, formation + " " + line);
				back = at.Max(v => v.x);
				// A line of three or more players must spread past 10 m on both sides of the
				// pitch's length axis.
				if (at.Count > 2) Assert.True(at.Min(v => v.y) < -10f && at.Max(v => v.y) > 10f, formation + " " + line);
			}
		}
	}

	[Fact]
	public void ABoardPointTakesThePositionAndLevelOfTheZonesItLiesIn()
	{
		Play.Start("_init", Play.NewDataFolder());
		List<TacticalPoint> points = TacticsEditor.points;
		// The board has 54 points; the rows check mainPosition, position and level at four
		// indexes.
		Assert.Equal(54, points.Count);
		Assert.Equal(new object[] { MainPos.G, TacticPos.GK, 0 }, new object[] { points[12].mainPosition, points[12].position, points[12].level });
		Assert.Equal(new object[] { MainPos.D, TacticPos.DL, 2 }, new object[] { points[33].mainPosition, points[33].position, points[33].level });
		Assert.Equal(new object[] { MainPos.M, TacticPos.DMC, 1 }, new object[] { points[37].mainPosition, points[37].position, points[37].level });
		Assert.Equal(new object[] { MainPos.F, TacticPos.FR, 1 }, new object[] { points[40].mainPosition, points[40].position, points[40].level });
	}

	[Fact]
	public void AreaLevelAndSyncPointFollowTheBallInEachTeamsFrame()
	{
		KickOff();
		BaseTeam home = Game.homeTeam, away = Game.awayTeam;
		Game.system.GameContinue();
		BasePlayer back = home.friends.First(p => p.isMainPos(MainPos.D)), rival = away.friends.First(p => p.isMainPos(MainPos.D));

		Loop(new Vector2(50f, 0f));
		// With the ball at x 50 the home level is 0 and the away level is 7; at -50 the values
		// swap, so each team reads the ball in its own frame.
		Assert.Equal(new[] { 0, 7 }, new[] { home.pm.attackPD.areaLevel, away.pm.attackPD.areaLevel });
		Loop(new Vector2(-50f, 0f));
		Assert.Equal(new[] { 7, 0 }, new[] { home.pm.attackPD.areaLevel, away.pm.attackPD.areaLevel });

		// The shape moves half the ball's run along the pitch and leans 0.3 of it sideways.
		Loop(Vector2.zero);
		// These are the sync coordinates with the ball on the spot, the baseline for the move.
		Vector2 b0 = back.tactic.syncCoord, r0 = rival.tactic.syncCoord;
		Loop(new Vector2(20f, 10f));
		// Moving the ball by (20, 10) gives 10 along the pitch (half of 20) and 3 sideways (0.3 of
		// 10); both teams shift by the same world offset.
		Assert.True(Vector2.Distance(back.tactic.syncCoord - b0, new Vector2(10f, 3f)) < 0.01f);
		Assert.True(Vector2.Distance(rival.tactic.syncCoord - r0, new Vector2(10f, 3f)) < 0.01f);

		// The same spot by the far corner flag is the home side's front left and the rival's back right.
		back.position2d = rival.position2d = new Vector2(50f, 25f);
		Loop(Vector2.zero);
		Assert.Equal(new object[] { 0, Wings.left, WingSide.leftOut, 3 }, new object[] { back.pd.areaLevel, back.pd.wing, back.pd.invWingSide, back.pd.wingLevel });
		Assert.Equal(new object[] { 7, Wings.right, WingSide.rightOut, 3 }, new object[] { rival.pd.areaLevel, rival.pd.wing, rival.pd.invWingSide, rival.pd.wingLevel });
	}

	/// <summary>
	/// Places the ball, then runs each team's pm.Loop once, home first, without stepping the
	/// engine.
	/// </summary>
	static void Loop(Vector2 ball)
	{
		Game.ball.position2d = ball;
		Game.homeTeam.pm.Loop();
		Game.awayTeam.pm.Loop();
	}

	[Fact]
	public void ABallBeyondEachLineLandsInTheRightArea()
	{
		KickOff();
		BasePlayer h = Game.homeTeam.friends[5], a = Game.awayTeam.friends[5];
		// Each call leaves the ball just past a line with a given last toucher; a and h are one
		// player from each side.
		Assert.Equal(GameState.Goal, Leave(-55.2f, 3.5f, 0.3f, a));
		Assert.Equal("BRA", Game.system.lastEvent.userTeam.rivalTeam.data.kisaAd);
		// A height of 2.6 between the posts is over the bar, so the call is Out rather than Goal.
		Assert.Equal(GameState.Out, Leave(-55.2f, 0f, 2.6f, a));      // over the bar: goal kick
		Assert.Equal(GameState.Corner, Leave(-55.2f, 4f, 0.3f, h));   // past the post, off a defender
		Assert.Equal(GameState.Corner, Leave(-55.2f, -33f, 0.3f, h)); // past the corner flag
		Assert.Equal(GameState.Goal, Leave(55.2f, -3.5f, 0.3f, h));
		Assert.Equal(GameState.Out, Leave(55.2f, 30f, 0.3f, h));
		// The same spot as the line above gives Out off h but Corner off a.
		Assert.Equal(GameState.Corner, Leave(55.2f, 30f, 0.3f, a));
		// At x ±54.8 the ball is still inside the goal lines but past the touchline at y ±32.7.
		Assert.Equal(GameState.Tanc, Leave(54.8f, 32.7f, 0.3f, h));
		Assert.Equal(GameState.Tanc, Leave(-54.8f, -32.7f, 0.3f, a));
		// One goal each, from the first call and from the one at x 55.2.
		Assert.Equal(new[] { 1, 1 }, new[] { Game.homeTeam.stats.score, Game.awayTeam.stats.score });
	}

	// Play on, the ball last touched by p at (x, y) and the given height: the referee's call.
	static GameState Leave(float x, float y, float height, BasePlayer p)
	{
		// Play restarts before every call, so each call starts from open play and not from the
		// previous restart.
		Game.system.GameContinue();
		// The last toucher and the shot owner are both set.
		Game.ball.shotInf.lastTouch = Game.ball.shotInf.shotOwner = p;
		Game.ball.position2d = new Vector2(x, y);
		Game.ball.height = height;
		Game.system.Loop();
		return Game.system.state;
	}
}
