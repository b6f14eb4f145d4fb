using System;
using System.Linq;
using System.Reflection;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

// The user's side in a quick match Brazil - Chile, played with keys (PC), joystick and touch pad (mobile) or
// clicks on the pitch (automatic control). The match engine is seeded: each seed below gives the situation named.
public class ControlTests : IDisposable
{
	public void Dispose()
	{
		EngineHost.platform = RuntimePlatform.WindowsEditor;
		Settings.control = ControlType.user;
		Game.mode = GameMode.none;
	}

	// From the boot to the first frame after kick-off where our player has the ball.
	static BasePlayer KickOff(RuntimePlatform platform, int seed)
	{
		EngineHost.platform = platform;
		Play.Start("_init", Play.NewDataFolder(), 2f, seed);
		foreach (string name in new[] { "btn_quick", "Brazil", "Chile#1", "btn_next", "4 - 3 - 3", "btn_play" }) Play.Click(name);
		EngineHost.Advance(2f);
		return Until(() => Game.ball.isDribbling && Game.ball.owner.team == Game.myTeam && Game.system.isGameContinue, 10f).owner;
	}

	static BaseBall Until(Func<bool> done, float seconds)
	{
		Assert.True(Play.Until(done, seconds), "timed out");
		return Game.ball;
	}

	static void Keys(bool down, params KeyCode[] keys)
	{
		foreach (KeyCode k in keys) Input.SetKey(k, down);
	}

	// The kick as it leaves the player's foot (later touches relabel the ball's shot).
	static BallShotInfo Kicked(BasePlayer p)
	{
		Until(() => !Game.ball.isDribbling, 1f);
		Assert.Same(p, Game.ball.shotInf.shotOwner);
		return Game.ball.shotInf;
	}

	static Vector3 PointerAt()
	{
		GameObject g = EngineHost.Objects.Single(o => o.name == "target pointer(Clone)");
		return g.transform.position;
	}

	static void ClickPitch(Vector3 point, int button = 0)
	{
		Input.SetMousePosition(Cam.game.WorldToScreenPoint(point));
		Input.SetMouseButton(button, true);
		EngineHost.Step();
		Input.SetMouseButton(button, false);
		EngineHost.Step();
	}

	[Fact]
	public void OnAPcArrowsWithSprintCarryTheBallAndTheHeldShotKeyShootsAtGoal()
	{
		BasePlayer p = KickOff(RuntimePlatform.WindowsEditor, 2);
		Vector2 start = p.position2d;
		Keys(true, KeyCode.RightArrow, KeyCode.E);
		EngineHost.Advance(2.2f);
		Keys(false, KeyCode.RightArrow, KeyCode.E);
		Assert.Same(p, UIController.current.activePlayer);
		Assert.Same(p, Game.ball.owner);
		Assert.True(p.position2d.x - start.x > 15f && Math.Abs(p.position2d.y - start.y) < 0.5f, "at " + p.position2d);

		Keys(true, KeyCode.D);
		EngineHost.Advance(0.1f);
		Assert.True(ShotBar.current.bar.enabled);
		Assert.True(Game.ball.isDribbling);
		Keys(false, KeyCode.D);
		BallShotInfo shot = Kicked(p);
		Assert.Equal(ShotType.goalShot, shot.shotType);
		Assert.Equal(55f, shot.shotTarget.x, 1);
		Assert.InRange(shot.shotTarget.y, -3.8f, 3.8f);
	}

	[Fact]
	public void OnAPcThePassKeyPassesToTheTeamMateInTheHeldDirection()
	{
		BasePlayer p = KickOff(RuntimePlatform.WindowsEditor, 1);
		Keys(true, KeyCode.UpArrow, KeyCode.S);
		EngineHost.Advance(0.2f);
		Keys(false, KeyCode.S);
		BallShotInfo shot = Kicked(p);
		Keys(false, KeyCode.UpArrow);
		Assert.Equal(ShotType.normalPass, shot.shotType);
		Assert.Same(Game.myTeam, shot.targetPlayer.team);
		Assert.True(shot.targetPlayer.position2d.y - p.position2d.y > 15f, "to " + shot.targetPlayer.position2d);
	}

