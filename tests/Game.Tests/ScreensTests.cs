/*
 * Drives a seeded quick match through the menus and checks the half time, settings, full time and
 * analysis screens. QuickMatch.Start sets a PC platform, clicks through to a Brazil v Argentina
 * match and waits for live play. Until wraps Play.Until and presses S when the user's own set
 * piece waits too long. Clear puts the static Settings, Game flags and platform back for the next
 * test.
 */
using System;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

// A quick match as the player starts it on a PC (keyboard, debug keys): main menu, Quick match,
// Brazil v Argentina, formation, Play.
static class QuickMatch
{
	public static void Start(int seed = 2)
	{
		EngineHost.platform = RuntimePlatform.WindowsEditor;
		Play.Start("_init", Play.NewDataFolder(), 2f, seed);
		foreach (string name in new[] { "btn_quick", "Brazil", "Argentina#1", "btn_next", "btn_play" }) Play.Click(name, 2f);
		Until(() => Game.system != null && Game.system.isGameContinue, 20f);
	}

	public static void Key(KeyCode key)
	{
		// The key is held for exactly one engine step.
		Input.SetKey(key, true);
		EngineHost.Step();
		Input.SetKey(key, false);
	}

	// In user control the user's own free kicks, corners, goal kicks and penalties wait for his key:
	// the test presses the pass key (S) every 2 s until the taker, once at the ball, takes it.
	public static void Until(Func<bool> done, float seconds)
	{
		float wait = 0;
		Assert.True(Play.Until(() =>
		{
			if (done()) return true;
			// With no match yet, the state is treated as Continue, so no waiting builds up.
			GameState s = Game.system != null ? Game.system.state : GameState.Continue;
			// Wait builds up only during the user team's set pieces and resets otherwise. With 0.5
			// s frames, the fifth frame makes it 2.5, S is pressed and the count starts again.
			wait = (s == GameState.Freekick || s == GameState.Corner || s == GameState.Out || s == GameState.Penalty || s == GameState.Offside) && Game.system.lastEvent.userTeam == Game.myTeam ? wait + Time.deltaTime : 0;
			if (wait > 2f) { Key(KeyCode.S); wait = 0; }
			return false;
		}, seconds), "timed out");
	}

	public static string Text(string name)
	{
		return BitHost.Find(name).Text;
	}

	public static string Cell(GridController grid, string key, string column)
	{
		// First throws if no row has that key.
		return grid.rows.First(r => r.value("key") == key).value(column);
	}

	public static void Clear()
	{
		// Puts back the settings and flags the tests change, including the platform Start sets.
		Settings.control = ControlType.user;
		Settings.cameraView = CameraView.near;
		Settings.engine = EngineMode.d3;
		Game.mode = GameMode.none;
		Game.startGame = false;
		EngineHost.platform = RuntimePlatform.LinuxPlayer;
	}
}

public class ScreensTests : IDisposable
{
	public void Dispose() { QuickMatch.Clear(); }

	[Fact]
	public void HalfTimeShowsTheHalfAndNextPlaysTheSecondHalfFromTheOtherSide()
	{
		QuickMatch.Start();
		GD homeSide = Game.homeTeam.direction;
		EngineHost.Advance(3f);
		QuickMatch.Key(KeyCode.H);
		QuickMatch.Until(() => MacSonu.current.control.Visible, 40f);
		Assert.Equal(GameState.HalfTime, Game.system.state);
		Assert.True(Game.isPause);
		Assert.Equal("HALF TIME", QuickMatch.Text("mac_durum"));
		Assert.Equal("SECOND HALF", QuickMatch.Text("btn next/text"));

		Play.Click("btn next", 0.5f);
		Assert.Equal(GameState.Centre, Game.system.state);
		Play.Click("btn_ayarlar", 0.5f);
		Assert.False(Stage.settings.Visible);
		Assert.False(Game.isPause);
		Assert.Equal(2, Game.system.period);
		// The second half starts with the home team facing the other way and the clock from 45.
		Assert.NotEqual(homeSide, Game.homeTeam.direction);
		Assert.True(OyunUstMenu.current.control.Visible);
		QuickMatch.Until(() => Game.system.isGameContinue, 20f);
		EngineHost.Advance(2f);
		Assert.StartsWith("45:", QuickMatch.Text("time"));
	}

	[Fact]
	public void TheSettingsWindowPausesSwitchesCameraAndControlAndResumes()
	{
		QuickMatch.Start();
		EngineHost.Advance(2f);
		Play.Click("btn_ayarlar", 1.5f);
		Assert.True(Game.isPause);
		Vector3 ball = Game.ball.position;
		string clock = Game.system.GetTime();
		EngineHost.Advance(2f);
		// While paused, the ball and the clock stay put for two seconds.
		Assert.Equal(new object[] { ball, clock }, new object[] { Game.ball.position, Game.system.GetTime() });

		// Each btn_n2 click changes the camera: the first gives wide at FOV 45, the second another
		// position, and after resume the view is top.
		Play.Click("btn_n2", 0.5f);
		Assert.Equal(new object[] { CameraView.wide, 45f, new Vector3(0, 30, -40) }, new object[] { Settings.cameraView, Cam.game.fieldOfView, Cam.game.transform.localPosition });
		Play.Click("btn_n2", 0.5f);
		Assert.Equal(new Vector3(0, 44, -38), Cam.game.transform.localPosition);
		Play.Click("btn_b1", 0.5f);
		Assert.Equal(ControlType.automatic, Settings.control);

		Play.Click("btn_devam", 1.5f);
		Assert.False(Game.isPause);
		Assert.True(Stage.game.Visible);
		Assert.Equal(new object[] { CameraView.top, 45f }, new object[] { Settings.cameraView, Cam.game.fieldOfView });
		// The clock runs again after resume.
		QuickMatch.Until(() => Game.system.GetTime() != clock, 2f);

		Play.Click("btn_ayarlar", 1.5f);
		Play.Click("btn_exit", 3f);
		Assert.Equal("QUICK MATCH", QuickMatch.Text("title"));
	}

