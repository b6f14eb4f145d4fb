using System;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzScratch : IDisposable
{
	readonly ITestOutputHelper o;
	public ZzScratch(ITestOutputHelper o) { this.o = o; }
	public void Dispose() { QuickMatch.Clear(); }

	[Fact]
	public void PauseDuringButtonReplay()
	{
		QuickMatch.Start();
		EngineHost.Advance(6f);
		Game.ball.position2d = new Vector2(-57f, 0f);
		QuickMatch.Until(() => Game.system.state == GameState.Goal, 1f);
		QuickMatch.Until(() => Game.system.isGameContinue, 40f);
		EngineHost.Advance(2f);
		Vector3 ball = Game.ball.position; bool kin = Game.ball.mRigidbody.isKinematic;
		QuickMatch.Click("btn_tekrar", 2f);
		o.WriteLine("replay " + Game.system.recorder.isReplay + " state " + Game.system.state);
		QuickMatch.Click("btn_ayarlar", 1.5f);
		o.WriteLine("settings " + Stage.settings.Visible);
		QuickMatch.Click("btn_devam", 1.5f);
		QuickMatch.Until(() => !Game.system.recorder.isReplay, 20f);
		o.WriteLine("live " + ball + " kin " + kin + " after " + Game.ball.position + " kin " + Game.ball.mRigidbody.isKinematic);
	}
}