	[Fact]
	public void OnMobileTheJoystickSteersATapStopsAndThePassButtonPasses()
	{
		BasePlayer p = KickOff(RuntimePlatform.Android, 1);
		Assert.NotNull(BitHost.Find("btn_pass"));
		Assert.True(BitHost.Drag("joystick", "score"));
		Vector2 start = p.position2d;
		EngineHost.Advance(1f);
		Vector2 dir = UIController.current.direction, moved = p.position2d - start;
		Assert.Equal(1f, dir.magnitude, 3);
		Assert.True(dir.x > 0 && dir.y > 0 && Vector2.Distance(dir, moved.normalized) < 0.05f && moved.magnitude > 3f, dir + " " + moved);

		Play.Click("joystick", 0.3f);
		Vector2 stop = p.position2d;
		EngineHost.Advance(0.5f);
		Assert.Equal(Vector2.zero, UIController.current.direction);
		Assert.True(Vector2.Distance(stop, p.position2d) < 0.3f);

		Assert.True(BitHost.Click("btn_pass"));
		BallShotInfo shot = Kicked(p);
		Assert.Equal(ShotType.normalPass, shot.shotType);
		Assert.Same(Game.myTeam, shot.targetPlayer.team);
		Assert.Same(shot.targetPlayer, Until(() => Game.ball.isDribbling, 3f).owner);
	}

	[Fact]
	public void OnMobileTheDefenceButtonsShowWhenTheRivalHasTheBallAndSelectTakesTheNextPresser()
	{
		KickOff(RuntimePlatform.Android, 1);
		BitHost.Drag("joystick", "score");
		EngineHost.Advance(0.3f);
		BitHost.Click("btn_through");
		Until(() => Game.ball.owner.team != Game.myTeam && Game.system.isGameContinue, 5f);
		EngineHost.Advance(0.5f);
		string[] shown = BitHost.Screen().Select(l => l.Trim().Split(' ')[1]).Where(n => n.StartsWith("btn_")).ToArray();
		Assert.Equal(new[] { "btn_ayarlar", "btn_press", "btn_select", "btn_dash" }, shown);
		BasePlayer first = UIController.current.pressPlayer;
		Assert.NotNull(first);
		Assert.True(BitHost.Click("btn_select"));
		EngineHost.Step();
		BasePlayer next = UIController.current.pressPlayer;
		Assert.NotSame(first, next);
		Assert.Same(Game.myTeam, next.team);
		Assert.Same(next, Game.myTeam.dm.press.activePlayer);
	}

	// The ball put down loose at the player's feet, as the debug drag does.
	static void LooseAt(BasePlayer p)
	{
		Game.ball.owner.ballControl.isDribbling = false;
		Game.ball.mRigidbody.isKinematic = false;
		Game.ball.position = Geom.V2ToV3(p.position2d + p.lookDirection2d * 0.5f, Game.ball.minHeight);
	}