	[Fact]
	public void FullTimeShowsThisMatchsStatisticsAndAnalysisAndNextGoesBackToTheQuickMatchScreen()
	{
		QuickMatch.Start();
		BasePlayer fouler = Game.awayTeam.friends[6];
		// The away team's foul on a home player is the one FOULS counted in the away column.
		Game.system.CheckFoulEvent(fouler, Game.homeTeam.friends[6], true);
		EngineHost.Advance(1f);
		QuickMatch.Until(() => Game.system.isGameContinue, 20f);
		EngineHost.Advance(3f);
		QuickMatch.Key(KeyCode.X);
		QuickMatch.Until(() => MacSonu.current.control.Visible, 40f);
		Assert.Equal(new[] { "FULL TIME", "NEXT" }, new[] { QuickMatch.Text("mac_durum"), QuickMatch.Text("btn next/text") });
		Assert.Equal(1, Game.awayTeam.stats.foul);
		Assert.Equal("1", QuickMatch.Cell(MacIst.current.grid_mac_ist, "FOULS", "value2"));

		Play.Click("tabControl/Tab2", 0.5f);
		// The first analysis row is the user team's first player, and his run distance shows with
		// " M".
		BasePlayer first = (BasePlayer)OyuncuAnaliz.current.grid_players.rows.First(r => r.rowIndex == 0).data;
		Assert.Equal(Game.myTeam.friends[0], first);
		Assert.True(first.analysis.GetRunDistance() > 0);
		Assert.Equal(first.analysis.GetRunDistance() + " M", QuickMatch.Cell(OyuncuAnaliz.current.grid2_info, "Koşu Mesafesi", "value"));
		Assert.Equal(first.stats.scoreAsText, QuickMatch.Text("sel_skor"));

		Play.Click("btn next", 3f);
		Assert.False(Game.startGame);
		Assert.Equal("QUICK MATCH", QuickMatch.Text("title"));
	}

	[Fact]
	public void AnalysisKeepsAPlayersPointsPerHalfInHisTeamsOwnFrame()
	{
		QuickMatch.Start();
		EngineHost.Advance(8f);
		QuickMatch.Key(KeyCode.H);
		QuickMatch.Until(() => MacSonu.current.control.Visible, 40f);
		BasePlayer home = Game.homeTeam.goalkeeper, away = Game.awayTeam.goalkeeper;
		// In the first half the home keeper is on negative x and the away keeper on positive x.
		Assert.True(home.position.x < 0 && away.position.x > 0);
		var first = Points(away, 1);
		Assert.True(first.Count > 20);
		// Both keepers' first-half points lie below -30 even though they stand on opposite sides,
		// so points are kept in each team's own frame.
		Assert.All(Points(home, 1).Concat(first), v => Assert.True(v.x < -30f, v.ToString()));
		Assert.Empty(Points(away, 2));
		string run = QuickMatch.Cell(OyuncuAnaliz.current.grid2_info, "Koşu Mesafesi", "value");

		Play.Click("btn next", 0.5f);
		QuickMatch.Until(() => Game.system.isGameContinue, 20f);
		EngineHost.Advance(8f);
		QuickMatch.Key(KeyCode.X);
		QuickMatch.Until(() => MacSonu.current.control.Visible, 40f);
		// After the sides change, the first-half count is unchanged and the second-half points are
		// also below -30.
		Assert.True(away.position.x < 0);
		Assert.Equal(first.Count, Points(away, 1).Count);
		Assert.True(Points(away, 2).Count > 20);
		Assert.All(Points(away, 2), v => Assert.True(v.x < -30f, v.ToString()));
		// After the second half the run cell shows the home keeper's total, which differs from the
		// half time value.
		Assert.Equal(home.analysis.GetRunDistance() + " M", QuickMatch.Cell(OyuncuAnaliz.current.grid2_info, "Koşu Mesafesi", "value"));
		Assert.NotEqual(run, QuickMatch.Cell(OyuncuAnaliz.current.grid2_info, "Koşu Mesafesi", "value"));
	}

	static System.Collections.Generic.List<Vector2> Points(BasePlayer p, int half)
	{
		// Offence and defence points are joined into one list for the half.
		return p.analysis.GetPoints(PointState.offence, half).Concat(p.analysis.GetPoints(PointState.defence, half)).ToList();
	}
}
