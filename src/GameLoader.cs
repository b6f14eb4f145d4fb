/*
 * Builds and starts a match when the scene loads, and offers a debug console for test users while
 * it runs. Start copies inspector references into static holders (Global, Gui, Stage, Game, Cam),
 * picks 3D or 2D lighting, then calls RunGame. RunGame creates both teams, places their players
 * and zones, wires them into Game.system and the viewer, and sets Game.startGame. Update reads
 * that flag and the test-user flag before it allows drag-and-drop of players or the ball and
 * hotkey commands. RemoveGameObjects tears the scene down. EventInfo is a separate data record.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Unity runs Awake on scene objects before any Start, so other scripts can read
    /// this reference from their own Start.
    /// </summary>
    public static GameLoader current;         
    public RealTimeZone testArea;             
    public LineRenderer[] lines;              
    public GUIText infoText;                  
    public List<Collider> goalColliders; 
    /// <summary>
    /// The match ball. RunGame copies it into Game.ball, and the rest of the code uses it through
    /// that static.
    /// </summary>
    public BaseBall ball;
    public List<GameObject> heads;            
    public List<Texture2D> skins;             
    public Object playerPref2d;               
    public Object playerPref1;                
    public Object playerPref2;                
    public Object footShadowPref;             
    public Light Light_3d;                    
    public Light Light_2d_1;                  
    public Light Light_2d_2;                  
    public Transform fallPoint1;
    public Transform fallPoint2;
    public Transform testPoint;
    public Transform gameAreas;              
    public Transform defensiveAreas;         
    public Transform wingAreas;              
    public Transform defRoot;                
    public Transform defLine;                
    public Transform mflLine;                
    public Transform frwLine;                
    public Transform grassFloor;             
    public Transform grassLogo;              
    public Texture2D bgLeague;               
    public Texture2D bgUefa;                 
    public Texture2D[] ballSkins;            
    public Texture2D[] grassSkins;           
    public BitStage stageGame;              
    public BitStage stageSettings;          
    public BitStage stageReplay;            
    public GameObject sceneObjecs;          
    public GameObject helperObjecs;         
    public Vector3 torque;
    public Texture hairHome;               
    public Texture hairAway;               
    public Material netMaterial;           
    public Cloth[] nets;             
    /// <summary>
    /// The player being dragged by the mouse. It is set on button down only when the ball was not
    /// hit, and cleared on button up.
    /// </summary>
    private BasePlayer _pickedPlayer;       
    /// <summary>
    /// The ball while it is being dragged. This is separate from the public ball field and is null
    /// whenever nothing is being dragged.
    /// </summary>
    private BaseBall _ball;                
    private float _lastTestTime;
    /// <summary>
    /// Shared cooldown for all the held-key commands in Update: the next command is accepted only
    /// after Time.time passes this value.
    /// </summary>
    private float _lastKeyTime;
    /// <summary>
    /// Smoothed frame time used by ShowFps. It starts at 0 and moves toward the real frame time.
    /// </summary>
    private float _deltaTime;                    
    private void Awake()
    {
        current = this;
    } 
    private void Start()
    {
        // These static assignments must run before RunGame, which reads Stage.game and Cam.game.
        Global.lines = lines;
        Global.testPoint = testPoint;
        Gui.infoText = infoText;
        Gui.pickedPlayer = null; 

        Stage.game = stageGame; 
        Stage.settings = stageSettings;
        Stage.replay = stageReplay;

        Game.footShadowPref = footShadowPref;

        // Cam.game is the Camera on the child named "eye". RunGame enables it, and Update projects
        // mouse clicks through it.
        Cam.game = Trans.GetChild(this, "eye").GetComponent<Camera>();

        if (Game.is3D)
        { 
            Light_3d.enabled = true;
            Light_2d_1.enabled = false;
            Light_2d_2.enabled = false;

            // On mobile the 3D light keeps running but casts no shadows. The 2D lights are used
            // only when Game.is3D is false.
            if (Game.isMobile == true)
            { 
                Light_3d.shadows = LightShadows.None;
            }
        }
        else
        {
            Light_3d.enabled = false;
            Light_2d_1.enabled = true;
            Light_2d_2.enabled = true;
        }

        // At low graphic level every Cloth in nets is disabled.
        if (Settings.graphicLevel == GraphicLevel.low)
        { 
            foreach (var c in nets)
            { 
                c.enabled = false;
            }
        }

        RunGame();
        
        infoText.enabled = false;

        // In client mode the menu waits for the network through CloseMenu. Otherwise it fades out
        // at once.
        if (Game.IsClientMode())
        {
            CloseMenu();
        }
        else
        {
            MenuMacBaslat.current.Close();
            // The menu stage is destroyed only in DestroyMenuStage, after the 0.5 s fade from 1 to 0
            // has finished.
            JQ.Fade(Menu.current.control, 1.0f, 0.0f, 0.5f, DestroyMenuStage);
        }
    }

    /// <summary>
    /// Polls itself every 0.5 s through JQ.Trigger until GameController reports the network is
    /// ready, then closes the menu the same way Start does. It has no retry limit, so if the
    /// network never becomes ready it keeps polling.
    /// </summary>
    private void CloseMenu()
    {
        if (GameController.current.networkIsReady == true)
        {
            MenuMacBaslat.current.Close();
            JQ.Fade(Menu.current.control, 1.0f, 0.0f, 0.5f, DestroyMenuStage);
        }
        else
        {
            JQ.Trigger(0.5f, CloseMenu);
        }
    }

    private void DestroyMenuStage()
    {
        Destroy(Menu.current.control.Stage.gameObject);
    }
     
    /// <summary>
    /// Destroys the ball, then every played player of both teams, then the stages, the scene and
    /// helper objects, this loader, and the scene objects found by the names "_stad" and "_saha".
    /// </summary>
    public void RemoveGameObjects()
    {
        Game.ball.Destroy();

        foreach (var x in Game.homeTeam.playedPlayers)
        {
            x.info.DestroyObj();
        }

        foreach (var x in Game.awayTeam.playedPlayers)
        {
            x.info.DestroyObj();
        }

        Destroy(stageGame.gameObject);
        Destroy(stageSettings.gameObject);
        Destroy(sceneObjecs);
        Destroy(helperObjecs);
        Destroy(this.gameObject);

        Destroy(GameObject.Find("_stad"));
        Destroy(GameObject.Find("_saha"));
    }
         
    private void ShowFps()
    { 
        // Exponential moving average with weight 0.1. For example, with _deltaTime 0.02 and a 0.03
        // s frame it becomes 0.021, which shows "21.0 ms (48 fps)".
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        
        float msec = _deltaTime * 1000.0f;
        float fps = 1.0f / _deltaTime;
        infoText.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }

    private void Update()
    { 
        // Debug input is off for multiplayer clients, on mobile, before RunGame sets
        // Game.startGame, and for users who are not test users.
        if (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.client)
        {
            return;
        }

        if (Game.isMobile == true)
        {
            return;
        }

        if (Game.startGame != true || User.isTestUser != true)
        { 
            return;
        }

        // With user control on, the middle button (2) drags. Otherwise the left button (0) drags,
        // so dragging does not clash with the buttons the player uses.
        if (Input.GetMouseButtonDown(Settings.isUserControl ? 2 : 0))
        {
            var pickPos = Gui.ScreenToWorld(Cam.game, 0);

            // A click within 0.5 units of the ball grabs the ball. Otherwise the nearest-listed
            // player within 1.25 is picked, or null. The picked player also goes to
            // Gui.pickedPlayer, which stays set after release so the B and F keys and the info
            // text can use it.
            if (Game.ball.Distance(pickPos) < 0.5f)
            { 
                _ball = Game.ball;
            }
            else
            { 
                _pickedPlayer = PickedPlayer(pickPos, 1.25f);
                Gui.pickedPlayer = _pickedPlayer;
            }
        }
        else if (Input.GetMouseButtonUp(Settings.isUserControl ? 2 : 0))
        {
            _ball = null;
            _pickedPlayer = null;
        }
        else if (_pickedPlayer != null)
        { 
            var target = Gui.ScreenToWorld(Cam.game, 0);
            _pickedPlayer.position2d = new Vector2(target.x, target.z);
        }
        else if (_ball != null)
        { 
            var target = Gui.ScreenToWorld(Cam.game, 0);
            _ball.position2d = new Vector2(target.x, target.z);
        }

        // The held-key commands share one 0.5 s cooldown, and the else-if chain handles at most
        // one command per frame. Holding P therefore toggles the fall-point markers about twice a
        // second.
        if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.P))
        {
            _lastKeyTime = Time.time + 0.5f;
            fallPoint1.gameObject.GetComponent<Renderer>().enabled = !fallPoint1.gameObject.GetComponent<Renderer>().enabled;
            fallPoint2.gameObject.GetComponent<Renderer>().enabled = !fallPoint2.gameObject.GetComponent<Renderer>().enabled;
        }
        else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.L))
        {
            _lastKeyTime = Time.time + 0.5f;
            Global.LinesVisible = !Global.LinesVisible;
        }
        else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.C))
        {
            _lastKeyTime = Time.time + 0.5f;
            Game.system.GameContinue();   
        }
        else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.H))
        {
            _lastKeyTime = Time.time + 0.5f;
            Game.system.GameContinue();
            Game.system.MakeHalfTime();
        }
        else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.X))
        {
            _lastKeyTime = Time.time + 0.5f;
            Game.system.GameContinue();
            Game.system.MakeFullTime();
        }
        else if (Game.system.recorder.isReplay != true && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
        {
            if (Game.isPause == false)
            { 
                Game.Pause();
            }
            else
            {
                Game.Resume();
            }
        }
        else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.B))
        { 
            _lastKeyTime = Time.time + 0.5f;
            // B hands the ball to the picked player: it sets the owner, puts the ball at the
            // player's position, resets its height and stops it. This happens only while the game
            // state is Continue.
            if (Gui.pickedPlayer != null && Game.system.state == GameState.Continue)
            { 
                Game.ball.SetOwner(Gui.pickedPlayer);
                Game.ball.position2d = Gui.pickedPlayer.position2d;
                Game.ball.ResetHeight();
                Game.ball.Stop();
            }
        }
        else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.F))
        { 
            _lastKeyTime = Time.time + 0.5f;
            // F raises a foul check with the picked player and the current ball owner. It is
            // skipped when the picked player is the owner.
            if (Gui.pickedPlayer != null && Game.system.state == GameState.Continue && Gui.pickedPlayer != Game.ball.owner)
            {
                Game.system.CheckFoulEvent(Gui.pickedPlayer, Game.ball.owner, true);
            }
        }
        else if(Time.time > _lastKeyTime && Input.GetKey(KeyCode.A))
        { 
            _lastKeyTime = Time.time + 0.5f;
            // A applies the inspector-set torque vector as one impulse to the ball's Rigidbody.
            Game.system.ball.GetComponent<Rigidbody>().AddTorque(torque, ForceMode.Impulse); 
        }
            
        // The markers follow the shot data only while visible. The 2D target (x, y) maps to world
        // (x, 0, y) on the ground.
        if (fallPoint1.gameObject.GetComponent<Renderer>().enabled)
        { 
            var v = Game.ball.shotInf.shotTarget;
            fallPoint1.position = new Vector3(v.x, 0, v.y);
        } 
        if (fallPoint2.gameObject.GetComponent<Renderer>().enabled)
        {
            // The second marker is moved only for long shots, so after a short shot it stays where
            // the last long shot left it.
            if (Game.ball.shotInf.longShot)
            { 
                var v2 = Game.ball.shotInf.fallPoint;
                fallPoint2.position = new Vector3(v2.x, 0, v2.y);
            }
        }

        // The info text shows the picked player's debug values only if infoText was enabled again.
        // Start disables it.
        if(infoText.enabled && Gui.pickedPlayer != null)
        {
            infoText.text = "speed : " + Gui.pickedPlayer.speed + System.Environment.NewLine +
            "sys duty : " + Gui.pickedPlayer.tactic.sysDuty + System.Environment.NewLine +
            "duty : " + Gui.pickedPlayer.tactic.duty + System.Environment.NewLine +
            "anim : " + Gui.pickedPlayer.lastAnim + System.Environment.NewLine +
            "anim idle : " + Gui.pickedPlayer.idleAnim + System.Environment.NewLine +
            "anim speed : " + Gui.pickedPlayer.lastAnimSpeed + System.Environment.NewLine +
            "target distance : " + Gui.pickedPlayer.goDistance + System.Environment.NewLine +
            "ball type : " + Game.ball.shotInf.shotType + System.Environment.NewLine +
            "ball speed : " + Game.ball.speed + System.Environment.NewLine +
            "ball drible : " + Game.ball.isDribbling;
        }

        if (Time.time >= _lastTestTime + 0.1f)
        {
            _lastTestTime = Time.time;
        }
    }
     
    /// <summary>
    /// Scans my team's friends first, then the rival's, and returns the first player strictly
    /// closer than radius, even if a later one is closer. It returns null when none qualifies.
    /// </summary>
    private BasePlayer PickedPlayer(Vector3 pickPos, float radius)
    { 
        foreach (var x in Game.myTeam.friends)
        {
            if (x.Distance(pickPos) < radius)
            { 
                return x;
            }
        } 
        foreach (var x in Game.rivalTeam.friends)
        {
            if (x.Distance(pickPos) < radius)
            { 
                return x;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the match in a fixed order. Teams and their players come first, then areas and
    /// recorders, then visual skins, sides and period, the viewer, the menus and stages, and
    /// finally the camera. Game.startGame is set only near the end, so Update's debug input stays
    /// off until the teams exist.
    /// </summary>
    public void RunGame()
    { 
        Game.ball = ball;
        Game.homeTeam = new BaseTeam(Game.teamData1, Game.system, 1);
        Game.awayTeam = new BaseTeam(Game.teamData2, Game.system, 2);
        Game.homeTeam.data.sac = hairHome;
        Game.awayTeam.data.sac = hairAway;

        // Reference comparison with User.team. When the home data is not the user's team, the away
        // team is treated as the user's and gets the user's ace players.
        if (Game.homeTeam.data == User.team)
        { 
            Game.myTeam = Game.homeTeam;
            Game.rivalTeam = Game.awayTeam;

            InitializeTeam(Game.homeTeam, User.GetAcePlayers());
            InitializeTeam(Game.awayTeam, Rival.GetAcePlayers());
        }
        else
        {
            Game.myTeam = Game.awayTeam;
            Game.rivalTeam = Game.homeTeam;

            InitializeTeam(Game.homeTeam, Rival.GetAcePlayers());
            InitializeTeam(Game.awayTeam, User.GetAcePlayers());
        }

        Game.myTeam.tactics = User.tactics;
        Game.rivalTeam.tactics = Rival.tactics;
        Game.myTeam.useAnalysisLoop = false;
        Game.rivalTeam.useAnalysisLoop = false;

        // Each team is given the other as its rival, so both directions must be set.
        Game.myTeam.DefineRivalTeam(Game.rivalTeam);
        Game.rivalTeam.DefineRivalTeam(Game.myTeam);

        Rival.manager = new RivalManager(Game.rivalTeam, Rival.tactics);
          
        var gameArea = Trans.GetChild(gameAreas, "game area").GetComponent<RealTimeZone>();
        var tancArea1 = Trans.GetChild(gameAreas, "tanc area 1").GetComponent<RealTimeZone>();
        var tancArea2 = Trans.GetChild(gameAreas, "tanc area 2").GetComponent<RealTimeZone>();
        
        Game.system.SetupAreas(gameArea, tancArea1, tancArea2); 
        Game.system.ball = Game.ball;

        Game.system.recorder.AddRecorder(Game.ball.rec);
        Game.system.recorder.AddRecorder(CameraController.current.rec); 

        // Grass and ball skins are random in single-player but fixed at index 1 in multiplayer.
        // This requires at least two entries in grassSkins and ballSkins.
        var grassIndex = Game.random.Next(0, grassSkins.Length);
        
        if (Game.mode == GameMode.multiPlayer)
        {
            grassIndex = 1;
        }

        GameObject.Find("Terrain").GetComponent<Renderer>().materials[0].mainTexture = grassSkins[grassIndex]; 
          
        var ballSkinIndex = Game.random.Next(0, ballSkins.Length);
        
        if (Game.mode == GameMode.multiPlayer)
        {
            ballSkinIndex = 1;
        }
        Game.ball.skinTexture = ballSkins [ballSkinIndex];  
          
        // The net is white or black at random, white in multiplayer, and always drawn at alpha 0.8
        // through the material's "_TintColor".
        var netColor = (Geom.Randomize(0, 2) == 0 ? Color.white : Color.black);
        
        if (Game.mode == GameMode.multiPlayer)
        {
            netColor = Color.white;
        } 
        netColor.a = 0.8f;
        netMaterial.SetColor("_TintColor", netColor);
           
        Game.system.team1 = Game.homeTeam;
        Game.system.team2 = Game.awayTeam;
        // team1 (home) is given GD.left and team2 (away) GD.right.
        Game.system.team1.SetDirection(GD.left);
        Game.system.team2.SetDirection(GD.right);

        Game.system.DefinePeriod(1);

        Game.controller.viewer.system = Game.system;
        Game.controller.viewer.ball = Game.ball;
        Game.controller.viewer.homeTeam = Game.homeTeam;
        Game.controller.viewer.awayTeam = Game.awayTeam;

        OyunUstMenu.current.Show();
        OyunAltMenu.current.Show();

        MacSonu.current.Close();

        Stage.game.Visible = true;
        Stage.settings.Visible = false;
        Stage.replay.Visible = false;

        Cam.game.enabled = true;
        Game.startGame = true;

        CameraController.current.Setup();

        UIController.current.UpdateMobileUIVisibility();
    }

    /// <summary>
    /// DefineBall must come first because each player's ball is copied from team.ball further down.
    /// BuildPlayerGroups and DefineHelperPlayers run only after all players are added.
    /// </summary>
    private void InitializeTeam(BaseTeam team, List<Player> players)
    {
        team.DefineBall(Game.ball);
        InitializeTeamZone(team);

        var id = 0;

        // Ids for the team built from Game.teamData2 are offset by 19. Each player's id adds the
        // team's friends count as read after AddPlayer.
        if (team.data == Game.teamData2)
        {
            id = 19;
        }

        foreach (var xplayer in players)
        {
            if (Game.is2D)
            {
                xplayer.CreateObj(playerPref2d);  
            }
            else
            {
                // In 3D the prefab depends on graphic level, and a random head, skin texture and
                // skin colour are attached.
                xplayer.CreateObj((Settings.graphicLevel == GraphicLevel.high) ? playerPref1 : playerPref2);

                Texture2D headSkin;
                Color skinColor;
                GameObject head;

                // rndHead chooses one of three looks. For example, 10 uses skins[4], 20 uses
                // skins[3], and 50 uses a random skin from Randomize(0, 3). The first two looks
                // draw heads from Randomize(1, 4) and the third from Randomize(0, 2).
                var rndHead = Geom.Randomize(1, 99);

                if (rndHead < 15)
                {
                    headSkin = skins[4];
                    skinColor = Trans.MakeColor(80, 50, 40, 255);
                    head = Instantiate(heads[Geom.Randomize(1, 4)]);
                }
                else if (rndHead < 30)
                {
                    headSkin = skins[3];
                    skinColor = Trans.MakeColor(140, 100, 80, 255);
                    head = Instantiate(heads[Geom.Randomize(1, 4)]);
                }
                else
                {
                    headSkin = skins[Geom.Randomize(0, 3)];
                    skinColor = Trans.MakeColor(255, 190, 140, 255);
                    head = Instantiate(heads[Geom.Randomize(0, 2)]);
                }

                head.GetComponent<Renderer>().materials[0].mainTexture = headSkin;
                head.transform.parent = xplayer.obj.transform;
                xplayer.obj.objHead = head.transform;
                xplayer.obj.SetSkinColor(skinColor);

            }

            var point = xplayer.point;

            // A player with no point of its own falls back to its tacticsHandler's point, which is
            // then applied to the player's tactic data.
            if (point == null)
            {
                point = xplayer.tacticsHandler.point;
            }

            point.ApplyToTacticsData(xplayer.obj.tactic);

            xplayer.obj.LoadAnimations();

            team.AddPlayer(xplayer.obj);

            xplayer.obj.ball = team.ball;
            xplayer.obj.id = id + team.friends.Count;
        }

        team.BuildPlayerGroups();
        team.DefineHelperPlayers();
    }

    /// <summary>
    /// Both teams receive the same areas, goal and spot coordinates, all on the negative x side, so
    /// a team's direction is set separately, by SetDirection in RunGame.
    /// </summary>
    private void InitializeTeamZone(BaseTeam team)
    {
        var rt1 = Trans.GetChild(gameAreas, "game area").GetComponent<RealTimeZone>();
        var rt2 = Trans.GetChild(gameAreas, "goal area").GetComponent<RealTimeZone>();
        var rt3 = Trans.GetChild(gameAreas, "penalty area").GetComponent<RealTimeZone>();
        var rt4 = Trans.GetChild(gameAreas, "penalty arc area").GetComponent<RealTimeZone>();
        var rt5 = Trans.GetChild(gameAreas, "shot area").GetComponent<RealTimeZone>();
        var rt6 = Trans.GetChild(gameAreas, "target area").GetComponent<RealTimeZone>();
        var rt7 = Trans.GetChild(gameAreas, "out area").GetComponent<RealTimeZone>();

        team.zone.SetupAreas(rt1, rt2, rt3, rt4, rt5, rt6, rt7); 

        // The two goal points share x -55 and lie 7.6 apart on y.
        var goal1 = new Vector2(-55.0f, 3.8f);
        var goal2 = new Vector2(-55.0f, -3.8f);
        team.zone.SetupGoal(goal1, goal2); 

        var pos1 = new Vector2(0, 0);
        var pos2 = new Vector2(-44.0f, 0.0f);
        var pos3 = new Vector2(-54.4f, 31.8f);
        var pos4 = new Vector2(-54.4f, -31.8f);
        var pos5 = new Vector2(-49.6f, 8.0f);
        var pos6 = new Vector2(-49.6f, -8.0f);
         
        team.zone.SetupSpots(pos1, pos2, pos3, pos4, pos5, pos6);

        // Adds the eight defensive areas named "level 0" through "level 7". A missing child name
        // fails here through GetChild.
        for (var i = 0; i < 8; i++)
        { 
            team.pm.AddArea(Trans.GetChild(defensiveAreas, "level " + i).GetComponent<RealTimeZone>()); 
        }

        // The seven wing zones are added to pm in this fixed order.
        team.pm.AddWing(Trans.GetChild(wingAreas, "left in").GetComponent<RealTimeZone>()); 
        team.pm.AddWing(Trans.GetChild(wingAreas, "left out").GetComponent<RealTimeZone>()); 
        team.pm.AddWing(Trans.GetChild(wingAreas, "middle").GetComponent<RealTimeZone>()); 
        team.pm.AddWing(Trans.GetChild(wingAreas, "middle left").GetComponent<RealTimeZone>()); 
        team.pm.AddWing(Trans.GetChild(wingAreas, "middle right").GetComponent<RealTimeZone>()); 
        team.pm.AddWing(Trans.GetChild(wingAreas, "right in").GetComponent<RealTimeZone>()); 
        team.pm.AddWing(Trans.GetChild(wingAreas, "right out").GetComponent<RealTimeZone>());  
    }
}

/// <summary>
/// Plain data record for a game event: the new and previous state, times and minute, card and
/// disability flags, the points and region involved, and the team and players concerned.
/// </summary>
public class EventInfo
{
    public GameState state;
    public GameState oldState;
    public float realTime;
    public float eventTime;
    public int minute; 
    public int eventFrame; 
    public CardState cardState;
    public bool disability;
    public float goalDistance;
    public Vector2 usePoint;
    public Vector2 linePoint; 
    public Region useRegion;
    public BaseTeam userTeam;
    public BasePlayer actionOwner;
    public BasePlayer affected;
}
