/*
 * Drives the game's tournament flow end to end through menu clicks, engine time steps and direct
 * writes to the static tournament and match state. Each test boots the game on a data folder,
 * usually builds a France group A tournament in memory, and fills group results by hand. The tests
 * then check the standings grid, the step into the knockout rounds, extra time with a golden goal,
 * and the saved tournament file read back after a restart. Each test ends by resetting the static
 * tournament and game mode, so no test depends on another.
 */
using System.IO;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class TournamentTests : System.IDisposable
{
	// The tournament and the mode are statics: leave none behind for the next test's boot.
	public void Dispose() { Clear(); }

	/// <summary>
	/// Only these two statics are reset; anything else a previous boot left stays in place.
	/// </summary>
	static void Clear()
	{
		Tournament.current = null;
		Game.mode = GameMode.none;
	}

	static void Boot(string data)
	{
		// Clears before starting, so the boot never sees a tournament or mode left in memory by an
		// earlier test.
		Clear();
		Play.Start("_init", data);
	}

	// A fresh start with a Europe group A tournament for France in memory (as Continue finds it).
	static string StartWithFrance()
	{
		string data = Play.NewDataFolder();
		Boot(data);
		EUTeam.LoadTeams(EURegion.europa);
		Tournament.Create(EURegion.europa, EUGroup.a, "fra");
		return data;
	}

	// Group A fixtures: fra-rou, alb-sui | rou-sui, fra-alb | rou-alb, sui-fra.
	static void Results(params int[] goals)
	{
		// Each pair goals[2i], goals[2i+1] fills groupMatches[i] in fixture order and sets its
		// status to 1; an odd trailing value is dropped by the integer division.
		for (int i = 0; i < goals.Length / 2; i++)
		{
			EUMatch m = Tournament.current.groupMatches[i];
			m.status = 1;
			m.goal1 = goals[i * 2];
			m.goal2 = goals[i * 2 + 1];
		}
	}

	static GridRow[] Standings()
	{
		// Sorts by rowIndex so that index 0 is the top row shown in the grid, whatever order the
		// rows collection holds.
		return MenuTournament.current.grid_standing.rows.OrderBy(r => r.rowIndex).ToArray();
	}

	[Fact]
	public void GroupStandingsAddUpResultsAndSortByPointsThenGoalDifference()
	{
		StartWithFrance();
		// fra-rou 2-0, alb-sui 1-1, rou-sui 0-3, fra-alb 1-1 gives Switzerland and France 4 points
		// each, and Switzerland's goal difference of +3 beats France's +2.
		Results(2, 0, 1, 1, 0, 3, 1, 1);
		Play.Click("btn_continue", 1.5f);
		GridRow[] rows = Standings();
		Assert.Equal(new[] { "Switzerland", "France *", "Albania", "Romania" }, rows.Select(r => r.value("ad")).ToArray());
		Assert.Equal(new[] { "4", "4", "2", "0" }, rows.Select(r => r.value("p")).ToArray());
		Assert.Equal(new[] { "3", "2", "0", "-5" }, rows.Select(r => r.value("av")).ToArray());
		// Checks France's row cell by cell: two games, one win, one draw, three goals for and one
		// against.
		Assert.Equal(new[] { "2", "1", "1", "0", "3", "1" }, new[] { "o", "g", "b", "m", "a", "y" }.Select(k => rows[1].value(k)).ToArray());
		Assert.Equal(new[] { true, true, false, false }, rows.Select(r => r["status"].Visible).ToArray());
		Assert.Equal("2 - 0", MenuTournament.current.grid_m1.rows[0].value("skor"));
		Assert.Equal("V", MenuTournament.current.grid_m3.rows[0].value("skor"));
	}

	[Theory]
	[InlineData(1, true)]
	[InlineData(0, false)]
	public void AfterMatchdayThreeATopTwoTeamGoesToTheRoundOf16ElseItEnds(int fra, bool through)
	{
		string data = StartWithFrance();
		int rival = 1 - fra;
		// With fra = 1, France wins all three of its games 1-0 and every other match ends 0-0, so
		// France tops the group on 9 points; with fra = 0, France loses all three and finishes
		// bottom on 0.
		Results(fra, rival, 0, 0, 0, 0, fra, rival, 0, 0, rival, fra);
		Tournament.current.level = EULevel.m3;
		Play.Click("btn_continue", 1.5f);
		var saved = Serializer.Load<Tournament>(Path.Combine(data, "tournament"));
		Assert.Equal(through ? 1 : 0, saved.status);
		Assert.Equal(through ? EULevel.roundOf16 : EULevel.m3, saved.level);
		Assert.Equal(through, BitHost.Find("btn_next").Enabled);
		Assert.Equal(through, BitHost.Find("tab_roundOf16").Visible);
		Assert.Equal(through ? "France *" : "France *  (You Lost)", Standings()[through ? 0 : 3].value("ad"));
	}

	// A knockout ends 0-0 at full time (ended by the calls GameController makes after a golden-goal
	// replay), extra time starts, and the first goal (the ball put into a goal, found by the game's
	// goal check) ends the match.
	[Theory]
	[InlineData(EULevel.roundOf16, true, EULevel.quarterFinals, 1, "QUARTER FINALS")]
	[InlineData(EULevel.quarterFinals, false, EULevel.quarterFinals, 0, "QUARTER FINALS  (YOU LOST)")]
	[InlineData(EULevel.final, true, EULevel.final, 0, "EURO 2016 CHAMPION")]
	public void ADrawnKnockoutGoesToExtraTimeAndTheGoldenGoalDecidesIt(EULevel level, bool userScores, EULevel next, int status, string title)
	{
		StartWithFrance();
		// France wins its group with 9 points, so the knockout level set next is reachable.
		Results(1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
		Tournament.current.level = level;
		Play.Click("btn_continue", 1.5f);
		Play.Click("btn_next", 1.5f);
		Play.Click("btn_play", 5);
		EUMatch match = Game.match;
		Assert.Equal(level, match.level);
		Assert.True(Game.startGame);

		Assert.Equal(0, Game.homeTeam.stats.score + Game.awayTeam.stats.score);
		// Both calls are made by hand while the score is still 0-0, ending full time without
		// playing it out.
		Game.system.DoPeriodEnd(GameState.FullTime);
		Game.system.OnStateChange(GameState.FullTime);
		EngineHost.Advance(6);
		Assert.Equal(GameState.ExtraTime, Game.system.state);
		Assert.Equal("EXTRA TIME", BitHost.Find("btn next").FindControl("text").Text);
		Assert.Equal(0, match.status);

		Play.Click("btn next", 5);
		Assert.Equal(3, Game.system.period);
		Game.system.GameContinue();
		BaseTeam scorer = userScores ? Game.myTeam : Game.rivalTeam;
		Vector2 goal = scorer.rivalZone.goalCentre;
		// Moves the ball one unit beyond the goal centre, away from the pitch centre.
		goal.x += goal.x > 0 ? 1 : -1;
		Game.ball.shotInf.shotOwner = scorer.goalkeeper;
		Game.ball.height = 0.2f;
		Game.ball.position2d = goal;
		EngineHost.Advance(2);
		Assert.Equal(1, match.status);
		Assert.Equal(userScores ? 1 : 0, Game.myTeam.stats.score);
		Assert.Equal(userScores ? 0 : 1, Game.rivalTeam.stats.score);
		Assert.Equal(next, Tournament.current.level);
		Assert.Equal(status, Tournament.current.status);
		// Only a golden goal by the user in the final sets win; a losing final leaves the level at
		// final with status 0.
		Assert.Equal(level == EULevel.final && userScores, Tournament.current.win);

		EngineHost.Advance(30);
		Assert.Equal("NEXT", BitHost.Find("btn next").FindControl("text").Text);
		Play.Click("btn next", 3);
		Assert.Equal("TOURNAMENT", Menu.current.title.Text);
		Assert.True(BitHost.Find("tab_" + next).Visible);
		Assert.Equal(title, BitHost.Find("match title").Text);
		Assert.Equal(status == 1, BitHost.Find("btn_next").Enabled);
	}

	[Fact]
	public void ANewTournamentIsSavedAndContinueReloadsItAfterARestart()
	{
		string data = Play.NewDataFolder();
		Boot(data);
		Play.Click("btn_new", 1.5f);
		Play.Click("btn_t3", 1.5f);
		Play.Click("Japan", 0.2f);
		Play.Click("btn_start", 1.5f);
		Assert.True(File.Exists(Path.Combine(data, "tournament")));
		Tournament made = Tournament.current;

		Boot(data);
		Assert.True(BitHost.Find("btn_continue").FindControl("text").Enabled);
		Play.Click("btn_continue", 1.5f);
		Tournament t = Tournament.current;
		// Boot cleared the in-memory tournament, so a different instance shows that it was read
		// from the saved file.
		Assert.NotSame(made, t);
		Assert.Equal(new object[] { EURegion.asia, EUGroup.d, "jpn", EULevel.m1, 1 }, new object[] { t.region, t.group, t.teamId, t.level, t.status });
		// Compares fixtures through the concatenated team ids and level of each match.
		Assert.Equal(made.groupMatches.Select(m => m.team1_id + m.team2_id + m.level), t.groupMatches.Select(m => m.team1_id + m.team2_id + m.level));
		Assert.Equal(made.m_final.team1_id, t.m_final.team1_id);
		Assert.Equal("Japan *", Standings().Single(r => r.value("ad").StartsWith("Japan")).value("ad"));
		Assert.Equal("GROUP - D", BitHost.Find("tab_group").FindControl("text").Text);
	}
}
