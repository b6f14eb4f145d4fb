/*
 * Holds one side of a match: its on-pitch players, the ball and rival team references, tactic and
 * zone data, the per-team managers and the positional player groups. After construction,
 * DefineBall and DefineRivalTeam have to be called before anything reads ball ownership, rivals or
 * rival zones, because those members dereference _ball and _rivalTeam directly. AddPlayer
 * registers each player with the team, the game system and its recorder. BuildPlayerGroups,
 * DefineHelperPlayers and DefineMarkingPlayers then derive links from the players' tactic
 * positions. Each frame Loop accrues possession time by half and drives the DutyManager, and
 * MotorLoop steps every player and then the goalkeeper controller. The Arrange, Scan and Count
 * methods answer nearest-player and area-occupancy queries for the rest of the AI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Side and relative directions; SetDirection acts only on left and right and ignores every other
/// value.
/// </summary>
public enum GD { none, left, right, front, back, frontL, frontR, backL, backR, centre };

public class BaseTeam
{
    // tariklə toqquşmalar üçün ümumi dəyərdir
    // deyilən qədər məsafədə olan oyunçular toqquşurlarsa
    // oyun çaşacaq.
    private const float _playerRadius = 0.5f;

    /// <summary>
    /// Seeded once from Game.random, so each team draws its own sequence; RandomWaitPlayers uses it
    /// through the random property.
    /// </summary>
    private System.Random _random;
    private int _id;
    // Komanda sol tərəfə hücum edir
    // Sağ qapının defender komandasıdır (Default)
    private GD _direction;
    private EUTeam _data;
    private GameSystem _system;

    private TeamTactics _tactics;
    private TeamStats _stats;
    private TeamZones _zone;
    private TeamVectors _vector;
    private PositionManager _pm;
    private DutyManager _dm;

    /// <summary>
    /// Players currently on the pitch; ExcludePlayer takes a player out of this list, and every
    /// loop, scan and arrange method iterates only it.
    /// </summary>
    private List<BasePlayer> _friends;
    /// <summary>
    /// Players removed by ExcludePlayer, each held once.
    /// </summary>
    private List<BasePlayer> _exitPlayers;
    /// <summary>
    /// Every player ever added through AddPlayer; ExcludePlayer does not shrink it.
    /// </summary>
    private List<BasePlayer> _playedPlayers;

    private BaseBall _ball;
    private BaseTeam _rivalTeam;
    /// <summary>
    /// Set by AddPlayer when the added player is a goalkeeper; if several are added, the last one
    /// wins.
    /// </summary>
    private BasePlayer _goalkeeper;

    private GKController _gkc;
    /// <summary>
    /// The five groups are filled by BuildPlayerGroups from the friends list, each created with a
    /// MainPos here and given a TacticPos filter there.
    /// </summary>
    private PlayerGroup _dGroup;
    private PlayerGroup _dmGroup;
    private PlayerGroup _mGroup;
    private PlayerGroup _amGroup;
    private PlayerGroup _fGroup;

    private int _logCount;

    /// <summary>
    /// Set by each Loop call, so code reading the team during the frame sees the step that Loop
    /// received.
    /// </summary>
    public float deltaTime;  // current frame timing changes

    public bool useAnalysisLoop;

    /// <summary>
    /// The team vectors are filled only by SetDirection, so it must be called before anything reads
    /// front, back, left or right.
    /// </summary>
    public BaseTeam(EUTeam Data, GameSystem System, int id)
    {
        _id = id;
        _data = Data;
        _system = System;

        _direction = GD.left;
        // A separate generator per team, seeded from the shared game generator.
        _random = new System.Random(Game.random.Next());

        _vector = new TeamVectors();
        _zone = new TeamZones();
        _tactics = new TeamTactics();
        // Stats, positions and duties get this team, so they reach the ball, rivals and zones
        // through it.
        _stats = new TeamStats(this);
        _pm = new PositionManager(this);
        _dm = new DutyManager(this);


        _friends = new List<BasePlayer>();
        _exitPlayers = new List<BasePlayer>();
        _playedPlayers = new List<BasePlayer>();

        // The defence, midfield and forward groups are keyed by their MainPos, and the three
        // midfield groups are all created with MainPos.M.
        _dGroup = new PlayerGroup(MainPos.D);
        _dmGroup = new PlayerGroup(MainPos.M);
        _mGroup = new PlayerGroup(MainPos.M);
        _amGroup = new PlayerGroup(MainPos.M);
        _fGroup = new PlayerGroup(MainPos.F);
        _gkc = new GKController();
        // The goalkeeper controller links back to the team; its player and ball are set later by
        // AddPlayer and DefineBall.
        _gkc.team = this;
    }
    // ---------------------------------
    // Core Properties
    // ---------------------------------
    public int id { get { return _id; } }
    public GKController gkc { get { return _gkc; } }
    public EUTeam data { get { return _data; } }
    public GameSystem system { get { return _system; } }
    public System.Random random { get { return _random; } }

    public GD direction { get { return _direction; } }
    // ---------------------------------
    // Week properties
    // ---------------------------------
    public TeamTactics tactics { get { return _tactics; } set { _tactics = value; } }
    public TeamStats stats { get { return _stats; } }
    public TeamZones zone { get { return _zone; } }
    /// <summary>
    /// Valid only after DefineRivalTeam; reads straight through the rival team's zone.
    /// </summary>
    public TeamZones rivalZone { get { return _rivalTeam.zone; } }
    public TeamVectors vector { get { return _vector; } }
    public TeamVectors rivalVector { get { return _rivalTeam.vector; } }
    public PositionManager pm { get { return _pm; } }
    public DutyManager dm { get { return _dm; } }

    public List<BasePlayer> playedPlayers { get { return _playedPlayers; } }
    public List<BasePlayer> exitPlayers { get { return _exitPlayers; } }
    public List<BasePlayer> friends { get { return _friends; } }
    /// <summary>
    /// Returns the rival's own live friends list rather than a copy, so changes to the rival's
    /// players show here at once.
    /// </summary>
    public List<BasePlayer> rivals { get { return _rivalTeam._friends; } }
    public BaseBall ball { get { return _ball; } }
    public BaseTeam rivalTeam { get { return _rivalTeam; } }
    public BasePlayer goalkeeper { get { return _goalkeeper; } }
    public PlayerGroup dGroup { get { return _dGroup; } }
    public PlayerGroup dmGroup { get { return _dmGroup; } }
    public PlayerGroup mGroup { get { return _mGroup; } }
    public PlayerGroup amGroup { get { return _amGroup; } }
    public PlayerGroup fGroup { get { return _fGroup; } }
    /// <summary>
    /// Read from the game system on every access.
    /// </summary>
    public GameState gameState { get { return _system.state; } }

    // ---------------------------------
    // Debug Methods
    // ---------------------------------
    public void WriteLog(string value)
    {
    }

    // ---------------------------------
    // Framework Methods
    // ---------------------------------
    public void SetDirection(GD value)
    {
        // Peshekar oyun poleda komandaları döndərir
        if (value != GD.left && value != GD.right) return;
        // For left, front is +x and the team's left is +y; right negates every axis, so two teams
        // with opposite sides face each other.
        if (value == GD.left)
        {
            _vector.front = new Vector2(1f, 0f);
            _vector.back = new Vector2(-1f, 0f);
            _vector.left = new Vector2(0f, 1f);
            _vector.right = new Vector2(0f, -1f);
        }
        else if (value == GD.right)
        {
            _vector.front = new Vector2(-1f, 0f);
            _vector.back = new Vector2(1f, 0f);
            _vector.left = new Vector2(0f, -1f);
            _vector.right = new Vector2(0f, 1f);
        }

        // Rotation runs only when the side actually changes, so repeated calls with the same value
        // just rewrite the vectors; zones, position areas and tactic coordinates all turn 180
        // degrees about the same centre spot.
        if (value != _direction)
        {
            _zone.Rotate(180);
            _pm.RotateZone(180); 
            RotatePlayerTactics(180);
            // Stored last, after everything has been turned to the new side.
            _direction = value;
        }
    }

    /// <summary>
    /// Turns only the players on the pitch; excluded players keep their old tactic coordinates.
    /// </summary>
    public void RotatePlayerTactics(float angle)
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            _friends[i].tactic.RotateCoord(angle, _zone.centreSpot);
        }
    }

    /// <summary>
    /// Stops the animations of players on the pitch only.
    /// </summary>
    public void StopPlayerAnim()
    {
        foreach (BasePlayer player in _friends)
        {
            player.mAnimation.Stop();
        }
    }
    // ---------------------------------
    // Team networking logic
    // ---------------------------------
    public void DefineBall(BaseBall Ball)
    {
        // The goalkeeper controller gets the same ball reference as the team.
        _ball = Ball;   
        _gkc.ball = Ball;
    }

    public void DefineRivalTeam(BaseTeam RivalTeam)
    {
        // Needed before rivals, rivalZone, rivalVector or any rival scan is used.
        _rivalTeam = RivalTeam;   
    }

    /// <summary>
    /// Removes the player from play but keeps him in playedPlayers; the groups and the helper and
    /// marking links are not changed here.
    /// </summary>
    public void ExcludePlayer(BasePlayer p)
    {
        if (_friends.Contains(p)) _friends.Remove(p);
        if(!_exitPlayers.Contains(p)) _exitPlayers.Add(p);
    }
    // ---------------------------------
    // Team administration logic
    // ---------------------------------
    public void AddPlayer(BasePlayer p)
    {
        // Each call adds the player to three lists (friends, playedPlayers, system players) and
        // adds his recorder, with no duplicate check, so adding the same player twice lists him
        // twice.
        p.DefineTeam(this);
        _friends.Add(p);
        _playedPlayers.Add(p);
        _system.players.Add(p);
        _system.recorder.AddRecorder(p.rec);
        UpdatePlayerUniform(p);

        // The goalkeeper is stored both on the team and in the controller that MotorLoop runs.
        if (p.isGkPlayer)
        {
            _gkc.player = p;
            _goalkeeper = p;
        }
    }

    public void UpdatePlayerUniform(BasePlayer p)
    {
        // 3D mode sets foot colour and the uniform; 2D mode has its own uniform setup.
        if (Game.is3D)
        {
            p.SetupFootColor();
            p.SetupUniform();
        }
        else
        {
            p.SetupUniform2d();
        }
    }

    /// <summary>
    /// Reads the current friends list, so it belongs after all AddPlayer calls.
    /// </summary>
    public void BuildPlayerGroups()
    {
        _dGroup.AddPlayers(_friends, TacticPos.None);
        _dmGroup.AddPlayers(_friends, TacticPos.DMC);
        _mGroup.AddPlayers(_friends, TacticPos.None);
        _amGroup.AddPlayers(_friends, TacticPos.AMC);
        _fGroup.AddPlayers(_friends, TacticPos.None);
    } 
    // ---------------------------------
    // Helper Players Tactics
    // ---------------------------------
    private BasePlayer GetNearHelperPlayer(BasePlayer player, TacticPos targetPosition1, TacticPos targetPosition2 = TacticPos.None)
    {
        // Candidates come ordered by formation distance, with the player himself removed, so the
        // first match is the nearest teammate holding either position. When the second argument is
        // left at None, players whose position is None also match.
        List<BasePlayer> p = ArrangePlayersAsTactic(player.tactic.coord, player);
        foreach (BasePlayer pl in p)
        {
            if (pl.tactic.position == targetPosition1 || pl.tactic.position == targetPosition2)
            {
                return pl;
            }
        }
        return null;
    }
    /// <summary>
    /// Links formation neighbours as helpers: the defence group's left and right players with the
    /// nearest wide, central midfield and central defence players; midfield wide players with the
    /// nearest central midfielder; central defenders with the nearest central defender and central
    /// midfielder; central midfielders with the nearest central midfielder. The two numbers passed
    /// to AddHelper are used exactly as given.
    /// </summary>
    public void DefHP()
    {
        BasePlayer mainPlayer = null;
        BasePlayer secondPlayer = null;

        // Left defender: wide link first, then the central midfield link, then the central
        // defender link with a different second number.
        mainPlayer = dGroup.LPlayer;
        if (mainPlayer != null)
        {
            // Sol mərkəzə kömək (curve)
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.ML, TacticPos.FL);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 0);
                secondPlayer.AddHelper(mainPlayer, 7, 0);
            }

            // Mərkəz mərkəzə kömək (curve)
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.MC, TacticPos.AMC);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 0);
                secondPlayer.AddHelper(mainPlayer, 7, 0);
            }

            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.DC);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 2);
                secondPlayer.AddHelper(mainPlayer, 7, 2);
            }
        }

        // The right defender mirrors the left one with MR and FR.
        mainPlayer = dGroup.RPlayer;
        if (mainPlayer != null)
        {
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.MR, TacticPos.FR);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 0);
                secondPlayer.AddHelper(mainPlayer, 7, 0);
            }
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.MC, TacticPos.AMC);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 0);
                secondPlayer.AddHelper(mainPlayer, 7, 0);
            }
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.DC);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 2);
                secondPlayer.AddHelper(mainPlayer, 7, 2);
            }
        }

        mainPlayer = mGroup.LPlayer;
        if (mainPlayer != null)
        {
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.MC, TacticPos.AMC);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer, 7, 0);
                secondPlayer.AddHelper(mainPlayer, 7, 0);
            }
        }
        mainPlayer = mGroup.RPlayer;
        if (mainPlayer != null)
        {
            secondPlayer = GetNearHelperPlayer(mainPlayer, TacticPos.MC, TacticPos.AMC);
            if (secondPlayer != null)
            {
                mainPlayer.AddHelper(secondPlayer,7,0);
                secondPlayer.AddHelper(mainPlayer, 7, 0);
            }
        }
        // One-way link to the nearest other DC; with two central defenders each picks the other,
        // so the pair ends up linked both ways.
        foreach (BasePlayer p in dGroup.CPlayers)
        {
            secondPlayer = GetNearHelperPlayer(p, TacticPos.DC);
            if (secondPlayer != null)
            {
                p.AddHelper(secondPlayer,7,3);
            }
        }
        // Two-way link between each central defender and the nearest MC or AMC.
        foreach (BasePlayer p in dGroup.CPlayers)
        {
            secondPlayer = GetNearHelperPlayer(p, TacticPos.MC, TacticPos.AMC);
            if (secondPlayer != null)
            {
                p.AddHelper(secondPlayer, 7, 3);
                secondPlayer.AddHelper(p, 7, 3);
            }
        }
        // One-way link with 6 and 2, unlike the 7 used above; the player himself is excluded from
        // the search.
        foreach (BasePlayer p in mGroup.CPlayers)
        {
            secondPlayer = GetNearHelperPlayer(p, TacticPos.MC, TacticPos.AMC);
            if (secondPlayer != null)
            {
                p.AddHelper(secondPlayer, 6, 2);
            }
        }
    }
    /// <summary>
    /// Clears every current player's helperPlayer and helpers before DefHP, so the new links
    /// replace the old set rather than adding to it.
    /// </summary>
    public void DefineHelperPlayers()
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            _friends[i].helperPlayer = null;
            _friends[i].helpers.Clear();
        }
        DefHP();
    }
    // ---------------------------------
    // Mark Players Tactics
    // ---------------------------------
    public void DefineMarkingPlayers()
    {
        // Each central defender marks the rival FC whose formation coordinate is nearest to his
        // own, and each central midfielder the nearest rival MC; FirstOrDefault leaves
        // markingPlayer null when the rival has nobody in that position.
        for (int i = 0; i < _dGroup.CPlayers.Count; i++)
        {
            BasePlayer player = _dGroup.CPlayers[i];
            player.markingPlayer = _rivalTeam.ArrangePlayersAsTactic(player.tactic.coord, TacticPos.FC).FirstOrDefault();
        }
        for (int i = 0; i < _mGroup.CPlayers.Count; i++)
        {
            BasePlayer player = _mGroup.CPlayers[i];
            player.markingPlayer = _rivalTeam.ArrangePlayersAsTactic(player.tactic.coord, TacticPos.MC).FirstOrDefault();
        }
    }
    // ---------------------------------
    // Teamwork Logic
    // ---------------------------------
    public bool isUserControlActive()
    {
        // True only for the local team while the user-control setting is on.
        return this == Game.myTeam && Settings.isUserControl;
    }

    public bool isAutomaticControlActive()
    {
        return false;
    }

    public bool isNetworkControlActive()
    {
        // True only for the rival team in multiplayer mode.
        return this == Game.rivalTeam && Game.mode == GameMode.multiPlayer;
    }

    public bool isGameContinue
    {
        get
        {
            return _system.state == GameState.Continue;
        }
    }

    public bool isCentre
    {
        get
        {
            return _system.state == GameState.Centre;
        }
    }

    public bool isPeriodEnd
    {
        get
        {
            // Half time, full time and extra time all count as a period end.
            return _system.state == GameState.HalfTime || _system.state == GameState.FullTime || _system.state == GameState.ExtraTime;
        }
    }

    public bool isBallOwnerOur
    {
        get
        {
            return _ball.owner.team == this;
        }
    }

    public bool isBallOwnerRival
    {
        get
        {
            return _ball.owner.team == _rivalTeam;
        }
    }

    public bool isBallOwnerOurGK
    {
        get
        {
            // Counts only while the ball is held in the hands, not while the keeper just owns it
            // at his feet.
            return _ball.owner == _goalkeeper && _ball.isHandHold == true;
        }
    }

    public bool isBallOwnerRivalGK
    {
        get
        {
            return _ball.owner == _rivalTeam.goalkeeper && _ball.isHandHold == true;
        }
    }

   public void Loop(float deltaTime)
   {
        this.deltaTime = deltaTime;
        // Possession time is split by whether the ball lies nearer our goal than half the game
        // length along the pitch. For example, with a half length of 50, a ball 30 from our goal
        // centre adds the frame to ourZoneTime, and one 70 away adds it to rivalZoneTime.
        if (isGameContinue && isBallOwnerOur)
        {
            if (Geom.XDistance(_zone.goalCentre, _ball.position2d) < system.gameAreaHalfLength)
            {
                _stats.ourZoneTime += deltaTime;
            }
            else
            {
                _stats.rivalZoneTime += deltaTime;
            }
        }
        // In open play the DutyManager runs its play loop; at any stoppage it runs the loop for
        // the current state instead.
        if (isGameContinue)
        {
            _dm.Loop();
        }
        else
        {
            _dm.StateLoop(gameState);
        }
    }
    public void MotorLoop()
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            BasePlayer player = _friends[i];
            // Each player's command loop runs before his own Loop in the same frame, and the
            // goalkeeper controller runs after every player.
            player.cmd.Loop();
            player.Loop();
        }

        // Goalkeeper Logic
        _gkc.Loop();
    }

    // ---------------------------------
    // Dynamics Methods
    // ---------------------------------
    public void WaitPlayers(float duration, bool stop, BasePlayer exemptPlayer = null)
    {
        // Every player except exemptPlayer waits for the duration. With stop set, his speed change
        // is zeroed and his go-target is set to his own position, so he halts where he stands.
        for (int i = 0; i < _friends.Count; i++)
        {
            BasePlayer p = _friends[i];
            if (p == exemptPlayer) continue;
            p.Wait(duration);
            if (stop)
            {
                p.SetDeltaVel(0f);
                p.SetGoTarget(p.position2d);
            }
        }
    }

    public void RandomWaitPlayers(float minDuration, float maxDuration, bool stop, BasePlayer exemptPlayer = null)
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            BasePlayer p = _friends[i];
            if (p == exemptPlayer) continue;
            // Each player gets his own random wait between the two bounds, drawn from the team
            // generator.
            p.Wait(Geom.MakeRandomFloat(minDuration, maxDuration, 10f, random));
            if (stop)
            {
                p.SetDeltaVel(0f);
                p.SetGoTarget(p.position2d);
            }
        }
    }

    /// <summary>
    /// Finds the player furthest along the pitch from our own goal, the keeper included. Because
    /// the maximum starts at 0, a player at distance 0 is never chosen, and the result is null when
    /// nobody qualifies.
    /// </summary>
    public BasePlayer LastPlayer(BasePlayer exemptPlayer = null)
    {
        float maxX = 0;
        BasePlayer player = null;

        for (int i = 0; i < _friends.Count; i++)
        {
            float tDistance = Geom.XDistance(_zone.goalCentre, _friends[i].position2d);
            if (tDistance > maxX && exemptPlayer != _friends[i])
            {
                maxX = tDistance;
                player = _friends[i];
            }
        }
        return player;
    }

    /// <summary>
    /// Finds the outfield player nearest our own goal along the pitch, leaving out the goalkeeper.
    /// Players 1000 or more away are ignored, and the result is null when nobody qualifies.
    /// </summary>
    public BasePlayer FirstPlayer(BasePlayer exemptPlayer = null)
    {
        float minX = 1000;
        BasePlayer player = null;

        for (int i = 0; i < _friends.Count; i++)
        {
            float tDistance = Geom.XDistance(_zone.goalCentre, _friends[i].position2d);
            if (tDistance < minX && exemptPlayer != _friends[i] && _friends[i] != goalkeeper)
            {
                minX = tDistance;
                player = _friends[i];
            }
        }
        return player;
    }    
    // ---------------------------------
    // Picker Methods
    // ---------------------------------
    public List<BasePlayer> ArrangePlayersAsTactic(Vector2 refCoord, MainPos mainPos, BasePlayer exemptPlayer = null)
    {
        // Keeps only players with the given MainPos, minus the exempt player.
        List<BasePlayer> players = new List<BasePlayer>();
        for (int j = 0; j < _friends.Count; j++)
        {
            BasePlayer p = _friends[j];
            if (p != exemptPlayer && p.tactic.mainPosition == mainPos)
            {
                players.Add(p);
            }
        }

        // The copy only sets the list length; every slot is overwritten by rank below.
        List<BasePlayer> destPlayers = new List<BasePlayer>(players);

        // A player's rank is the number of others strictly nearer, plus those equally near that
        // come earlier in the list, so ties keep list order and every rank is distinct. For
        // example, distances 3, 1, 3 give ranks 1, 0, 2.
        for (int j = 0; j < players.Count; j++)
        {
            int r = 0;
            float distance = Vector2.Distance(refCoord, players[j].tactic.coord);
            for (int k = 0; k < players.Count; k++)
            {
                if (k != j)
                {
                    float rivalDistance = Vector2.Distance(refCoord, players[k].tactic.coord);
                    bool equalRivalAlterPlayer = distance == rivalDistance && j > k;
                    if (distance > rivalDistance || equalRivalAlterPlayer)
                    {
                        r++;
                    }
                }
            }
            destPlayers[r] = players[j];
        }
        return destPlayers;
    }

    /// <summary>
    /// Same rank sort, but filtered by exact TacticPos; DefineMarkingPlayers calls it on the rival
    /// team.
    /// </summary>
    public List<BasePlayer> ArrangePlayersAsTactic(Vector2 refCoord, TacticPos tacticPos, BasePlayer exemptPlayer = null)
    {
        List<BasePlayer> players = new List<BasePlayer>();
        for (int j = 0; j < _friends.Count; j++)
        {
            BasePlayer p = _friends[j];
            if (p != exemptPlayer && p.tactic.position == tacticPos)
            {
                players.Add(p);
            }
        }

        List<BasePlayer> destPlayers = new List<BasePlayer>(players);

        for (int j = 0; j < players.Count; j++)
        {
            int r = 0;
            float distance = Vector2.Distance(refCoord, players[j].tactic.coord);
            for (int k = 0; k < players.Count; k++)
            {
                if (k != j)
                {
                    float rivalDistance = Vector2.Distance(refCoord, players[k].tactic.coord);
                    bool equalRivalAlterPlayer = distance == rivalDistance && j > k;
                    if (distance > rivalDistance || equalRivalAlterPlayer)
                    {
                        r++;
                    }
                }
            }
            destPlayers[r] = players[j];
        }
        return destPlayers;
    }

    /// <summary>
    /// Ranks all players by formation coordinate and removes the exempt player only afterwards, so
    /// the result is one shorter whenever he is on the pitch.
    /// </summary>
    public List<BasePlayer> ArrangePlayersAsTactic(Vector2 refCoord, BasePlayer exemptPlayer = null)
    {
        List<BasePlayer> destPlayers = new List<BasePlayer>(_friends);
        for (int i = 0; i < _friends.Count; i++)
        {
            int r = 0;
            float distance = Vector2.Distance(refCoord, _friends[i].tactic.coord);
            for (int j = 0; j < _friends.Count; j++)
            {
                if (j != i)
                {
                    float rivalDistance = Vector2.Distance(refCoord, _friends[j].tactic.coord);
                    bool equalRivalAlterPlayer = distance == rivalDistance && i > j;
                    if (distance > rivalDistance || equalRivalAlterPlayer)
                    {
                        r++;
                    }
                }
            }
            destPlayers[r] = _friends[i];
        }
        if (destPlayers.Contains(exemptPlayer)) destPlayers.Remove(exemptPlayer);
        return destPlayers;
    }    

    /// <summary>
    /// Same ordering as above, but by syncCoord, the position that follows the play, instead of the
    /// fixed formation coordinate.
    /// </summary>
    public List<BasePlayer> ArrangePlayersAsSync(Vector2 refCoord, BasePlayer exemptPlayer = null)
    {
        List<BasePlayer> destPlayers = new List<BasePlayer>(_friends);
        for (int i = 0; i < _friends.Count; i++)
        {
            int r = 0;
            float distance = Vector2.Distance(refCoord, _friends[i].tactic.syncCoord);
            for (int j = 0; j < _friends.Count; j++)
            {
                if (j != i)
                {
                    float rivalDistance = Vector2.Distance(refCoord, _friends[j].tactic.syncCoord);
                    bool equalRivalAlterPlayer = distance == rivalDistance && i > j;
                    if (distance > rivalDistance || equalRivalAlterPlayer)
                    {
                        r++;
                    }
                }
            }
            destPlayers[r] = _friends[i];
        }
        if (destPlayers.Contains(exemptPlayer)) destPlayers.Remove(exemptPlayer);
        return destPlayers;
    }

    /// <summary>
    /// Orders by each player's live distance to the point rather than by any tactic coordinate.
    /// </summary>
    public List<BasePlayer> ArrangePlayers(Vector2 refCoord, BasePlayer exemptPlayer = null)
    {
        List<BasePlayer> destPlayers = new List<BasePlayer>(_friends);
        for (int i = 0; i < _friends.Count; i++)
        {
            int r = 0;
            float distance = _friends[i].Distance(refCoord);
            for (int j = 0; j < _friends.Count; j++)
            {
                if (j != i)
                {
                    float rivalDistance = _friends[j].Distance(refCoord);
                    bool equalRivalAlterPlayer = distance == rivalDistance && i > j;
                    if (distance > rivalDistance || equalRivalAlterPlayer)
                    {
                        r++;
                    }
                }
            }
            destPlayers[r] = _friends[i];
        }

        if (destPlayers.Contains(exemptPlayer)) destPlayers.Remove(exemptPlayer);
        return destPlayers;
    }

    /// <summary>
    /// Orders the rival team's players on the pitch by live distance; exemptPlayer is removed only
    /// if he is among them.
    /// </summary>
    public List<BasePlayer> ArrangeRivalPlayers(Vector2 refCoord, BasePlayer exemptPlayer = null)
    {
        List<BasePlayer> destPlayers = new List<BasePlayer>(rivals);
        for (int i = 0; i < rivals.Count; i++)
        {
            int r = 0;
            float distance = rivals[i].Distance(refCoord);
            for (int j = 0; j < rivals.Count; j++)
            {
                if (j != i)
                {
                    float rivalDistance = rivals[j].Distance(refCoord);
                    bool equalRivalAlterPlayer = distance == rivalDistance && i > j;
                    if (distance > rivalDistance || equalRivalAlterPlayer)
                    {
                        r++;
                    }
                }
            }
            destPlayers[r] = rivals[i];
        }

        if (destPlayers.Contains(exemptPlayer)) destPlayers.Remove(exemptPlayer);
        return destPlayers;
    }

    /// <summary>
    /// A player counts when his circle of _playerRadius passes the polygon test, and the method
    /// returns at the first such player.
    /// </summary>
    public bool ScanFriends(Vector2[] polygon, BasePlayer exemptPlayer = null)
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            if (_friends[i] != exemptPlayer)
            {
                if (Geom.CircleInPolygon(_friends[i].position2d, BaseTeam._playerRadius, polygon)) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hits when a centre is nearer than radius plus 0.5; for example, with radius 2 a player 2.4
    /// away counts and one 2.5 away does not.
    /// </summary>
    public bool ScanFriends(Vector2 circlePoint, float radius, BasePlayer exemptPlayer = null)
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            if (_friends[i] != exemptPlayer)
            {
                if (Vector2.Distance(_friends[i].position2d, circlePoint) < (radius + BaseTeam._playerRadius)) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Region and Radar scans just test their corner polygons.
    /// </summary>
    public bool ScanFriends(Region path, BasePlayer exemptPlayer = null)
    {
        return ScanFriends(path.corners, exemptPlayer);
    }

    public bool ScanFriends(Radar radar, BasePlayer exemptPlayer = null)
    {
        return ScanFriends(radar.corners, exemptPlayer);
    }

    /// <summary>
    /// Counts every matching player instead of stopping at the first.
    /// </summary>
    public int GetFriendCount(Vector2[] polygon, BasePlayer exemptPlayer = null)
    {
        int count = 0;
        for (int i = 0; i < _friends.Count; i++)
        {
            if (_friends[i] != exemptPlayer)
            {
                if (Geom.CircleInPolygon(_friends[i].position2d, BaseTeam._playerRadius, polygon)) count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Rival versions of the scans above, walking the rival team's live list.
    /// </summary>
    public bool ScanRivals(Vector2[] polygon, BasePlayer exemptPlayer = null)
    {
        for (int i = 0; i < rivals.Count; i++)
        {
            if (rivals[i] != exemptPlayer)
            {
                if (Geom.CircleInPolygon(rivals[i].position2d, BaseTeam._playerRadius, polygon)) return true;
            }
        }
        return false;
    }

    public bool ScanRivals(Vector2 circlePoint, float radius, BasePlayer exemptPlayer = null)
    {
        for (int i = 0; i < rivals.Count; i++)
        {
            if (rivals[i] != exemptPlayer)
            {
                if (Vector2.Distance(rivals[i].position2d, circlePoint) < (radius + BaseTeam._playerRadius)) return true;
            }
        }
        return false;
    }

    public bool ScanRivals(Region path, BasePlayer exemptPlayer = null)
    {
        return ScanRivals(path.corners, exemptPlayer);
    }

    public bool ScanRivals(Radar radar, BasePlayer exemptPlayer = null)
    {
        return ScanRivals(radar.corners, exemptPlayer);
    }

    public int GetRivalCount(Vector2[] polygon, BasePlayer exemptPlayer = null)
    {
        int count = 0;
        for (int i = 0; i < rivals.Count; i++)
        {
            if (rivals[i] != exemptPlayer)
            {
                if (Geom.CircleInPolygon(rivals[i].position2d, BaseTeam._playerRadius, polygon)) count++;
            }
        }
        return count;
    }
}