	// The shot key still charging when the carrier loses the ball (knocked loose, or taken straight by a
	// rival) and let go before a team-mate has it: no shot then. The user's keys, and on a LAN host the
	// client's side, driven by the input package the host takes from the client each frame.
	[Theory]
	[InlineData(false, false)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void AShotKeyStillChargingWhenTheBallIsLostFiresNoShotLater(bool network, bool stolen)
	{
		KickOff(RuntimePlatform.WindowsEditor, 1);
		var input = new InputPackage();
		if (network)
		{
			Game.mode = GameMode.multiPlayer;
			Game.network = NetworkMode.server;
			typeof(GameController).GetField("_inputPackage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameController.current, input);
		}
		BaseTeam side = network ? Game.rivalTeam : Game.myTeam;
		BasePlayer carrier = side.friends.First(p => p.isMainPos(MainPos.D)), mate = side.friends.Last(p => p.isMainPos(MainPos.D));
		BasePlayer rival = side.rivalTeam.friends.First(p => p.isMainPos(MainPos.F));
		LooseAt(carrier);
		Until(() => Game.ball.isDribbling && Game.ball.owner == carrier, 3f);
		if (network) input.activeKey = JKey.shot;
		else Keys(true, KeyCode.D);
		EngineHost.Advance(0.1f);
		Assert.True(ShotBar.current.bar.enabled);
		if (stolen)
		{
			ClickPitch(rival.position, 2);  // the test keys: pick the rival with the middle button, B gives him the ball
			Keys(true, KeyCode.B);
			EngineHost.Step();
			Keys(false, KeyCode.B);
			Until(() => Game.ball.isDribbling && Game.ball.owner == rival, 3f);
		}
		LooseAt(mate);
		input.activeKey = JKey.none;
		Keys(false, KeyCode.D);
		Until(() => Game.ball.isDribbling && Game.ball.owner == mate, 3f);
		Assert.False(Play.Until(() => mate.isBallShooting, 1f), "kicked for a key let go");
	}

	// Automatic control, switched in the match settings: a click while our player dribbles passes to the
	// team-mate nearest the clicked pitch point, marked by the target pointer for 2 s.
	[Fact]
	public void InAutomaticModeAClickOnThePitchPassesThereAndMarksIt()
	{
		KickOff(RuntimePlatform.WindowsEditor, 1);
		foreach (string name in new[] { "btn_ayarlar", "btn_n1", "btn_devam" }) Play.Click(name, 2f);
		Assert.Equal(ControlType.automatic, Settings.control);
		BasePlayer p = Until(() => Game.ball.isDribbling && Game.ball.owner.team == Game.myTeam, 5f).owner;
		Vector3 point = p.position + new Vector3(8f, 0f, 6f);
		point.y = 0;
		ClickPitch(point);
		Assert.True(Vector3.Distance(point, PointerAt()) < 0.5f, "pointer at " + PointerAt());
		BallShotInfo shot = Kicked(p);
		Vector2 target = new Vector2(PointerAt().x, PointerAt().z);
		Assert.Same(Game.myTeam.ArrangePlayers(target, p)[0], shot.targetPlayer);
		Assert.True(Vector2.Distance(target, shot.shotTarget) < 0.01f, "kicked to " + shot.shotTarget);
		EngineHost.Advance(2f);
		Assert.DoesNotContain(EngineHost.Objects, o => o.name == "target pointer(Clone)");
	}

	// A free kick for us in automatic mode: the taker waits at his spot until the click, then plays the ball to the
	// clicked point, where the team-mate runs to take it.
	[Fact]
	public void InAutomaticModeTheSetPieceTakerWaitsForTheClickAndPlaysToThatPoint()
	{
		KickOff(RuntimePlatform.WindowsEditor, 1);
		Keys(true, KeyCode.RightArrow);
		Until(() => Game.myTeam.gameState == GameState.Freekick, 2f);
		Keys(false, KeyCode.RightArrow);
		foreach (string name in new[] { "btn_ayarlar", "btn_n1", "btn_devam" }) Play.Click(name, 2f);
		BasePlayer taker = Until(() => Game.ball.owner.cmd.waitingUserKey, 10f).owner;
		EngineHost.Advance(1f);
		Assert.Equal(GameState.Freekick, Game.myTeam.gameState);

		ClickPitch(new Vector3(30f, 0f, 5f));
		Assert.False(taker.cmd.waitingUserKey);
		BallShotInfo shot = Until(() => Game.system.isGameContinue, 3f).shotInf;
		Assert.Same(taker, shot.shotOwner);
		BasePlayer mate = shot.targetPlayer;
		Assert.Same(Game.myTeam, mate.team);
		Assert.True(Vector2.Distance(new Vector2(30f, 5f), shot.shotTarget) < 0.5f, "kicked to " + shot.shotTarget);
		Assert.Same(mate, Until(() => Game.ball.isDribbling, 3f).owner);
	}
}
