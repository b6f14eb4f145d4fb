/*
 * Runs the match scene. On a host or in single play, FixedUpdate steps the team AI, game system,
 * camera and recorder and plays replays; on a client, Update instead applies scene snapshots
 * received from the host. Networking uses two channels. client_loop polls "scene_data" and
 * receives the snapshot that PrepareNetworkPackage builds on every server Update, while
 * client_cmd_loop sends user input and receives shot bar state. The background threads and the
 * main thread hand data over through `_isPackageReady`, `_lastPackage`, `_inputPackage` and
 * `_shotBarPackage`. State changes from the game system arrive in OnSystemStateChange, which shows
 * EventController banners whose callbacks start replays, show the end screen or close the network.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using Bitverse.Unity.Gui;
using System.Linq;
using SimpleJSON;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, as is Game.controller.
    /// </summary>
    public static GameController current;
    public AudioClip longWhistle;
    public AudioClip shortWhistle;
    public BitLabel region;
    public BitLabel time;
    public BitLabel score;
    public BitLabel homeTeamName;
    public BitLabel awayTeamName;
    public Transform offsideLine;
    public Renderer playerPointer1;
    public Renderer playerPointer2;
    public GUIText playerLabel1;
    public GUIText playerLabel2;
    /// <summary>
    /// Fetched in Start, so it relies on PositionIndicatorController.current being set by then.
    /// </summary>
    PositionIndicatorController _posIndicator;
    ViewerController _viewer;
    /// <summary>
    /// Set when a goal is shown; OnRecorderStopReplay clears it and restarts play from the centre
    /// after the goal replay.
    /// </summary>
    bool _makeCentre;
    /// <summary>
    /// True once a goal falls in period 3; it blocks extra time, and the end of the replay then
    /// ends the match.
    /// </summary>
    bool _goldenGoal;
    /// <summary>
    /// Client-only background threads for the scene and command channels; CloseNetwork joins them.
    /// </summary>
    Thread _thread;
    Thread _thread2;
    [HideInInspector]
    public bool              networkIsReady;
    /// <summary>
    /// Latest client input. The server command handler replaces the whole object, and Update on the
    /// main thread reads it.
    /// </summary>
    InputPackage             _inputPackage = new InputPackage();
    /// <summary>
    /// Serialized form of the most recent snapshot, rebuilt on every server Update.
    /// </summary>
    byte[]                   _packageData;
    int                      _sendPackageId;
    /// <summary>
    /// Incremented for each built snapshot; server_loop copies it into `_sendPackageId`, so each
    /// snapshot is sent at most once.
    /// </summary>
    int                      _lastPackageId;
    /// <summary>
    /// Set by client_loop after storing `_lastPackage`, and cleared by ApplyNetworkPackage once
    /// that snapshot has been applied.
    /// </summary>
    bool                     _isPackageReady;
    ScenePackage             _lastPackage;
    ShotBarPackage           _shotBarPackage = new ShotBarPackage();

    /// <summary>
    /// Starts at 1, so the first match step already exceeds 0.05 s and runs the team loops at once.
    /// </summary>
    float _deltaTime = 1.0f;

    public GameSystem system { get {  return Game.system; } }
    public RecorderManager recorder { get { return Game.system.recorder; } }
    public ViewerController viewer { get { return _viewer; } }

    void Awake()
    {
        current = this;
        Game.controller = this;

        // Created in Awake so that Start can hook its delegates onto the system and recorder.
        Game.system = new GameSystem(this);        
        _viewer = GetComponent<ViewerController>();
    }

    void Start()
    {
        _posIndicator = PositionIndicatorController.current;

        _posIndicator.Reset();
        system.OnFrame = new GameFrameEvent(OnSystemFrame);
        system.OnStateChange = new GameStateEvent(OnSystemStateChange);
        system.OnAddNewEvent = new EventTrigger(OnAddNewEvent);
        recorder.OnStartReplay = new RecorderEvent(OnRecorderStartReplay);
        recorder.OnStopReplay = new RecorderEvent(OnRecorderStopReplay);
        
        // Clicking the replay sprite stops the replay, but only off clients; clients follow the
        // host's replay state through snapshots.
        EventController.current.replayAnim.MouseClick += delegate {
            if (!Game.IsClientMode()) {
                recorder.StopReplay();
            }
        };
        _makeCentre = false;
        score.Text = "0 - 0";
        time.Text = "0:00";

        // Non-tournament modes clear the label; a tournament region not listed here keeps whatever
        // text the label already had.
        if (Game.mode != GameMode.tournamet) {
            region.Text = string.Empty;
        }
        else if (Tournament.current.region == EURegion.europa) {
            region.Text = "EU16";
        }
        else if (Tournament.current.region == EURegion.america) {
            region.Text = "CA16";
        }
        else if (Tournament.current.region == EURegion.asia) {
            region.Text = "AFC15";
        }
        SetupUILabels();
        homeTeamName.Text = Game.teamData1.kisaAd;
        awayTeamName.Text = Game.teamData2.kisaAd;

        if (Game.is2D) {
            playerPointer1.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            playerPointer2.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        // A client blocks the main thread for 2 s before Game.ClientStart, then starts the scene
        // and command threads.
        if (Game.IsClientMode()) {
            // Client İşlemleri
            Thread.Sleep(2000);
            Game.ClientStart();
            _thread = new Thread(client_loop);
            _thread.Start();
            _thread2 = new Thread(client_cmd_loop);
            _thread2.Start();
        }
        else if (Game.IsServerMode()){
            // The server starts no threads here; Game.server and Game.serverCmd call these
            // handlers for each incoming request.
            Game.server.OnExecute = server_loop;
            Game.serverCmd.OnExecute = server_cmd_loop;
        }
    }

    public void CloseNetwork() 
    {
        if (Game.IsClientMode()) 
        {
            Game.ClientStop();
            try
            {
                // The closed sockets end both client loops; each Join waits at most 100 ms.
                _thread.Join(100);
            }
            catch { }
            
            try
            {
                _thread2.Join(100);
            }
            catch { }
        }
        else if (Game.IsServerMode()) 
        {
            Game.ServerStop();
        }
    }

    void OnApplicationQuit()
    {
        // Only multiplayer matches close the network on quit.
        if (Game.mode == GameMode.multiPlayer) CloseNetwork();
    }

    void SetupUILabels()
    {
        // Fonts scale only above 1200 px of screen width; for example, 1920 px gives 1920*14/1200
        // = 22.4 → 22 and 28.8 → 29. Narrower screens keep the sizes set in the scene.
        int w = Screen.width;
        if (w > 1200)
        {
            playerLabel1.fontSize = Convert.ToInt32(w * 14 / 1200.0f);
            playerLabel2.fontSize = Convert.ToInt32(w * 18 / 1200.0f);
        }
    }

    void server_loop(IOHandler handler)
    {
        // Every request gets a reply. An empty byte array means there is no new snapshot or the
        // command was not recognised, and client_loop ignores replies of one byte or less.
        string cmd = handler.manager.ReadString();
        if (cmd == "scene_data" && _sendPackageId != _lastPackageId) {
            _sendPackageId = _lastPackageId;
            handler.manager.WriteBytes(_packageData);
        }
        else {
            handler.manager.WriteBytes(new byte[0]);
        }
    }

    void server_cmd_loop(IOHandler handler)
    {
        byte[] pdata = handler.manager.ReadBytes();
        // Each request replaces the whole input package; the reply carries the host's shot bar so
        // the client can draw it.
        InputPackage ip = new InputPackage();
        ip.LoadData(pdata);
        _inputPackage = ip;
        ShotBarPackage sb = ShotBar.current.GetNetworkData();
        handler.manager.WriteBytes(sb.GetData());
    }

    int GetPressPlayerId()
    {
        // When team 1 holds the ball, the presser comes from UIController2, and for team 2 from
        // UIController. The result is 0 when there is no presser, which ApplyNetworkPackage
        // matches only against a player whose id is 0.
        if (Game.ball.owner.team.id == 1 && UIController2.current.pressPlayer != null)
            return UIController2.current.pressPlayer.id;
        else if (Game.ball.owner.team.id == 2 && UIController.current.pressPlayer != null)
            return UIController.current.pressPlayer.id;
        
        return 0;
    }

    void PrepareNetworkPackage()
    {
        // Owner and presser ids are cast to byte, so they must lie between 0 and 255 to survive
        // the trip.
        ScenePackage package = new ScenePackage();
        package.ballOwner = (byte)Game.ball.owner.id;
        package.pressPlayer = (byte) GetPressPlayerId();
        package.isDribbling = Game.ball.isDribbling;
        package.shotType = Game.ball.shotInf.shotType;
        package.state = Game.system.GetNetworkData();
        package.camera = CameraController.current.GetNetworkData();
        package.ball = Game.ball.GetNetworkData();
        foreach (var p in Game.system.players) {
            package.players.Add(p.GetNetworkData());
        }
        _packageData = package.GetData();
        // The new id tells server_loop that an unsent snapshot is waiting.
        _lastPackageId++;
    }

    void client_loop()
    {
        TCPClient socket = Game.client;

        // A socket error (closed by CloseNetwork or by the host) ends the loop.
        try {
        while (true)
        {
            // A new snapshot is only fetched once the main thread has used the previous one and
            // cleared the flag.
            if (!_isPackageReady) {
                socket.manager.WriteString("scene_data");
                byte[] pdata = socket.manager.ReadBytes();
                // Replies of length 0 mean no new snapshot, so the flag stays clear and the next
                // pass asks again.
                if (pdata.Length > 1) {
                    _lastPackage = new ScenePackage();
                    _lastPackage.LoadData(pdata);
                    _isPackageReady = true;
                }
            }
            // A 1 ms sleep between polls keeps the loop from spinning at full speed.
            Thread.Sleep(1);
        }
        } catch { }
    }

    void client_cmd_loop()
    {
        TCPClient socket = Game.clientCmd;

        try {
        while (true)
        {
            // Input is sent on every pass, changed or not, and each reply replaces
            // `_shotBarPackage` as a whole.
            InputPackage ip = UIController.current.GetNetworkData();
            socket.manager.WriteBytes(ip.GetData());
            byte[] pdata = socket.manager.ReadBytes();
            ShotBarPackage sb = new ShotBarPackage();
            sb.LoadData(pdata);
            _shotBarPackage = sb;
            Thread.Sleep(1);
        }
        } catch { }
    }

    void ApplyNetworkPackage()
    {
        // The snapshot is applied only when a fresh one has arrived; head positions below are
        // updated on every frame regardless.
        if (_isPackageReady) 
        {
            // Shot bar data from the command channel is applied only together with a scene
            // snapshot.
            ShotBar.current.NetworkUpdate(_shotBarPackage);
            EventController.current.ReplayAnim(_lastPackage.state.isReplay);
            Game.ball.shotInf.shotType = _lastPackage.shotType;
            Game.ball.shotInf.lastShotType = _lastPackage.shotType;
            Game.system.NetworkUpdate(_lastPackage.state);
            CameraController.current.NetworkUpdate(_lastPackage.camera);
            Game.ball.NetworkUpdate(_lastPackage.ball);
            foreach (BasePlayer p in Game.system.players) 
            {
                if (p.id == _lastPackage.ballOwner) {
                    Game.ball.SetOwner(p);
                    p.ballControl.isDribbling = _lastPackage.isDribbling;
                }
                if (p.id == _lastPackage.pressPlayer) {
                    // The press player belongs to the side without the ball, so its own team takes
                    // it, whatever the order of owner and presser in the list.
                    p.team.dm.press.activePlayer = p;
                    if (p.team == UIController.current.team)
                        UIController.current.SetPressPlayer(p);
                }
                // Players are matched to package entries by id; a player missing from the package
                // keeps its last state.
                foreach (PlayerPackage pp in _lastPackage.players) {
                    if (p.id == pp.id) {
                        p.NetworkUpdate(pp, _lastPackage.state.isReplay);
                        break;
                    }
                }
            }
            // The client runs the helpers and viewer here itself, because FixedUpdate returns
            // early in client mode.
            UpdateHelpers();
            OnSystemFrame();
            time.Text = system.GetTime();
            // Clearing the flag lets client_loop fetch the next snapshot.
            _isPackageReady = false;
            networkIsReady = true;
        }

        foreach (BasePlayer p in Game.system.players) 
        {
            p.UpdateHeadPosition();
        }
    }

    void Update()
    {
        if (Game.IsClientMode()) {
            ApplyNetworkPackage();
        }
        else if (Game.IsServerMode())
        {
            // The server builds a snapshot on every rendered frame, even when no client has asked,
            // and applies the latest remote input through UIController2.
            PrepareNetworkPackage();
            UIController2.current.NetworkUpdate(_inputPackage);
        }
    }

    void FixedUpdate()
    {
        if (Game.IsClientMode())
            return;

        // While the settings menu is open, the match does not advance, but the helpers at the
        // bottom still refresh.
        if (Stage.settings.Visible)
        {
            // stop game if setup menu is shown
        }
        else if (Game.startGame && ReplayMenu.current.isStarting) 
        {
            // In replay-menu playback, PlayNextPos(1) steps forward when the recorder is not
            // replaying, and false from it stops the replay.
            if (!recorder.isReplay) 
            {
                if (!ReplayMenu.current.PlayNextPos(1)) 
                {
                    ReplayMenu.current.StopReplay();
                }
            } 
            else 
            {
                recorder.PlayLoop(true);
            }
        } 
        else if (Game.startGame && recorder.isReplay) // start playing event replay
        {
            EventInfo info = recorder.playEvent;

            // Escape or Space skips the event replay.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space))
            {
                recorder.StopReplay();
            }
            else if (info != null && info.state == GameState.Offside && recorder.playPosition > info.eventFrame + 1)
            {
                // For offside, once playback is past eventFrame + 1, the line is shown at
                // linePoint.x, PlayLoop is called with false and the player animations stop.
                offsideLine.GetComponent<Renderer>().enabled = true;
                recorder.PlayLoop(false);
                Game.homeTeam.StopPlayerAnim();
                Game.awayTeam.StopPlayerAnim();
                Trans.setX(offsideLine, info.linePoint.x, false);
            } 
            else 
            {                
                recorder.PlayLoop(true);                
            }
        }
        else if (!Game.isPause && Game.startGame)  // starting game, start match
        {
            // Team AI runs once at least 0.05 s has built up and receives that total. For example,
            // with a 0.02 s step it runs on every third step, at 0.06 s, while the system, motor,
            // camera and recorder loops run on every step.
            _deltaTime += Time.deltaTime;
            if (_deltaTime > 0.05f)
            {                
                Game.homeTeam.pm.Loop();
                Game.awayTeam.pm.Loop();
                Game.homeTeam.Loop(_deltaTime);
                Game.awayTeam.Loop(_deltaTime);
                Rival.manager.Loop();
                _deltaTime = 0;
            }
            Game.system.Loop();
            Game.homeTeam.MotorLoop();
            Game.awayTeam.MotorLoop();
            CameraController.current.Loop();
            recorder.RecLoop();
            time.Text = system.GetTime();
        }
        
        // Helpers refresh on every fixed step once the match has started, including during pauses
        // and replays.
        if (Game.startGame)
            UpdateHelpers();
    }

    void UpdateHelpers()
    {
        // Everything is hidden first; only the conditions below turn a pointer or label back on.
        playerLabel1.enabled = false;
        playerLabel2.enabled = false;
        playerPointer1.enabled = false;
        playerPointer2.enabled = false;

        if (!system.recorder.isReplay) 
        {
            // The dribble pointer appears only when the user's team has the ball and user control
            // is enabled.
            if (Game.myTeam.isBallOwnerOur && Settings.isUserControl) 
            {
                ShowDribblePointer();
            }
            // An opponent who is dribbling or holding the ball gets a label; the user's own
            // carrier does not.
            if (system.ball.owner.isBallDribbling || system.ball.owner.isBallHandHold) 
            {
                if (system.ball.owner.team != Game.myTeam)
                    ShowPlayerLabel(system.ball.owner);
            }
            if (system.state == GameState.Continue) 
            {
                // During open play, the rival of the ball owner's team has its active presser
                // labelled.
                BaseTeam opponentTeam = system.ball.owner.rivalTeam;
                if (opponentTeam.dm.press.activePlayer != null)
                    ShowPlayerLabel(opponentTeam.dm.press.activePlayer);
            }
        }
    }
    
    void ShowDribblePointer()
    {
        // The pointer follows a carried ball; at a set piece it appears only while the ball is
        // within 1 unit of the event's use point.
        if (system.ball.owner.isBallDribbling || system.ball.owner.isBallHandHold)
        {
            _ShowDribblePointer1();
        }
        else if (system.state != GameState.Continue && system.ball.Distance(system.lastEvent.usePoint) < 1.0f)
        {
            _ShowDribblePointer2();
        }
    }

    void _ShowDribblePointer1()
    {
        Vector2 direct = UIController.current.direction;
        BasePlayer player = Game.ball.owner;
        // Team 1 uses pointer 1 and team 2 pointer 2.
        Renderer pointer = player.team.id == 1 ? playerPointer1 : playerPointer2;
        // Without stick input, the pointer follows the player's look direction.
        if (direct == Vector2.zero)
            direct = player.lookDirection2d;

        pointer.enabled = true;
        pointer.transform.position = player.position;
        pointer.transform.forward = Geom.V2ToV3(direct);
    }

    void _ShowDribblePointer2()
    {
        Vector2 direct = UIController.current.direction;
        BasePlayer player = Game.ball.owner;
        Renderer pointer = player.team.id == 1 ? playerPointer1 : playerPointer2;
        if (direct == Vector2.zero) {
            // Without input, corners aim at the rival penalty spot and other set pieces at the
            // rival goal centre.
            if (system.lastEvent.state == GameState.Corner)
                direct = (player.rivalZone.penaltySpot - system.lastEvent.usePoint).normalized;
            else
                direct = (player.rivalZone.goalCentre - system.lastEvent.usePoint).normalized;
        }

        pointer.enabled = true;
        // Placed at the ball rather than at the player, since the ball sits on the set-piece spot.
        pointer.transform.position = Game.ball.position;
        pointer.transform.forward = Geom.V2ToV3(direct);
    }

    /// <summary>
    /// Arrow for the user's pressing player, using the same direction rule as the dribble pointer;
    /// it does nothing when no presser is set.
    /// </summary>
    void ShowPressPointer()
    {
        Vector2 direct = UIController.current.direction;
        BasePlayer player = UIController.current.pressPlayer;
        if (player == null)
            return;

        Renderer arrow = player.team.id == 1 ? playerPointer1 : playerPointer2;
        if (direct == Vector2.zero)
            direct = player.lookDirection2d;

        arrow.enabled = true;
        arrow.transform.position = player.position;
        arrow.transform.forward = Geom.V2ToV3(direct);
    }

    void ShowPlayerLabel(BasePlayer player)
    {
        Vector3 position = player.transform.position;
        // The label is offset 3.2 units up in 3D or 2 units forward in 2D, then converted to
        // viewport coordinates for the GUIText.
        GUIText label = player.team.id == 1 ? playerLabel1 : playerLabel2;
        if (Game.is3D) {
            position += Vector3.up * 3.2f;
        }
        else {
            position += Vector3.forward * 2f;
        }
        label.enabled = true;
        label.transform.position = Cam.game.WorldToViewportPoint(position);
    }

    void _GoalCallBack()
    {
        if (!Game.IsClientMode()) 
        {
            // Only hosts and single play start replays, beginning 5 s before the goal; clients
            // receive the replay state in snapshots.
            recorder.StartReplay(system.lastEvent.eventTime - 5, 7, 0.03f, system.lastEvent);
        }
    }

    void _OffsideCallBack()
    {
        if (!Game.IsClientMode()) 
        {
            // The offside replay starts 0.4 s before the event, and is likewise skipped on
            // clients.
            recorder.StartReplay(system.lastEvent.eventTime - 0.4f, 1.5f, 0.05f, system.lastEvent);
        }
    }

    void _HalftimeCallBack()
    {
        MacSonu.current.Show();
    }

    void _FulltimeCallBack()
    {
        // After the end screen, a multiplayer match also closes the network.
        MacSonu.current.Show();

        if (Game.mode == GameMode.multiPlayer)
            CloseNetwork();
    }

    void _FaulCallBack()
    {
    }

    void OnSystemFrame()
    {
        // The viewer steps only while the end screen is hidden.
        if (!MacSonu.current.control.Visible)
        {
            _viewer.Loop();
        }
    }

    public void OnAddNewEvent(EventInfo e)
    {
        _posIndicator.OnAddNewEvent(e);        
        // A goal or goal position fades in the replay button, except on clients.
        if (e.state == GameState.GoalPosition || e.state == GameState.Goal) {
            if (!Game.IsClientMode()) {
                JQ.Fade(OyunUstMenu.current.btn_tekrar, 0f, 1, 0.5f);
            }
        }
    }

    void OnSystemStateChange(GameState state)
    {
        EventInfo info = system.lastEvent;

        // Sets the recentre flag, records a golden goal, updates the score and shows a 2.5 s
        // banner whose callback starts the replay.
        if (state == GameState.Goal) {            
            _makeCentre = true;
            _goldenGoal = system.period == 3;
            score.Text = Game.homeTeam.stats.score + " - " + Game.awayTeam.stats.score;
            EventController.current.Show(info, 2.5f, new NotifyEvent(_GoalCallBack));

            // userTeam is the side that conceded and kicks off, so the away side's means a home goal.
            if (info.userTeam == Game.awayTeam) {
                _viewer.PlayHomeGoalSound();
            }
            else {
                _viewer.PlayAwayGoalSound();
            }
            // A golden goal ends the tournament match after 1 s. Invoke finds
            // MakeTournamentMatchEnd by name, so a rename would silently break this.
            if (_goldenGoal) {
                Invoke("MakeTournamentMatchEnd", 1f);
            }
        }
        else if (state == GameState.Freekick || state == GameState.Penalty) {
            // Banner durations are 5 s for fouls and penalties, 4 s for offside and half time, and
            // 6 s for corners, which have no callback.
            EventController.current.Show(info, 5, new NotifyEvent(_FaulCallBack));
        }
        else if (state == GameState.Offside) {
            EventController.current.Show(info, 4, new NotifyEvent(_OffsideCallBack));
        }
        else if (state == GameState.Corner) {
            EventController.current.Show(info, 6);
        }
        else if (state == GameState.HalfTime) {
            EventController.current.Show(info, 4, new NotifyEvent(_HalftimeCallBack));
        }
        else if (state == GameState.FullTime) {
            // A drawn tournament match above level m3 without a golden goal goes to extra time,
            // with info.state changed to match. Otherwise the winner sound plays and, in a
            // tournament, the match result is recorded after 1 s.
            if (!_goldenGoal && Game.mode == GameMode.tournamet 
                && Game.match.level > EULevel.m3 && Game.homeTeam.stats.score == Game.awayTeam.stats.score) {
                info.state = GameState.ExtraTime;
                system.SetState(GameState.ExtraTime);
            }
            else {
                _viewer.PlayWinnerSound();
                if (!_goldenGoal && Game.mode == GameMode.tournamet) {
                    Invoke("MakeTournamentMatchEnd", 1);
                }            
            }
            // The full-time banner and its callback run in both cases, including when play
            // continues into extra time.
            EventController.current.Show(info, 5, new NotifyEvent(_FulltimeCallBack));            
        }
    }

    void OnRecorderStartReplay()
    {
        EventController.current.ReplayAnim(true);
        OyunUstMenu.current.btn_tekrar.Visible = false;
    }

    void OnRecorderStopReplay()
    {
        EventController.current.ReplayAnim(false);
        JQ.Fade(OyunUstMenu.current.btn_tekrar, 0f, 1, 0.5f);
        offsideLine.GetComponent<Renderer>().enabled = false;
        // After a golden-goal replay, the period is ended and FullTime handled again;
        // `_goldenGoal` prevents extra time and a second MakeTournamentMatchEnd.
        if (_goldenGoal) {
            system.DoPeriodEnd(GameState.FullTime);
            OnSystemStateChange(GameState.FullTime);
        }
        else if (_makeCentre) {
            // The flag is cleared first, so later replays do not recentre again.
            _makeCentre = false;
            system.SetState(GameState.Centre);
            // userTeam, the side that conceded, receives true as the first argument, and its rival
            // receives false.
            system.lastEvent.userTeam.dm.MakeCentre(true, true);
            system.lastEvent.userTeam.rivalTeam.dm.MakeCentre(false, true);
        }
    }

    void DoEndGame(WWW www)
    {
        // On a request error, the page is told through gameDataSendError and no banner is shown.
        if (www.error != null) {
            Application.ExternalCall("gameDataSendError", www.error); 
            return;
        }
        EventController.current.Show(system.lastEvent, 3, new NotifyEvent(_FulltimeCallBack));
        Application.ExternalCall("gameEnd", string.Empty); 
    }

    string GetJSMatchData()
    {
        Dictionary<object, object> data = new Dictionary<object, object>();        
        data["id"] = Match.id;
        data["l_id"] = Match.lig_id;
        data["t_id"] = User.team.id;
        data["s"] = League.sezon;
        data["h"] = Match.hafta;
        data["p"] = User.kazanim;
        data["t1_id"] = Match.t1_id;
        data["t2_id"] = Match.t2_id;
        data["t1_ad"] = Match.team1.ad;
        data["t2_ad"] = Match.team2.ad;
        data["t1_sk"] = Game.homeTeam.stats.score;
        data["t2_sk"] = Game.awayTeam.stats.score;
        // Goal minutes are joined with commas and the trailing comma is trimmed, giving for
        // example "12,57", or an empty string when there are none.
        string goal1 = string.Empty, goal2 = string.Empty;
        foreach (string goalTime in Game.homeTeam.stats.dakikaGol) {
            goal1 += goalTime + ",";
        }
        foreach (string goalTime in Game.awayTeam.stats.dakikaGol) {
            goal2 += goalTime + ",";
        }
        data["t1_gl"] = goal1.Trim(',');
        data["t2_gl"] = goal2.Trim(',');

        return JSON.ConvertJson(data);
    }

    void MakeTournamentMatchEnd()
    {        
        EUMatch myMatch = Game.match;
        // In the group stage, up to level m3, the other group match is simulated and the level
        // advances, except after m3.
        if (myMatch.level <= EULevel.m3) {
            EUMatch otherMatch = Tournament.current.GetOtherGroupMatch(myMatch);
            PlayRandomMatch(otherMatch);
            if (myMatch.level != EULevel.m3)
                Tournament.current.level++;
        }
        else {
            // In the knockout rounds a win advances the level; a draw or loss sets status to 0.
            if (Game.myTeam.stats.score > Game.rivalTeam.stats.score)
                Tournament.current.level++;
            else 
                Tournament.current.status = 0;

            if (myMatch.level == EULevel.final) {
                Tournament.current.status = 0;
                Tournament.current.level = EULevel.final;
                if (Game.myTeam.stats.score > Game.rivalTeam.stats.score) {
                    Tournament.current.win = true;
                }
            }
        }        
        // The user's own match is stored with home and away goals and then saved.
        myMatch.status = 1;
        myMatch.goal1 = Game.homeTeam.stats.score;
        myMatch.goal2 = Game.awayTeam.stats.score;
        Tournament.Save();
    }

    void PlayRandomMatch(EUMatch match) 
    {
        EUTeam t1 = match.GetTeam1();
        EUTeam t2 = match.GetTeam2();
        int goal1 = 0, goal2 = 0;

        // The third entry is a third of the combined strength.
        List<int> guclers = new List<int>();
        guclers.Add(t1.guc);
        guclers.Add(t2.guc);
        guclers.Add((t1.guc + t2.guc) / 3);

        // An outcome of 0 draws team 1's goals from a range above team 2's, 1 does the reverse,
        // and any other value gives a draw with equal goals.
        int probability = Geom.CalcProbability(guclers);
        if (probability == 0) {
            goal2 = Geom.Randomize(0, 3);
            goal1 = Geom.Randomize(goal2 + 1, goal2 + 3);
        }
        else if (probability == 1) {
            goal1 = Geom.Randomize(0, 3);
            goal2 = Geom.Randomize(goal1 + 1, goal1 + 3);
        }
        else {
            goal1 = Geom.Randomize(0, 4);
            goal2 = goal1;
        }
        match.status = 1;
        match.goal1 = goal1;
        match.goal2 = goal2;
    }
}
