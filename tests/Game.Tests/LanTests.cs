/*
 * Checks the LAN side of the game. ScenePackage, InputPackage and ShotBarPackage must survive a
 * GetData/LoadData round trip. The LAN screen's handshake over a loopback TCP connection must
 * decide which side hosts, and the address scan must end when there are no addresses. League must
 * load players and tactics from the data. Meet drives MenuLanState through its private members
 * with Set, Get and Call, waits up to about a second for _gameStart, then steps the engine once.
 * Dispose restores the engine and mode captured when the test instance was built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class LanTests : IDisposable
{
    // The LAN screen sets these statics; other tests get them back.
    readonly EngineMode _engine = Settings.engine;
    readonly GameMode _mode = Game.mode;
    public void Dispose() { Settings.engine = _engine; Game.mode = _mode; }

    [Fact]
    public void ASceneWithMoreThan22PlayersComesBackWhole()
    {
        var sent = new ScenePackage { ballOwner = 21, pressPlayer = 4, isDribbling = true, shotType = ShotType.throughPass };
        sent.state = new GameStatePackage { min = 44, sec = 59, score1 = 2, score2 = 1, state = GameState.Corner, userTeam = 2, usePoint = new Vector2(55f, -32.5f) };
        sent.camera = new CameraPackage { fieldOfView = 30f, position = new Vector2(-12.5f, 3f) };
        sent.ball = new BallPackage { speed = 18.5f, glowEffect = true, position = new Vector3(1f, 2.4f, -3f) };
        // Ids run from 1 to 23, more than two sides of eleven; bodyRotation is id × 10, so the
        // last is 230, and position is (id, -id).
        for (byte id = 1; id <= 23; id++)
            sent.players.Add(new PlayerPackage { id = id, anim = (Anim)3, animated = true, animSpeed = 1.5f, bodyRotation = id * 10f, position = new Vector2(id, -id) });

        var got = new ScenePackage();
        // A fresh package loads the bytes, so every checked value must come from the data.
        got.LoadData(sent.GetData());

        Assert.Equal(new object[] { (byte)21, (byte)4, true, ShotType.throughPass }, new object[] { got.ballOwner, got.pressPlayer, got.isDribbling, got.shotType });
        Assert.Equal(new object[] { (byte)44, (byte)59, (byte)2, (byte)1, GameState.Corner, (byte)2, new Vector2(55f, -32.5f) },
            new object[] { got.state.min, got.state.sec, got.state.score1, got.state.score2, got.state.state, got.state.userTeam, got.state.usePoint });
        Assert.Equal(new Vector2(-12.5f, 3f), got.camera.position);
        Assert.Equal(new Vector3(1f, 2.4f, -3f), got.ball.position);
        Assert.Equal(23, got.players.Count);
        PlayerPackage last = got.players[22];
        Assert.Equal(new object[] { (byte)23, (Anim)3, 230f, new Vector2(23f, -23f) }, new object[] { last.id, last.anim, last.bodyRotation, last.position });
    }

    [Fact]
    public void InputAndShotBarPackagesComeBackWhole()
    {
        var input = new InputPackage { activeKey = JKey.through, direction = new Vector2(-1f, 1f), isSprintKeyPress = true, isDashKeyPress = true };
        var gotInput = new InputPackage();
        gotInput.LoadData(input.GetData());
        // isPressKeyPress and isSelectKeyPress were never set, so they must come back false next
        // to the two flags that were set.
        Assert.Equal(new object[] { JKey.through, new Vector2(-1f, 1f), true, false, false, true },
            new object[] { gotInput.activeKey, gotInput.direction, gotInput.isSprintKeyPress, gotInput.isPressKeyPress, gotInput.isSelectKeyPress, gotInput.isDashKeyPress });

        var bar = new ShotBarPackage { show = true, percent = 75 };
        var gotBar = new ShotBarPackage();
        gotBar.LoadData(bar.GetData());
        Assert.True(gotBar.show);
        Assert.Equal(75, gotBar.percent);
    }

    // The LAN screen's own listener side on loopback (its scan of the /24 is not started): a peer sends
    // its message, gets this side's, and the next frame decides the roles.
    static string Meet(string peerMessage, int myTick)
    {
        Play.Start("_init", Play.NewDataFolder());
        EUTeam.LoadTeams(EURegion.all);
        User.team = EUTeam.CreateTeam("alb");
        Settings.engine = EngineMode.d3;
        MenuLanState lan = MenuLanState.current;
        var server = new TCPServer();
        // Binds the screen's private Server_OnConnect as the server's connect handler, so the
        // screen's own code answers the peer.
        server.OnConnect = (TCPSocketEvent)Delegate.CreateDelegate(typeof(TCPSocketEvent), lan, "Server_OnConnect");
        // The tick set here is the one the reply carries in its second column.
        Set(lan, "_listenerStartTime", myTick);
        Set(lan, "_listenerActive", true);
        Set(lan, "_threads", new List<Thread>());
        Set(lan, "_server", server);
        server.Start(44420);

        var peer = new TCPClient();
        // Connects to the listener on loopback port 44420 with a 1000 timeout.
        peer.Connect("127.0.0.1", 44420, 1000);
        peer.manager.WriteString(peerMessage);
        string reply = peer.manager.ReadString();
        peer.Disconnect();
        // Polls up to 100 times at 10 ms for _gameStart, then takes one engine step.
        for (int i = 0; i < 100 && !(bool)Get(lan, "_gameStart"); i++) Thread.Sleep(10);
        EngineHost.Step();
        return reply;
    }

    /// <summary>
    /// These helpers reach non-public instance members by name; a wrong name makes GetField or
    /// GetMethod return null, and the call then throws.
    /// </summary>
    static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value); }
    static object Get(object o, string field) { return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
    static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args); }

    [Fact]
    public void TheDiscoveryMessageIsAddressTickTeamAndEngine()
    {
        // The reply is split on '$' and must have exactly four columns: address, tick, team id and
        // engine.
        string[] cols = Meet("10.44.20.2$500$ger$d2", 1000).Split('$');
        Assert.Equal(4, cols.Length);
        Assert.Equal(new[] { "1000", "alb", "d3" }, new[] { cols[1], cols[2], cols[3] });
        Assert.Equal(cols[0], Game.clientIp);
    }

    [Fact]
    public void TheSideThatOpenedTheLanScreenFirstHosts()
    {
        // Since 500 is lower than 1000, this side becomes client: the host's team is teamData1,
        // and the peer's d2 engine is taken.
        Meet("10.44.20.2$500$ger$d2", 1000);  // the peer's tick is lower: it hosts
        Assert.Equal(new object[] { GameMode.multiPlayer, NetworkMode.client, "10.44.20.2", "ger", "alb", EngineMode.d2 },
            new object[] { Game.mode, Game.network, Game.hostIp, Game.teamData1.id, Game.teamData2.id, Settings.engine });
        // The status control must read "V" after the handshake.
        Assert.Equal("V", MenuLanState.current.control.FindControl("status").Text);

        // Since 1000 is lower than 2000, this side serves, keeps its own d3, and its team becomes
        // teamData1.
        Meet("10.44.20.2$2000$ger$d2", 1000);  // this side's tick is lower: it hosts, 4422 and 4425 open
        // The finally stops the servers even when an assertion fails, so ports 4422 and 4425 are
        // not left open for later tests.
        try
        {
            Assert.Equal(new object[] { NetworkMode.server, "10.44.20.2", "alb", "ger", EngineMode.d3 },
                new object[] { Game.network, Game.clientIp, Game.teamData1.id, Game.teamData2.id, Settings.engine });
            Assert.True(Game.server.active && Game.serverCmd.active && Game.port == 4422 && Game.serverCmd.port == 4425);
        }
        finally { Game.ServerStop(); }
    }

    [Fact]
    public void WithNoIPv4AddressOnlyTheListenerRuns()
    {
        Play.Start("_init", Play.NewDataFolder());
        EUTeam.LoadTeams(EURegion.all);
        User.team = EUTeam.CreateTeam("alb");
        MenuLanState lan = MenuLanState.current;
        // An empty own address with the range 1 to 25 yields no addresses to scan.
        Assert.Empty((List<string>)Call(lan, "MakeIPAddressList", string.Empty, 1, 25));  // the own-address lookup found none

        Set(lan, "_listenerActive", true);
        var scanner = new Thread(() => Call(lan, "thread_Loop", new object[] { new string[0] }));
        scanner.Start();
        // Join returns false if the scan thread is still running after 2 s.
        bool ended = scanner.Join(2000);
        Set(lan, "_listenerActive", false);
        Assert.True(ended);
    }

    // The old league's loaders read the game's data files.
    [Fact]
    public void TheLeagueLoadsPlayersAndTacticsFromTheData()
    {
        Play.Start("_init", Play.NewDataFolder());  // the tactics board's points
        League.LoadPlayers();
        // Team 2 has 16 players.
        Assert.Equal(16, League.GetPlayers(2).Count);
        Assert.Equal("Emre Kaya", League.GetPlayer(101).name);

        TeamTactics tactics = League.GetTeamTactics(2);
        Assert.Equal(1, tactics.mentality);
        Assert.Equal(11, tactics.playerIdList.Count);
        // Every listed id must belong to team 2.
        Assert.All(tactics.playerIdList, id => Assert.Equal(2, League.GetPlayer(id).data.per.team_id));
        // The eleven board point ids come in order; point 12 is the keeper's point on the tactics
        // board.
        Assert.Equal(new[] { 12, 33, 39, 25, 15, 38, 17, 51, 21, 4, 49 }, tactics.points.ConvertAll(t => t.id).ToArray());
    }
}
