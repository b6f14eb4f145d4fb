/*
 * Tests goal and offside replays and the position browser. PlayAndScore starts a quick match and
 * wraps the ball recorder's OnCreateKey, so every recorded key's position is also stored under the
 * recorder frame it was taken at. It then scores by moving the ball, and the tests compare the
 * replay's playPosition and ball position against that stored path. Dispose restores the static
 * settings through QuickMatch.Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class ReplayTests : IDisposable
{
	public void Dispose() { QuickMatch.Clear(); }

	// Live play, then the ball is put over the home goal line as the debug drag does: the keys the ball's
	// recorder took are kept by frame.
	static Dictionary<int, Vector3> PlayAndScore(int goals = 1)
	{
		QuickMatch.Start();
		var path = new Dictionary<int, Vector3>();
		TransformRecorder rec = Game.ball.rec;
		CreateKeyEvent create = rec.OnCreateKey;
		// The wrapper calls the original creator and returns its key, so recording goes on as
		// before; a second key at the same frame overwrites the first.
		rec.OnCreateKey = () => { TransformKeyFrame k = create(); path[Game.system.recorder.recPosition] = k.position; return k; };
		for (int i = 0; i < goals; i++)
		{
			// For each goal after the first, play must resume before the next goal is scored.
			if (i > 0) QuickMatch.Until(() => Game.system.isGameContinue, 40f);
			EngineHost.Advance(6f);
			Game.ball.position2d = new Vector2(-57f, 0f);
			QuickMatch.Until(() => Game.system.state == GameState.Goal, 1f);
		}
		return path;
	}

	[Fact]
	public void AfterAGoalTheReplayPlaysTheRecordedPathThenEndsByItselfWithAKickOff()
	{
		Dictionary<int, Vector3> path = PlayAndScore();
		RecorderManager recorder = Game.system.recorder;
		EventInfo goal = Game.system.lastEvent;
		QuickMatch.Until(() => recorder.isReplay, 10f);
		Assert.Same(goal, recorder.playEvent);
		// The replay starts more than 200 frames before the goal frame.
		Assert.True(recorder.playPosition < goal.eventFrame - 200);
		var played = new List<int>();
		while (recorder.isReplay)
		{
			// At each replay frame the ball sits on the key recorded for that frame; indexing
			// throws if a frame has no key.
			Assert.Equal(path[recorder.playPosition], Game.ball.position);
			played.Add(recorder.playPosition);
			EngineHost.Step();
		}
		// The replay runs past the goal frame, its frames never go backwards, and it ends in a
		// kick-off with the ball at the centre.
		Assert.True(played.Last() > goal.eventFrame);
		Assert.Equal(played.OrderBy(f => f), played);
		Assert.Equal(GameState.Centre, Game.system.state);
		Assert.Equal(Vector2.zero, Game.ball.position2d);
	}

	[Fact]
	public void TheReplayButtonReplaysTheLastGoalAndPlayGoesOnFromWhereItStoodEvenAfterAPauseInIt()
	{
		PlayAndScore();
		EventInfo goal = Game.system.lastEvent;
		QuickMatch.Until(() => Game.system.isGameContinue, 40f);
		EngineHost.Advance(2f);
		Assert.Same(goal, PositionIndicatorController.current.GetGoalEvents().Last(e => e.state == GameState.Goal));
		Vector3 ball = Game.ball.position;
		float clock = Game.system.minute;
		Play.Click("btn_tekrar", 0.02f);
		Assert.True(Game.system.recorder.isReplay);
		Assert.Same(PositionIndicatorController.current.GetGoalEvents().Last(), Game.system.recorder.playEvent);
		// The replay moves the ball; after a pause and resume inside it, the ball position and
		// clock come back exactly as they stood before.
		Assert.NotEqual(ball, Game.ball.position);
		Play.Click("btn_ayarlar", 1.5f);
		Play.Click("btn_devam", 1.5f);
		QuickMatch.Until(() => !Game.system.recorder.isReplay, 20f);
		Assert.Equal(ball, Game.ball.position);
		Assert.Equal(clock, Game.system.minute);
		Assert.Equal(GameState.Continue, Game.system.state);
	}

	[Fact]
	public void ThePositionsBrowserStepsThroughTheEventsAndCloseResumesEveryPose()
	{
		// Two goals give at least two events, so there is a previous event to step back to from
		// the last one.
		PlayAndScore(2);
		QuickMatch.Until(() => Game.system.isGameContinue, 40f);
		EngineHost.Advance(2f);
		Play.Click("btn_ayarlar", 1.5f);
		var poses = Game.system.players.Select(p => p.transform.position).ToList();
		Vector3 ball = Game.ball.position;
		Play.Click("btn_pozisyonlar", 1.5f);
		Play.Click("btn_startReplay", 0.1f);
		List<EventInfo> events = PositionIndicatorController.current.GetGoalEvents();
		Assert.Same(events[0], Game.system.recorder.playEvent);
		// Back is disabled on the first event and next on the last.
		Assert.False(BitHost.Find("btn_backPos").Enabled);
		QuickMatch.Until(() => Game.system.recorder.playEvent == events.Last(), 60f);
		Assert.EndsWith("GOAL - Argentina", QuickMatch.Text("pos_name"));
		Assert.False(BitHost.Find("btn_nextPos").Enabled);
		Play.Click("btn_backPos", 0.1f);
		Assert.Same(events[events.Count - 2], Game.system.recorder.playEvent);
		Play.Click("btn_cancel", 0.5f);
		Assert.True(PositionsMenu.current.control.Visible);
		Play.Click("btn_close", 0f);
		Assert.False(Game.isPause);
		// Closing restores the ball and each player's position taken before the browser opened.
		Assert.Equal(ball, Game.ball.position);
		Assert.Equal(poses, Game.system.players.Select(p => p.transform.position).ToList());
	}

	[Fact]
	public void AnOffsideReplayHoldsTheFrameAfterThePassUntilItEnds()
	{
		QuickMatch.Start();
		EngineHost.Advance(3f);
		BasePlayer target = Game.homeTeam.friends[10];
		target.position2d = new Vector2(50f, 5f);
		// The offside check is called directly with friends[6] as passer and friends[10], placed
		// at (50, 5), as target.
		Game.system.CheckOffsideEvent(Game.homeTeam.friends[6], target);
		Assert.Equal(GameState.Offside, Game.system.state);
		EventInfo offside = Game.system.lastEvent;
		RecorderManager recorder = Game.system.recorder;
		QuickMatch.Until(() => recorder.isReplay, 10f);
		Renderer line = GameController.current.offsideLine.GetComponent<Renderer>();
		QuickMatch.Until(() => line.enabled, 3f);
		Vector3 ball = Game.ball.position;
		EngineHost.Advance(1f);
		Assert.True(recorder.isReplay);
		// One second later the replay still holds at two frames after the offside frame and the
		// ball has not moved.
		Assert.Equal(offside.eventFrame + 2, recorder.playPosition);
		Assert.Equal(ball, Game.ball.position);
		QuickMatch.Until(() => !recorder.isReplay, 5f);
		// When the replay ends, the offside line is hidden and the state is still Offside.
		Assert.False(line.enabled);
		Assert.Equal(GameState.Offside, Game.system.state);
	}
}
