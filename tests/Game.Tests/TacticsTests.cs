using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class TacticsTests : System.IDisposable
{
	public void Dispose()
	{
		Game.Reset();
		Game.mode = GameMode.none;
	}

	static void Drag(string from, string to)
	{
		Assert.True(BitHost.Drag(from, to), from);
		EngineHost.Advance(0.1f);
	}

	// A quick match Belgium - Brazil (4-4-2: 1 GK, 3 DL, 4 5 DC, 2 DR, 11 ML, 8 6 MC, 7 MR, 9 10 FC;
	// bench 12 to 15 and 17), a few seconds in, with Tactics opened from the in-match settings.
	static void OpenTactics()
	{
		Play.Start("_init", Play.NewDataFolder(), 2, 3);
		Play.Click("btn_quick", 1);
		Play.Click("Belgium#0", 0.5f);
		Play.Click("Brazil#1", 0.5f);
		Play.Click("btn_next", 1);
		Play.Click("btn_play", 10);
		Play.Click("btn_ayarlar", 2);
		Play.Click("btn_taktik", 2);
	}

	static Player P(int number)
	{
		return User.players.First(p => p.data.per.number == number);
	}

	static string Row(Player p)
	{
		return Taktik.current.grid.rows.First(r => r.data == p)["adi"].Text;
	}

	// Drags a player's token onto a board point; true when he ends up holding it.
	static bool Drop(Player p, TacticalPoint to)
	{
		Drag(p.data.per.number.ToString(), "circle#" + to.id);
		return p.tacticsHandler.point == to;
	}

	static TacticalPoint Free(TacticPos pos, System.Func<TacticalPoint, bool> ok = null)
	{
		return TacticsEditor.points.First(t => t.position == pos && t.handler == null && (ok == null || ok(t)));
	}

	[Fact]
	public void SubstitutesAndInstructionsReachTheMatchOnContinue()
	{
		OpenTactics();
		Player gk = P(1), taker = P(9), sub = P(12);
		Drag(Row(sub), "1");
		Drag(Row(P(13)), "4");
		Play.Click("btn_kurgu", 0.5f);
		var counter = (BitToggle)BitHost.Find("useCounterAttack");
		bool before = counter.Value;
		Assert.True(BitHost.Type("mentality slider", "3"));
		Play.Click("useCounterAttack", 0.5f);
		Play.Click("btn_penaltici", 0.5f);
		Play.Click(taker.data.per.PlayPositions, 0.5f);
		Assert.Equal(taker.data.per.name, BitHost.Find("btn_penaltici").Text);
		int minute = Game.system.minute;

		Assert.True(BitHost.Click("btn_devam"));
		TeamTactics t = Game.myTeam.tactics;
		Assert.Equal(3, t.mentality);
		Assert.Equal(!before, t.useCounterAttack);
		Assert.Same(taker, t.penaltyUser);
		Assert.DoesNotContain(gk.obj, Game.myTeam.friends);
		Assert.Equal(new Vector2(0, -50), gk.obj.position2d);
		Assert.Equal(minute, gk.obj.stats.outMinute);
		Assert.Contains(sub.obj, Game.myTeam.friends);
		Assert.Same(sub.obj, Game.myTeam.goalkeeper);
		Assert.Equal(sub.obj.tactic.coord, sub.obj.position2d);
		Assert.Equal(minute, sub.obj.stats.inMinute);
		Assert.Equal(2, EngineHost.Objects.Count(o => o.GetComponent<PlayerTargetHandler>() != null));
		Assert.False(Game.isPause);
		Assert.Equal("Oyuncu Değişimi", BitHost.Find("_name").Text);
		Vector3 ball = Game.ball.position;
		EngineHost.Advance(3);
		Assert.NotEqual(ball, Game.ball.position);
	}

	// At a second visit a penalty taker picked alone, no instruction changed, reaches the match too.
	[Fact]
	public void APenaltyTakerPickedAloneReachesTheMatch()
	{
		OpenTactics();
		Assert.True(BitHost.Click("btn_devam"));
		EngineHost.Advance(2);
		Play.Click("btn_ayarlar", 2);
		Play.Click("btn_taktik", 2);
		Player taker = P(9);
		Assert.NotSame(taker, Game.myTeam.tactics.penaltyUser);
		Play.Click("btn_kurgu", 0.5f);
		Play.Click("btn_penaltici", 0.5f);
		Play.Click(taker.data.per.PlayPositions, 0.5f);
		Assert.True(BitHost.Click("btn_devam"));
		Assert.Same(taker, Game.myTeam.tactics.penaltyUser);
	}

	[Fact]
	public void ASuspendedPlayerStaysOffAndAFourthSubstitutionIsRefused()
	{
		OpenTactics();
		P(17).data.stats.cardState = 4;
		Drag(Row(P(17)), "10");
		Assert.Null(P(17).tacticsHandler.point);
		Drag(Row(P(12)), "1");
		Drag(Row(P(13)), "4");
		Drag(Row(P(14)), "8");
		Assert.Equal(3, Taktik.current.playerChangeCount);
		TacticalPoint mc = P(6).tacticsHandler.point;
		Drag(Row(P(15)), "6");
		Assert.Null(P(15).tacticsHandler.point);
		Assert.Same(mc, P(6).tacticsHandler.point);
		Assert.True(BitHost.Click("btn_devam"));
		Assert.Equal(new[] { 12, 13, 14 }, Game.myTeam.friends.Select(p => p.info.number).Where(n => n > 11).ToArray());
	}

	// With `others` players already at the position, the 7 (MR) dropped on a free point there goes back;
	// with one fewer the drop is taken.
	[Theory]
	[InlineData(TacticPos.DC, 5)]
	[InlineData(TacticPos.MC, 4)]
	[InlineData(TacticPos.FC, 3)]
	[InlineData(TacticPos.ML, 1)]
	public void ATokenDroppedPastAPositionCapGoesBack(TacticPos pos, int others)
	{
		OpenTactics();
		Player mover = P(7);
		TacticalPoint home = mover.tacticsHandler.point;
		TacticalPoint target = Free(pos, t => t.mainPosition != MainPos.D || TacticsEditor.GetParallelPoint(t).handler == null);
		foreach (Player p in User.players.Where(p => p.tacticsHandler.point == null).ToList())
			if (TacticsEditor.GetPlayerCountAsPos(pos, mover.tacticsHandler) < others)
				p.tacticsHandler.FocusPoint(Free(pos, t => t != target && t != TacticsEditor.GetParallelPoint(target)));
		Assert.Equal(others, TacticsEditor.GetPlayerCountAsPos(pos, mover.tacticsHandler));

		Assert.False(Drop(mover, target));
		Assert.Same(home, mover.tacticsHandler.point);
		TacticalPoint held = TacticsEditor.points.Last(t => t.position == pos && t.handler != null);
		held.handler.FocusPoint(null);
		Assert.True(Drop(mover, target));
	}

	[Fact]
	public void TheKeeperOnlySwapsAndADefenceLaneTakesOnePlayer()
	{
		OpenTactics();
		Player gk = P(1), dc = P(4);
		TacticalPoint goal = gk.tacticsHandler.point, dcPoint = dc.tacticsHandler.point;
		TacticalPoint lane = Free(TacticPos.DC, t => TacticsEditor.GetParallelPoint(t).handler == null && TacticsEditor.GetParallelPoint(t).position == TacticPos.DC);
		TacticalPoint parallel = TacticsEditor.GetParallelPoint(lane);
		Assert.False(Drop(gk, lane));
		Assert.True(Drop(gk, dcPoint));
		Assert.Same(goal, dc.tacticsHandler.point);

		Assert.True(Drop(P(8), parallel));
		Assert.False(Drop(P(6), lane));
	}

	// A player sent off stays on his point, locked (as the referee's send-off leaves him): a token
	// dropped on it goes back, and his own token does not move.
	[Fact]
	public void TheTokenOfASentOffPlayerNeitherSwapsNorMoves()
	{
		OpenTactics();
		TacticalPoint mc = P(6).tacticsHandler.point, home = P(8).tacticsHandler.point;
		P(6).tacticsHandler.Locked();
		Assert.False(Drop(P(8), mc));
		Assert.Same(home, P(8).tacticsHandler.point);
		Assert.False(Drop(P(6), home));
		Assert.Same(mc, P(6).tacticsHandler.point);
	}

	// Brazil - Chile with 4 - 3 - 3 picked before Play: the formation list moved the players off the saved
	// squad's points. A bench player dropped on a point nobody holds now takes nobody off; dropped on a
	// player he still comes on for him.
	[Fact]
	public void AfterAFormationChangeABenchPlayerOnAnEmptyPointTakesNobodyOff()
	{
		Play.Start("_init", Play.NewDataFolder(), 2, 3);
		foreach (string name in new[] { "btn_quick", "Brazil", "Chile#1", "btn_next", "4 - 3 - 3" }) Play.Click(name);
		Play.Click("btn_play", 10);
		Play.Click("btn_ayarlar", 2);
		Play.Click("btn_taktik", 2);
		TacticalPoint[] before = User.players.Select(p => p.tacticsHandler.point).ToArray();
		Assert.DoesNotContain(TacticsEditor.points[38], before);

		Drag(Row(P(14)), "circle#38");
		Assert.Equal(before, User.players.Select(p => p.tacticsHandler.point).ToArray());
		Assert.Equal(0, Taktik.current.playerChangeCount);

		TacticalPoint hisPoint = P(8).tacticsHandler.point;
		Drag(Row(P(14)), "8");
		Assert.Same(hisPoint, P(14).tacticsHandler.point);
		Assert.Null(P(8).tacticsHandler.point);
		Assert.Equal(1, Taktik.current.playerChangeCount);
	}
}
