/*
 * Holds a football player's runtime state and the team-side geometry and grouping types the
 * players use. BasePlayer extends PlayerController. Initialize builds the player's own helpers,
 * hooks the replay recorder and ball-event callbacks to them, and derives movement tuning from the
 * player's physical data. Replay and network methods save, send and reapply transform and
 * animation state, and the uniform methods recolour material slots by graphic level and team.
 * BasePlayerCommands gives command code short paths into the owning team, TeamZones keeps one
 * side's pitch points and areas, and PlayerGroup gathers the players of one main position in
 * circleIndex order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasePlayer : PlayerController 
{
    PlayerStats _stats;
    PlayerTactics _tactic;
    PlayerPositionData _pd;
	/// <summary>
	/// Stays null until DefineTeam is called, so every team-derived property below (rivalTeam, pm,
	/// zone, goal distances) throws NullReferenceException if read before then.
	/// </summary>
	BaseTeam _team;
    PlayerCommands _cmd;
    TransformRecorder _rec;
    AnalysisManager _analysis;
    List<HelperData> _helpers;
    /// <summary>
    /// Absolute Time.time deadline set by Wait; the initial 0 means isWaiting starts false.
    /// </summary>
    float _waitTime = 0;

    public Player info;
    public NotifyEvent trigger;

    // players
    public BasePlayer helperPlayer;
    public BasePlayer markingPlayer;

    public BallAction ballAction;
    public TextMesh numText;

    // properties

    #region Properties

    public BaseTeam team { get { return _team; } }
    public List<HelperData> helpers { get { return _helpers; } }
    public BaseTeam rivalTeam { get { return _team.rivalTeam; } }
    public PositionManager pm { get { return _team.pm; } }
    public TeamVectors vector { get { return _team.vector; } }
    public TeamZones zone { get { return _team.zone; } }
    public TeamZones rivalZone { get { return _team.rivalTeam.zone; } }

    /// <summary>
    /// Player data accesssors.
    /// </summary>
    public PlayerData data { get { return info.data; } }

    public PlayerStats stats { get { return _stats; } }
    public PlayerTactics tactic { get { return _tactic; } }
    public PlayerPositionData pd { get { return _pd; } }
    public PlayerCommands cmd { get { return _cmd; } }

    public TransformRecorder rec { get { return _rec; } }
    public AnalysisManager analysis { get { return _analysis; } }

    /// <summary>
    /// True only while the deadline from Wait is still ahead, e.g. Wait(2) at time 10 keeps this
    /// true until time 12.
    /// </summary>
    public bool isWaiting { get { return _waitTime > Time.time; } }

    public float goalDistance { get { return Distance(zone.goalCentre); } }
    public float goalXDistance { get { return Geom.XDistance(zone.goalCentre, position2d); } }
    public float rivalGoalDistance { get { return Distance(rivalZone.goalCentre); } }
    public float rivalGoalXDistance { get { return Geom.XDistance(rivalZone.goalCentre, position2d); } }

    #endregion

    #region Initialize

    /// <summary>
    /// info must already carry its data, because the pSpeed, pAcceleration and pDeceleration lines
    /// read data.phys during this call.
    /// </summary>
    public void Initialize(Player inf)
    {
        info = inf;

        _stats = new PlayerStats(this);
        _tactic = new PlayerTactics();
        _pd = new PlayerPositionData(this);
        _cmd = new PlayerCommands(this);
        _analysis = new AnalysisManager(this, 0.25f);
        _helpers = new List<HelperData>();

        _rec = new TransformRecorder();
        // OnCreateKey captures a frame while recording and OnPlayKey applies one during playback;
        // OnStartReplay and OnStopReplay bracket playback so the live pose can be restored.
        _rec.OnPlayKey = OnPlayKey;
        _rec.OnCreateKey = OnCreateKey;
        _rec.OnStartReplay = OnStartReplay;
        _rec.OnStopReplay = OnStopReplay;

        ballControl = new BallControl();

        // Ball and jump events raised by the controller are routed to this player's PlayerCommands
        // instance, which is created above and so exists before these assignments.
        onBallShot = _cmd.OnBallShot;
        onAfterBallShot = _cmd.OnAfterBallShot;
        onBallControl = _cmd.OnBallControl;
        onAfterBallControl = _cmd.OnAfterBallControl;
        onAfterJump = _cmd.OnAfterJump;

        // Each value scales linearly with a stat so that a stat of 25 gives the base value: speed
        // 25 gives 12 and speed 50 gives 24; acceleration 25 gives 10; balance 25 gives a
        // deceleration of 18.
        pSpeed = 12 * data.phys.speed / 25f;
        pAcceleration = 10 * data.phys.acceleration / 25f;
        pDeceleration = 18 * data.phys.balance / 25f;

        // Clearing runs after all helpers exist, so re-initialising a player also resets its
        // stats, recorded keys and analysis.
        _stats.ClearStats();
        _rec.ClearKeys();
        _analysis.Reset();

        if (numText != null) numText.text = info.number.ToString();
    }

    #endregion

    #region Load animations

    public void LoadAnimations()
    {
        LoadModelAnimations("idle");
        LoadModelAnimations("walk");
        LoadModelAnimations("shot");
        LoadModelAnimations("dribble");

        // Reads tactic.mainPosition, so the goalkeeper set is loaded only if the tactic is
        // assigned before this call.
        if (isGkPlayer) LoadModelAnimations("gk");
    }

    #endregion

    #region Replay

    /// <summary>
    /// Snapshots the live animation (name, speed, current time) and transform so that OnStopReplay
    /// can put the player back exactly where playback interrupted it.
    /// </summary>
    public void OnStartReplay()
    {
        _rec.oldAnim = lastAnim;
        _rec.oldAnimSpeed = lastAnimSpeed;
        _rec.oldAnimTime = GetAnimTime(lastAnim);

        _rec.oldPosition = transform.position;
        _rec.oldRotation = transform.eulerAngles;
    }

    /// <summary>
    /// Restores the transform first, then seeks the saved animation to its saved time and speed,
    /// then calls StopAnim, leaving the player on the pre-replay pose.
    /// </summary>
    public void OnStopReplay()
    {
        transform.position = _rec.oldPosition;
        transform.eulerAngles = _rec.oldRotation;

        ReplayAnim(_rec.oldAnim, _rec.oldAnimTime);
        SetAnimSpeed(_rec.oldAnim, _rec.oldAnimSpeed);

        StopAnim();
    }

    TransformKeyFrame OnCreateKey()
    {
        // Each key stores body position and rotation, head rotation, and the current animation
        // with its playback time.
        return new TransformKeyFrame(transform.position, transform.eulerAngles, objHead.eulerAngles, lastAnim, GetAnimTime(lastAnim));
    }

    void OnPlayKey(TransformKeyFrame key)
    {
        transform.position = key.position;
        transform.eulerAngles = key.rotation;

        // The head object is moved to the head position after the body has been placed, so it
        // follows the body; only its rotation comes from the key.
        objHead.transform.position = head.position;
        objHead.transform.eulerAngles = key.rotation2;

        // Called here so that snow footprints keep appearing while keys are played back, not only
        // during live Loop updates.
        ShadowLoop();

        // A key with animTime 0 or less leaves the current animation untouched and only moves the
        // transform.
        if (key.animTime > 0) ReplayAnim(key.anim, key.animTime);
    }

    #endregion

    #region Network

    public PlayerPackage GetNetworkData()
    {
        PlayerPackage p = new PlayerPackage();
        // The id is narrowed to a byte, so ids above 255 wrap.
        p.id = (byte)id;
        // Only the Y angles of body and head are sent; NetworkUpdate rebuilds both rotations with
        // zero X and Z.
        p.bodyRotation = transform.eulerAngles.y;
        p.headRotation = objHead.eulerAngles.y;
        p.position = position2d;

        p.animated = IsPlaying();

        // During replay the animSpeed slot carries _repLastAnimTime instead of a speed;
        // NetworkUpdate with isReplay set passes that value to ReplayAnim, while live packets pass
        // lastAnimSpeed to PlayAnim.
        if (_rec.isReplay)
        {
            p.anim = _repLastAnim;
            p.animSpeed = _repLastAnimTime;
        }
        else
        {
            p.anim = lastAnim;
            p.animSpeed = lastAnimSpeed;
        }

        return p;
    }

    public void NetworkUpdate(PlayerPackage package, bool isReplay)
    {
        position2d = package.position;
        objHead.eulerAngles = new Vector3(0f, package.headRotation, 0f);
        transform.eulerAngles = new Vector3(0f, package.bodyRotation, 0f);
        // Runs after both rotations from the package are applied.
        SetGoDirection(lookDirection2d);
        if (isReplay)
        {
            // Packets with animated false change only position and rotation, so the receiver keeps
            // whatever animation it was already showing.
            if (package.animated) ReplayAnim(package.anim, package.animSpeed);
        }
        else
        {
            if (package.animated) PlayAnim(package.anim, package.animSpeed);
        }
    }

    #endregion

    public void UpdateHeadPosition()
    {
        objHead.position = head.position;
    }

    public void AddHelper(HelperData data)
    {
        // Skips entries already in the list as judged by Contains; the overload below adds without
        // checking, so the same player can appear in several entries.
        if (!_helpers.Contains(data)) _helpers.Add(data);
    }

    public void AddHelper(BasePlayer player, int maxLevel, int minLevel)
    {
        HelperData helper = new HelperData();
        helper.player = player;
        helper.maxLevel = maxLevel;
        helper.minLevel = minLevel;
        _helpers.Add(helper);
    }

    public bool InGameArea(float myGoalDistanceLimit, float rivalGoalDistanceLimit)
    {
        // Both limits are strict: the player must be further than myGoalDistanceLimit from its own
        // goal and further than rivalGoalDistanceLimit from the rival goal.
        return goalXDistance > myGoalDistanceLimit && rivalGoalXDistance > rivalGoalDistanceLimit;
    }

    public bool IsHelperPlayer(BasePlayer player)
    {
        // Returns true on the first entry for the player, whatever its levels.
        foreach (HelperData data in _helpers)
        {
            if (data.player == player) return true;
        }
        return false;
    }

    public bool IsHelperPlayer(BasePlayer player, int level)
    {
        foreach (HelperData data in _helpers)
        {
            // The level range is inclusive at both ends: minLevel 2 and maxLevel 4 accept levels
            // 2, 3 and 4.
            if (data.player == player && data.minLevel <= level && data.maxLevel >= level) return true;
        }
        return false;
    }

    public HelperData GetHelperData(BasePlayer player)
    {
        foreach (HelperData data in _helpers)
        {
            // Returns the first matching entry when a player was added more than once, and null
            // when it is absent.
            if (data.player == player) return data;
        }
        return null;
    }

	/// <summary>
	/// Must be called before any team-derived property or uniform method is used, since they all
	/// dereference _team.
	/// </summary>
	public void DefineTeam(BaseTeam Team)
	{
		_team = Team;
	}
	
	public bool isMainPos(MainPos pos)
    {
        return _tactic.mainPosition == pos;
    }

    public bool isGkPlayer
    {
        get { return _tactic.mainPosition == MainPos.G; }
    }
    
    public bool isTacticPos(TacticPos pos)
    {
        return _tactic.position == pos;
    }
	
	/// <summary>
	/// The foot material sits in slot 4 at low graphic level and in slot 3 otherwise.
	/// </summary>
	public void SetupFootColor()
	{
		Transform bodyTransform = Trans.GetChild(this, "body");
        if(Settings.graphicLevel == GraphicLevel.low)
            bodyTransform.GetComponent<Renderer>().materials[4].color = PlayerMats.SelectRandomFoot();
        else
            bodyTransform.GetComponent<Renderer>().materials[3].color = PlayerMats.SelectRandomFoot();
	}

	/// <summary>
	/// Skin colour goes to slots 1 and 2 at low graphic level, and to slots 1 and 5 otherwise.
	/// </summary>
	public void SetSkinColor(Color color)
	{
		Transform bodyTransform = Trans.GetChild(this, "body");
		if(Settings.graphicLevel == GraphicLevel.low)
		{
			bodyTransform.GetComponent<Renderer>().materials[1].color = color;
			bodyTransform.GetComponent<Renderer>().materials[2].color = color;
		}
		else
		{
			bodyTransform.GetComponent<Renderer>().materials[1].color = color;
			bodyTransform.GetComponent<Renderer>().materials[5].color = color;
		}
	}
	
    private void ApplyColor(List<Renderer> objs, Color color)
    {
        foreach (Renderer obj in objs)
            obj.materials[0].color = color;
    }

    /// <summary>
    /// Goalkeepers get a black slot (1 at low quality, 5 otherwise), the team's goalkeeper texture,
    /// and a random colour drawn from two choices per side: grey or magenta for the home team, one
    /// of two MakeColor colours for the other. Outfield players only get the team texture.
    /// </summary>
    public void SetupUniform()
    {
        Transform bodyTransform = Trans.GetChild(this, "body");

        if (isMainPos(MainPos.G))
        {
            if(Settings.graphicLevel == GraphicLevel.low)
                bodyTransform.GetComponent<Renderer>().materials[1].color = Color.black;
            else
                bodyTransform.GetComponent<Renderer>().materials[5].color = Color.black;

            bodyTransform.GetComponent<Renderer>().materials[0].mainTexture = team.data.formaGk;

            if (Game.homeTeam == team)
                bodyTransform.GetComponent<Renderer>().materials[0].color = Geom.RandomResult0() ? Color.grey : Color.magenta;
            else
                bodyTransform.GetComponent<Renderer>().materials[0].color = Geom.RandomResult0() ? Trans.MakeColor(250, 150, 0, 255) : Trans.MakeColor(0, 228, 255, 255);
        }
        else
        {
            bodyTransform.GetComponent<Renderer>().materials[0].mainTexture = team.data.forma;
        }
    }

    /// <summary>
    /// Same goalkeeper colouring as SetupUniform but applied to slots 0 and 1 together with no
    /// texture change.
    /// </summary>
    public void SetupUniform2d()
    {
        Transform bodyTransform = Trans.GetChild(this, "body");

        if (isMainPos(MainPos.G))
        {
            if (Game.homeTeam == team)
            {
                bodyTransform.GetComponent<Renderer>().materials[0].color = bodyTransform.GetComponent<Renderer>().materials[1].color = Geom.RandomResult0() ? Color.grey : Color.magenta;
            }
            else
            {
                bodyTransform.GetComponent<Renderer>().materials[0].color = bodyTransform.GetComponent<Renderer>().materials[1].color = 
                    Geom.RandomResult0() ? Trans.MakeColor(250, 150, 0, 255) : Trans.MakeColor(0, 228, 255, 255);
            }
        }
        else if(team.data == Game.teamData2 && team.data.renk1 == Game.teamData1.renk1)
        {
            bodyTransform.GetComponent<Renderer>().materials[0].color = team.data.renk2;
            bodyTransform.GetComponent<Renderer>().materials[1].color = team.data.renk1;
        }
        else
        {
            bodyTransform.GetComponent<Renderer>().materials[0].color = team.data.renk1;
            bodyTransform.GetComponent<Renderer>().materials[1].color = team.data.renk2;
        }

        // The number is set black when slot 0's average channel is above 0.4, white otherwise:
        // (0.9, 0.9, 0.1) averages 0.63 and gives black, (0.2, 0.2, 0.5) averages 0.3 and gives
        // white. Without a numText only the kit is coloured.
        Color col = bodyTransform.GetComponent<Renderer>().materials[0].color;
        if (numText == null) return;
        if ((col.r + col.g + col.b) / 3f > 0.4f)
            numText.color = Color.black;
        else
            numText.color = Color.white;
    }

    /// <summary>
    /// Footprint state: _isLeftStep alternates the 2D offset side, and the two positions hold the
    /// last mark per foot as (x, z), starting at the origin.
    /// </summary>
    bool _isLeftStep;
    Vector2 _lastLFootShadowPosition;
    Vector2 _lastRFootShadowPosition;

    /// <summary>
    /// Works only in snow. A new mark is placed only when the player is more than 1 unit from that
    /// foot's last mark, which spaces the footprints out.
    /// </summary>
    private void ShadowLoop()
    {
        if (Game.havaDurum == Weather.snow)
        {
            if (Game.is2D)
            {
                // The 2D view tracks only the left foot and shifts each mark 0.25 to the right or
                // left of the body, alternating, so one foot leaves a two-track trail.
                if (Distance(_lastLFootShadowPosition) > 1)
                {
                    Vector3 pos = lFoot.transform.position;
                    if (_isLeftStep)
                        pos += transform.right * 0.25f;
                    else
                        pos -= transform.right * 0.25f;
                    Game.CreateSnowShadow(pos);
                    _lastLFootShadowPosition.x = pos.x;
                    _lastLFootShadowPosition.y = pos.z;
                    _isLeftStep = !_isLeftStep;
                }
            }
            if (Game.is3D)
            {
                // In 3D a foot leaves a mark only while it is near the ground (height below 0.1),
                // and each foot keeps its own last position.
                if (lFoot.position.y < 0.1f)
                {
                    if (Distance(_lastLFootShadowPosition) > 1)
                    {
                        Vector3 pos = lFoot.transform.position;
                        Game.CreateSnowShadow(pos);
                        _lastLFootShadowPosition.x = pos.x;
                        _lastLFootShadowPosition.y = pos.z;
                    }
                }
            }
            if (Game.is3D)
            {
                if (rFoot.position.y < 0.1f)
                {
                    if (Distance(_lastRFootShadowPosition) > 1)
                    {
                        Vector3 pos = rFoot.transform.position;
                        Game.CreateSnowShadow(pos);
                        _lastRFootShadowPosition.x = pos.x;
                        _lastRFootShadowPosition.y = pos.z;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The base update runs first, so footprints use this frame's foot positions.
    /// </summary>
    public override void Loop()
    {
        base.Loop();

        ShadowLoop();
    }

    /// <summary>
    /// The duration is counted from the current time; calling without a trigger clears any trigger
    /// stored by an earlier Wait.
    /// </summary>
    public void Wait(float duration, NotifyEvent Trigger = null)
    {
        _waitTime = Time.time + duration;
        trigger = Trigger;
    }

    public string GetGoals()
    {
        string retval = string.Empty;
        foreach (PositionInfo info in stats.goals)
        {
            // Each goal becomes an optional info prefix, the minute and an apostrophe, then ", ":
            // goals ("", 23) and ("pen", 67) build "23', pen 67', ".
            retval += (info.info == string.Empty ? string.Empty : (info.info + " ")) + info.minute + "', ";
        }
        // Trim removes the trailing space, then Trim(',') removes the final comma, so the example
        // becomes "23', pen 67'"; no goals gives an empty string.
        return retval.Trim().Trim(',');
    }
}

/// <summary>
/// Base for command classes: every property resolves through the owning player and its team on each
/// access, so the team must be defined before any of them is read.
/// </summary>
public class BasePlayerCommands
{
    BasePlayer _own;

    PassingCommands _passingCmd;

    public BasePlayerCommands(BasePlayer player)
    {
        _own = player;

        // The passing commands are built once per player and share the same owner.
        _passingCmd = new PassingCommands(player);
    }

    public BasePlayer own { get { return _own; } }

    public PlayerData data { get { return _own.data; } }
    public PlayerTactics tactic { get { return _own.tactic; } }
    public PlayerPositionData pd { get { return _own.pd; } }
    public BallControl bc { get { return _own.ballControl; } }

    public GameSystem system { get { return _own.team.system; } }
    public BaseTeam team { get { return _own.team; } }
    public BaseTeam rivalTeam { get { return team.rivalTeam; } }
    public BaseBall ball { get { return team.ball; } }
    public List<BasePlayer> friends { get { return team.friends; } }
    public List<BasePlayer> rivals { get { return team.rivals; } }
    public PositionManager pm { get { return team.pm; } }
    public DutyManager dm { get { return team.dm; } }


    public TeamVectors vector { get { return team.vector; } }
    public TeamZones zone { get { return team.zone; } }
    public TeamZones rivalZone { get { return team.rivalTeam.zone; } }
    public PlayerPositionData attackPd { get { return team.pm.attackPD; } }
    public BallShotInfo shotInf { get { return team.ball.shotInf; } }
    public GameState gameState { get { return system.state; } }
    public EventInfo lastEvent { get { return system.lastEvent; } }

    public PassingCommands passingCmd { get { return _passingCmd; } }
}

/// <summary>
/// Goal pole and penaltyArea vectors.
/// </summary>
public class TeamZones
{
    /// <summary>
    /// One team's reference points on the pitch; the goal centre is derived from the poles, and all
    /// points except the centre spot move with Rotate.
    /// </summary>
    Vector2 _goalLPole;
    Vector2 _goalRPole;
    Vector2 _goalCentre;
    Vector2 _centreSpot;
    Vector2 _penaltySpot;
    Vector2 _leftCorner;
    Vector2 _rightCorner;
    Vector2 _leftOut;
    Vector2 _rightOut;

    StaticArea2d _gameArea;
    StaticArea2d _goalArea;
    StaticArea2d _penaltyArea;
    StaticArea2d _penaltyArc;
    StaticArea2d _shotArea;
    StaticArea2d _targetArea;
    StaticArea2d _outArea;

    public Vector2 goalLPole { get { return _goalLPole; } }
    public Vector2 goalRPole { get { return _goalRPole; } }
    public Vector2 goalCentre { get { return _goalCentre; } }
    public Vector2 centreSpot { get { return _centreSpot; } }
    public Vector2 penaltySpot { get { return _penaltySpot; } }
    public Vector2 leftCorner { get { return _leftCorner; } }
    public Vector2 rightCorner { get { return _rightCorner; } }
    public Vector2 leftOut { get { return _leftOut; } }
    public Vector2 rightOut { get { return _rightOut; } }

    public StaticArea2d gameArea { get { return _gameArea; } }
    public StaticArea2d goalArea { get { return _goalArea; } }
    public StaticArea2d penaltyArea { get { return _penaltyArea; } }
    public StaticArea2d penaltyArc { get { return _penaltyArc; } }
    public StaticArea2d shotArea { get { return _shotArea; } }
    public StaticArea2d targetArea { get { return _targetArea; } }
    public StaticArea2d outArea { get { return _outArea; } }

    public void SetupGoal(Vector2 LeftPole, Vector2 RightPole)
    {
        _goalLPole = LeftPole; 
        _goalRPole = RightPole;
        // The centre is the midpoint of the two poles and is only recomputed here, so Rotate moves
        // it together with the poles.
        _goalCentre = Geom.SegmentCentre(_goalLPole, _goalRPole);
    }

    public void SetupSpots(Vector2 CentreSpot, Vector2 PenaltySpot, Vector2 LeftCorner, Vector2 RightCorner, Vector2 LeftOut, Vector2 RightOut)
    {
        _centreSpot = CentreSpot;
        _penaltySpot = PenaltySpot;
        _leftCorner = LeftCorner; _rightCorner = RightCorner;
        _leftOut = LeftOut; _rightOut = RightOut;
    }

    /// <summary>
    /// Hides the scene zones and copies their current points into new arrays, so later edits to
    /// those zones do not affect the stored areas.
    /// </summary>
    public void SetupAreas(RealTimeZone GameArea, RealTimeZone GoalArea, RealTimeZone PenaltyArea, RealTimeZone PenaltyArc, RealTimeZone ShotArea, RealTimeZone targetArea, RealTimeZone OutArea)
    {
        GameArea.visible = false;
        GoalArea.visible = false;
        PenaltyArea.visible = false;
        PenaltyArc.visible = false;
        ShotArea.visible = false;
        targetArea.visible = false;
        OutArea.visible = false;

        _gameArea = new StaticArea2d(GameArea.GetPoints().ToArray());
        _goalArea = new StaticArea2d(GoalArea.GetPoints().ToArray());
        _penaltyArea = new StaticArea2d(PenaltyArea.GetPoints().ToArray());
        _penaltyArc = new StaticArea2d(PenaltyArc.GetPoints().ToArray());
        _shotArea = new StaticArea2d(ShotArea.GetPoints().ToArray());
        _targetArea = new StaticArea2d(targetArea.GetPoints().ToArray());
        _outArea = new StaticArea2d(OutArea.GetPoints().ToArray());
    }

    /// <summary>
    /// Pivots on _centreSpot, so SetupSpots must run first, and SetupAreas as well, since the areas
    /// are dereferenced here. The centre spot and the game area are left unrotated.
    /// </summary>
    public void Rotate(float angle)
    {
        Geom.RotatePoint(ref _goalLPole, _centreSpot, angle);
        Geom.RotatePoint(ref _goalRPole, _centreSpot, angle);
        Geom.RotatePoint(ref _goalCentre, _centreSpot, angle);
        Geom.RotatePoint(ref _penaltySpot, _centreSpot, angle);
        Geom.RotatePoint(ref _leftCorner, _centreSpot, angle);
        Geom.RotatePoint(ref _rightCorner, _centreSpot, angle);
        Geom.RotatePoint(ref _leftOut, _centreSpot, angle);
        Geom.RotatePoint(ref _rightOut, _centreSpot, angle);
        _goalArea.Rotate(angle, _centreSpot);
        _penaltyArea.Rotate(angle, _centreSpot);
        _penaltyArc.Rotate(angle, _centreSpot);
        _shotArea.Rotate(angle, _centreSpot);
        _targetArea.Rotate(angle, _centreSpot);
        _outArea.Rotate(angle, _centreSpot);
    }
}

/// <summary>
/// Four direction vectors for a team, set from outside; no values are assigned here.
/// </summary>
public class TeamVectors
{
    public Vector2 left;
    public Vector2 right;
    public Vector2 front;
    public Vector2 back;
}

/// <summary>
/// Tüm defans veya tüm orta saha veya hepsi forvet.
/// Vs.
/// </summary>
public class PlayerGroup
{
    /// <summary>
    /// Players holds every member of the group, CPlayers only the central roles, and LPlayer and
    /// RPlayer the most recently added left or right player, so a second left-sided player replaces
    /// the first.
    /// </summary>
    public MainPos position;
    public List<BasePlayer> Players;
    public List<BasePlayer> CPlayers;
    public BasePlayer LPlayer;
    public BasePlayer RPlayer;

    public PlayerGroup(MainPos Position)
    {
        position = Position;
        LPlayer = null;
        RPlayer = null;
        Players = new List<BasePlayer>();
        CPlayers = new List<BasePlayer>();
    }

    public int playerCount { get { return Players.Count; } }

    /// <summary>
    /// A tactic position not listed in these cases is not added to any list.
    /// </summary>
    void AddPlayer(BasePlayer p)
    {
        switch (p.tactic.position)
        {
            case TacticPos.DC:    //Stoper
            case TacticPos.DMC:   //Ortadaki defansif saha oyuncusu
            case TacticPos.MC:    //Merkez OS
            case TacticPos.AMC:    //Ofansif saha
            case TacticPos.FC:    //Santrfor
                CPlayers.Add(p);
                Players.Add(p);
                break;
            case TacticPos.DL:    //Sol bek
            case TacticPos.ML:    //Sol kanat
            case TacticPos.FL:    //Sol açık
                LPlayer = p;
                Players.Add(p);
                break;
            case TacticPos.DR:    //Sağ bek
            case TacticPos.MR:    //Sağ kanat
            case TacticPos.FR:    //Sağ açık
                RPlayer = p;
                Players.Add(p);
                break;
        }
    }

    /// <summary>
    /// Grubu yeniden oluşturur.
    /// </summary>
    /// <param name="players">Hazır veya kadrodaki tüm oyuncular.</param>
    /// <param name="validPosition">None ise geçerli rol göstermez.</param>
    public void AddPlayers(List<BasePlayer> players, TacticPos validPosition)
    {
        // Everything is cleared first, so each call rebuilds the group from scratch.
        LPlayer = null;
        RPlayer = null;
        Players.Clear();
        CPlayers.Clear();

        // The outer pass runs circleIndex 0 to 6, so members are added in ascending circleIndex
        // order, keeping the input order within an index; players with an index outside 0–6 are
        // never added.
        for (int i = 0; i < 7; i++) //circleIndex
        {
            for (int j = 0; j < players.Count; j++)
            {
                BasePlayer player = players[j];

                // Filters to exactly one tactic position unless None is passed.
                if (validPosition != TacticPos.None)
                    if (player.tactic.position != validPosition) continue;

                if (player.tactic.mainPosition == position && player.tactic.circleIndex == i)
                    AddPlayer(player);
            }
        }
    }

    /// <summary>
    /// Counts only members of Players whose tactic position matches exactly; a player the switch in
    /// AddPlayer skipped is never counted.
    /// </summary>
    public int GetCount(TacticPos position)
    {
        int retVal = 0;
        foreach (BasePlayer p in Players)
        {
            if (p.tactic.position == position) retVal++;
        }
        return retVal;
    }
}
