using System;
using System.IO;
using UnityEngine;

// Starts the game the way the player program does: its scene builders, a fresh world and data folder.
static class Play
{
    static bool _registered;

    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static void Click(string name, float wait = 1f)
    {
        Xunit.Assert.True(Bitverse.Unity.Gui.BitHost.Click(name), name);
        EngineHost.Advance(wait);
    }

    // Steps the game until done or until that much time passed; says whether it is done.
    public static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Time.fixedDeltaTime) EngineHost.Step();
        return done();
    }

    public static void Start(string scene, string data, float seconds = 2f, int seed = 1)
    {
        if (!_registered) { Scenes.Register(); _registered = true; }
        EngineHost.Reset();
        EngineHost.persistentDataPath = data;
        UnityEngine.Random.InitState(seed);
        Game.random = new System.Random(seed);
        EngineHost.LoadScene(scene);
        EngineHost.Advance(seconds);
    }
}
