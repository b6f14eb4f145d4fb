/*
 * Runs the referee and clock for one football match. Each Loop call, while play continues, checks
 * whether the half has run out, classifies a ball outside the game area as a goal, out, corner or
 * tanc, fires OnFrame, and advances the match clock. Fouls and offsides come in through public
 * calls. Each stoppage builds a fresh _lastEvent, records it through AddEvent, resets team duties,
 * usually whistles, and raises OnStateChange. _lastEvent is the shared record that GetNetworkData,
 * AfterPlayerOut and the restart setup read later. ball, team1, team2 and players must be
 * assigned, and an area set up, before Loop or the check methods run.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameSystem
{
	/// <summary>
	/// Pitch size in world units. The half-length (55) and half-width (32.5) properties are derived
	/// from these, and the width also seeds the offside region.
	/// </summary>
	private const float _gameAreaLength = 110f;
	private const float _gameAreaWidth = 65f;
	/// <summary>
	/// 1 is the first half and 2 the second; 3 makes GetTime show "90+" and stops Loop from running
	/// the clock.
	/// </summary>
	private int _period;
	/// <summary>
	/// Real seconds elapsed, scaled so that ExecTime can turn it into match minutes; it starts at
	/// _gameTime in the second half.
	/// </summary>
	private float _time;
	/// <summary>
	/// Real seconds within the current match minute; it drives _second and is reset when a minute's
	/// worth has passed.
	/// </summary>
	private float _minuteTime;
	private float _second;
	private float _minute;
	private GameState _state;
	/// <summary>
	/// Most recent stoppage. Most events replace it with a new instance, but DefinePeriod and
	/// NetworkUpdate's rebuild fill in its fields, and AfterPlayerOut reads it after a delay.
	/// </summary>
	private EventInfo _lastEvent;
	private List<EventInfo> _events;
	private StaticArea2d _gameArea;
	private StaticArea2d _tancArea1;
	private StaticArea2d _tancArea2;
	private PlayerPositionData _pd;
	private RecorderManager _recorder;
	private GameController _gc;
	public Region offsideArea;
	
	public GameFrameEvent OnFrame;
	public GameStateEvent OnStateChange;
	public EventTrigger OnAddNewEvent;
	
	public BaseBall ball;
	public BaseTeam team1;
	public BaseTeam  team2;
	public List<BasePlayer>  players;
	
	public bool sendingOffPlayer;

	/// <summary>
	/// Real seconds per half. For example, Settings.gameTime 10 gives 10*60*0.5 = 300.
	/// </summary>
	private float _gameTime;
	/// <summary>
	/// Time of the last awarded penalty; another penalty-area foul is ignored until 15 seconds have
	/// passed since it.
	/// </summary>
	private float _lastPenaltyTime;

	/// <summary>
	/// Only creates the empty event list, placeholder event, recorder and player list. Teams, ball
	/// and areas are assigned separately before the match runs.
	/// </summary>
	public GameSystem (GameController GC)
	{
		_gc = GC;
		
		_recorder = new RecorderManager();
		_lastEvent = new EventInfo();
		_events = new List<EventInfo>();
		_pd = new PlayerPositionData(null);
		_gameTime = Settings.gameTime * 60 * 0.5f;

		players = new List<BasePlayer>();
		// Starts as a zero-length region with the pitch width. CheckOffsideEvent asks passOwner's
		// pm to update it before testing.
		offsideArea = new Region(Vector2.zero,Vector2.zero,gameAreaWidth);
		sendingOffPlayer = false;
	}
	
	
	public int		period 				{get {return _period;}}
	public int 		minute 				{get {return (int)_minute;}}
	public float	gameAreaLength		{get {return _gameAreaLength;}}
	public float	gameAreaWidth		{get {return _gameAreaWidth;}}
	public float	gameAreaHalfLength	{get {return _gameAreaLength/2;}}
	public float	gameAreaHalfWidth	{get {return _gameAreaWidth/2;}}
	public bool		isGameContinue		{get {return _state == GameState.Continue;}}
	public GameState state				{get {return _state;}}
	public EventInfo lastEvent			{get {return _lastEvent;}}
	public List<EventInfo> events		{get {return _events;}}
	public BallShotInfo shotInf			{get {return ball.shotInf;}}
	public StaticArea2d gameArea		{get {return _gameArea;}}
	public TeamZones team1Zone			{get {return team1.zone;}}
	public TeamZones team2Zone			{get {return team2.zone;}}
	public PlayerPositionData pd		{get {return _pd;}}
	public RecorderManager recorder		{get {return _recorder;}}

	
	public void SetState (GameState value)
	{
		_state = value;
	}

	/// <summary>
	/// Client side: copies the clock, state and scores from the package. An event is rebuilt only
	/// for a stoppage whose state differs from the last event's, so repeated packages with the same
	/// state add nothing. Continue packages never add one.
	/// </summary>
	public void NetworkUpdate (GameStatePackage package)
	{
		_minute = package.min;
		_second = package.sec;
		_state = package.state;
		team1.stats.score = package.score1;
		team2.stats.score = package.score2;
		
		if (package.state != GameState.Continue && package.state != _lastEvent.state)
		{
			// Tanc, out and corner stoppages arrive without a whistle here.
			if (package.state != GameState.Tanc && package.state != GameState.Out && package.state != GameState.Corner)
			{
				PlayShortWhistle();
			}
			
			_lastEvent = new EventInfo();
			_lastEvent.state = package.state;			
			// Ids are resolved against the local teams and players, and unknown ids become null.
			_lastEvent.userTeam = FindTeam(package.userTeam);
			_lastEvent.actionOwner = FindPlayer(package.actionOwner);
			_lastEvent.affected = FindPlayer(package.affected);
			_lastEvent.usePoint = package.usePoint;

			AddEvent(_lastEvent);
			OnStateChange(_state);
		}
	}

	/// <summary>
	/// Clock values are truncated to bytes, for example 23.8 minutes becomes 23. Event participants
	/// are filled only during a stoppage, and a missing player or team is sent as 0.
	/// </summary>
	public GameStatePackage GetNetworkData ()
	{
		GameStatePackage p = new GameStatePackage();
		
		p.min = (byte) _minute;
		p.sec = (byte) _second;
		p.score1 = (byte) team1.stats.score;
		p.score2 = (byte) team2.stats.score;
		p.isReplay = recorder.isReplay;		
		p.state = _state;
		
		if(_state != GameState.Continue)
		{
			p.actionOwner = (byte) (_lastEvent.actionOwner == null ? 0 : _lastEvent.actionOwner.id);
			p.affected = (byte) (_lastEvent.affected == null ? 0 : _lastEvent.affected.id);
			p.userTeam = (byte) (_lastEvent.userTeam == null ? 0 : _lastEvent.userTeam.id);
			p.usePoint = _lastEvent.usePoint;
		}		
		return p;
	}
	
	/// <summary>
	/// Linear search through players. The first match wins, and null is returned when no id
	/// matches.
	/// </summary>
	public BasePlayer FindPlayer (int id)
	{
		foreach (BasePlayer p in players)
		{
			if (p.id == id) return p;
		}
		return null;
	}
	
	public BaseTeam FindTeam (int id)
	{
		if (id == team1.id) return team1;
		if (id == team2.id) return team2;
		
		return null;
	}		

	/// <summary>
	/// The Contains check stops the same event from being listed twice or announced to
	/// OnAddNewEvent twice.
	/// </summary>
	public void AddEvent (EventInfo e)
	{
		if (!_events.Contains(e))
		{
			_events.Add(e);			
			if (OnAddNewEvent != null) OnAddNewEvent(e);
		}
	}

	public void ClearEvents ()
	{
		_events.Clear();
	}
	
	/// <summary>
	/// Swaps the clip on the controller's AudioSource, so it replaces whatever that source was
	/// playing.
	/// </summary>
	public void PlayLongWhistle ()
	{
		_gc.GetComponent<AudioSource>().clip = _gc.longWhistle;
		_gc.GetComponent<AudioSource>().loop = false;
		_gc.GetComponent<AudioSource>().Play ();
			
	}
	
	public void PlayShortWhistle ()
	{
		_gc.GetComponent<AudioSource>().clip = _gc.shortWhistle;
		_gc.GetComponent<AudioSource>().loop = false;
		_gc.GetComponent<AudioSource>().Play ();
	}

	/// <summary>
	/// Hides the editor zones and copies their current points into static areas. Later edits to the
	/// zones are not picked up.
	/// </summary>
	public void SetupAreas (RealTimeZone GameArea, RealTimeZone TancArea1, RealTimeZone TancArea2)
	{		
		GameArea.visible = false;
		TancArea1.visible = false;
		TancArea2.visible = false;
		
		_gameArea = new StaticArea2d(GameArea.GetPoints().ToArray());
		_tancArea1 = new StaticArea2d(TancArea1.GetPoints().ToArray());
		_tancArea2 = new StaticArea2d(TancArea2.GetPoints().ToArray());
	}
	
	public void SetupGameArea (Vector2[] points)
	{
		_gameArea = new StaticArea2d(points);
	}

	public void GameContinue ()
	{
		_state = GameState.Continue;
		if (OnStateChange != null) OnStateChange(_state);
	}

	/// <summary>
	/// Fills the _lastEvent that the caller has just created. The caller must set usePoint first,
	/// because DefineRegion measures from it. The restart goes to the rival team of ActionOwner,
	/// the player who touched the ball last.
	/// </summary>
	private void DefineLastEvent (GameState State,BasePlayer ActionOwner)
	{
		_lastEvent.state = State;
		_lastEvent.realTime = Time.time;
		_lastEvent.eventTime = _recorder.time;
		_lastEvent.eventFrame = _recorder.recPosition;
		
		_lastEvent.minute = minute;

		_lastEvent.cardState = CardState.none;
		_lastEvent.disability = false;
		_lastEvent.actionOwner = ActionOwner;
		_lastEvent.userTeam = ActionOwner.rivalTeam;
		DefineRegion(ActionOwner.zone.goalCentre);


		AddEvent(_lastEvent);
	}

	private void ResetPlayerDutys ()
	{
		team1.dm.ResetAllPlayerSync();
		team1.dm.SetAllPlayerSysDutys(SysDutys.none);
		team1.dm.SetAllPlayerDutys(Dutys.positioning);

		team2.dm.ResetAllPlayerSync();
		team2.dm.SetAllPlayerSysDutys(SysDutys.none);
		team2.dm.SetAllPlayerDutys(Dutys.positioning);
	}


	/// <summary>
	/// The order matters. A period end found by _CheckTimeEvents changes the state, so the ball-out
	/// check and ExecTime are skipped in that same frame, and OnStateChange fires only when the
	/// state actually left Continue.
	/// </summary>
	public void Loop ()
	{
		if (_state == GameState.Continue)
		{
			_CheckTimeEvents();
			if (OnStateChange != null)
			{
                if(_state != GameState.Continue)
                {
				    OnStateChange(_state);
                }
			}
		}

		if (_state == GameState.Continue && !_gameArea.InArea (ball.position2d))
		{
			CheckAreaEvents();			
		}
		
		if (OnFrame != null) OnFrame ();
		
		
		if (_period < 3 && _state == GameState.Continue) ExecTime ();
	}
	
	/// <summary>
	/// In period 2 the clock restarts at _gameTime and minute 45, so the second half reads on from
	/// 45:00.
	/// </summary>
	private void ResetTime ()
	{
		_time = 0;
		_minute = 0;
		_minuteTime = 0;
		_second = 0;
		
		if (_period == 2)
		{
			_time = _gameTime;
			_minute = 45;
		}
	}

	/// <summary>
	/// Scales real time to match time. With _gameTime 2700, 1350 real seconds give
	/// 1350*2700/2700/60 = 22.5 minutes. _minuteTime wraps every _gameTime/45 real seconds, which
	/// is one match minute, and _second is its fraction times 60.
	/// </summary>
	private void ExecTime ()
	{
        _time += Time.deltaTime;
		_minuteTime += Time.deltaTime;
		
		_minute = (_time*2700) / _gameTime / 60;
		 
		if (_minuteTime > (_gameTime / 45))
		{
			_minuteTime = 0;
		}
		_second = (_minuteTime * 60) / (_gameTime / 45);
	}

	
	/// <summary>
	/// Seconds are padded to two digits; for example, minute 7.9 and second 5.3 show as "7:05".
	/// </summary>
	public string GetTime ()
	{
		if (_period == 3) return "90+";

		
		int minute = (int) _minute;
		int sec = (int) _second;		
		string ssec = (sec < 10 ? "0" : string.Empty) + sec;
				
		return minute + ":" + ssec;
	}

    /// <summary>
    /// Reverses ExecTime's scaling. For example, with _gameTime 300, 30 minutes gives _time =
    /// 1800*300/2700 = 200, and ExecTime then reports 200*2700/300/60 = 30.
    /// </summary>
    public void SetMinutes (int minutes)
    {
        _minuteTime = 0;
        _second = 0f;
        _minute = minutes;
        _time = (minutes * 60) * _gameTime / 2700;
    }

	/// <summary>
	/// Pads to two digits, so minute 5 returns "05".
	/// </summary>
	public string GetMinute ()
	{		
		int minute = (int) _minute;
		return (minute < 10 ? "0" : string.Empty) + minute;
	}


	/// <summary>
	/// Two halves of _time make the next ExecTime report minute 90. With period 2, _CheckTimeEvents
	/// then ends the match once the ball is near the centre line, or after minute 95.
	/// </summary>
	public void MakeFullTime ()
	{
		_time = _gameTime * 2;
		_minute = 91f;
		_period = 2;
	}

	/// <summary>
	/// _time of one half makes ExecTime report 45. The first half then ends near the centre line,
	/// or after minute 50.
	/// </summary>
	public void MakeHalfTime ()
	{
		_time = _gameTime;
		_minute = 46;
		_period = 1;
	}

	/// <summary>
	/// Hands the ball back to physics and clears the holder's hold and dribbling flags. ball.owner
	/// must be set.
	/// </summary>
	private void DoBallFree ()
	{
		ball.GetComponent<Rigidbody>().isKinematic = false;
		ball.owner.ballControl.isHandHold = false;
		ball.owner.ballControl.isDribbling = false;
	}

	
	/// <summary>
	/// Added time ends a half when the ball is within 10 of the centre by Geom.XDistance, or
	/// unconditionally 5 minutes later. In period 1 that means from minute 45 with the ball
	/// central, or past 50.
	/// </summary>
	private void _CheckTimeEvents ()
	{
		// Devre sonu dakika 45 ve + periyotta iken ise min 50
		
		if ((_period == 1 && _minute > 50) ||
			(_period == 1 && _minute >= 45 && Geom.XDistance(ball.position2d,Vector2.zero) < 10)
		   )
		{			
			DoPeriodEnd (GameState.HalfTime);
		}
		else if ((_period == 2 && _minute > 95) ||
			(_period == 2 && _minute >= 90 && Geom.XDistance(ball.position2d,Vector2.zero) < 10)
		        )
		{			
			DoPeriodEnd (GameState.FullTime);
		}				
	}

	/// <summary>
	/// Doesn't raise OnStateChange itself; Loop raises it after _CheckTimeEvents, so any other
	/// caller must raise it.
	/// </summary>
	public void DoPeriodEnd (GameState State)
	{
		_state = State;
		
		_lastEvent = new EventInfo();
		_lastEvent.state = _state;
		DoBallFree();
		PlayLongWhistle();
		ResetPlayerDutys();
	}

	/// <summary>
	/// When the ball is outside the game area but inside none of the zones below, play simply
	/// continues and nothing is raised.
	/// </summary>
	private void CheckAreaEvents ()
	{		
		_CheckAreaEvents();
		if (OnStateChange != null)
		{
            if(_state != GameState.Continue)
            {
			    OnStateChange(_state);
            }
		}
	}


	/// <summary>
	/// Checks are tried in order: goal in team1's goal, goal in team2's goal, out area behind
	/// team1, out area behind team2, then tanc. A goal needs the ball below 2.4 height and not
	/// held. The first match sets the state.
	/// </summary>
	private void _CheckAreaEvents ()
	{		
		Vector2 bpos = ball.position2d;
		 
		if (ball.height < 2.4f && !ball.isHandHold && team1Zone.goalArea.InArea(bpos))
		{
			BasePlayer passOwner = shotInf.passOwner;
			GameState oldState = _lastEvent.state;
			// After a penalty, no pass owner is passed to AddGoal.
			if (oldState == GameState.Penalty) passOwner = null;
						
			_state = GameState.Goal;
			_lastEvent = new EventInfo();
			_lastEvent.state = _state;
			_lastEvent.oldState = oldState;
			_lastEvent.realTime = Time.time;
			_lastEvent.eventTime = _recorder.time;
			_lastEvent.eventFrame = _recorder.recPosition;
			
			_lastEvent.minute = minute;			

			_lastEvent.cardState = CardState.none;
			_lastEvent.actionOwner = shotInf.shotOwner;
			// The conceding team restarts from its own centre spot.
			_lastEvent.userTeam = team1;
			_lastEvent.usePoint = team1Zone.centreSpot;
			
			AddEvent(_lastEvent);
			team2.stats.score++;
			
			team1.goalkeeper.stats.concededGoal++;
			// Adds an entry "minute-shortName", for example "23-" followed by the shooter's short
			// name.
			team2.stats.dakikaGol.Add (_lastEvent.minute + "-" + shotInf.shotOwner.data.per.shortName);
						
			// A shot by team1's own player counts as team1's own goal instead of a team2 goal.
			if(shotInf.shotOwner.team == team2)
			{
				team2.stats.AddGoal (_lastEvent,shotInf.shotOwner,passOwner);
			}
			else
			{
    			team1.stats.AddOwnGoal (_lastEvent,shotInf.shotOwner);	
			}

			if (ball.shotInf.lastShotType == ShotType.goalShot)
			{
				team2.stats.AddSuccessfulShot(ball.shotInf.shotOwner);
			}
			ResetPlayerDutys();
			
		}
		else if (ball.height < 2.4f && !ball.isHandHold && team2Zone.goalArea.InArea(bpos))
		{
			BasePlayer passOwner = shotInf.passOwner;
			GameState oldState = _lastEvent.state;
			if (oldState == GameState.Penalty) passOwner = null;
			
			
			_state = GameState.Goal;
			_lastEvent = new EventInfo();
			_lastEvent.state = _state;
			_lastEvent.oldState = oldState;
			_lastEvent.realTime = Time.time;
			_lastEvent.eventTime = _recorder.time;
			_lastEvent.eventFrame = _recorder.recPosition;
			
			_lastEvent.minute = minute;

			_lastEvent.cardState = CardState.none;
			_lastEvent.actionOwner = shotInf.shotOwner;
    		_lastEvent.userTeam = team2;
			_lastEvent.usePoint = team2Zone.centreSpot;
			
			AddEvent(_lastEvent);
    		team1.stats.score++;
			
			
			team2.goalkeeper.stats.concededGoal++;
			team1.stats.dakikaGol.Add (_lastEvent.minute + "-" + shotInf.shotOwner.data.per.shortName);
			
			if(shotInf.shotOwner.team == team1)
			{
				team1.stats.AddGoal (_lastEvent,shotInf.shotOwner,passOwner);
			}
			else
			{
    			team2.stats.AddOwnGoal (_lastEvent,shotInf.shotOwner);	
			}
			
			if (ball.shotInf.lastShotType == ShotType.goalShot)
			{
				team1.stats.AddSuccessfulShot(ball.shotInf.shotOwner);
			}
			ResetPlayerDutys();
		}
		else if (!ball.isHandHold && team1Zone.outArea.InArea(bpos))
		{
			// Last touched by team2 behind team1's goal gives Out; last touched by team1 gives a
			// Corner. In both cases the restart goes to the rival team of the last toucher.
			if (shotInf.lastTouch.team == team2)
			{
				_state = GameState.Out;
				_lastEvent = new EventInfo();
				
				// The restart uses the nearer of the two points, and a tie picks the right one.
				if(Vector2.Distance(bpos,team1Zone.rightOut) > Vector2.Distance(bpos,team1Zone.leftOut)) 
					_lastEvent.usePoint = team1Zone.leftOut;
				else
					_lastEvent.usePoint = team1Zone.rightOut;
				
				// Called after usePoint is set, because DefineRegion reads it. The userTeam that
				// it fills is used on the next line.
				DefineLastEvent(_state,shotInf.lastTouch);
				ResetPlayerDutys();
				_lastEvent.userTeam.dm.DefineOutUser();
			}
			else
			{
				_state = GameState.Corner;
				_lastEvent = new EventInfo();
				
				if(Vector2.Distance(bpos,team1Zone.rightCorner) > Vector2.Distance(bpos,team1Zone.leftCorner)) 
					_lastEvent.usePoint = team1Zone.leftCorner;
				else
					_lastEvent.usePoint = team1Zone.rightCorner;
				
				DefineLastEvent(_state,shotInf.lastTouch);
				ResetPlayerDutys();
				_lastEvent.userTeam.dm.DefineCornerUser();
				
				
				// Ses Whist
				if (!_gc.viewer.isPlaying(_gc.viewer.effectiveShot))
				{
					PlayShortWhistle();
				}

			}
			 
		}
		else if (!ball.isHandHold && team2Zone.outArea.InArea(bpos))
		{
			if (shotInf.lastTouch.team == team1)
			{
				_state = GameState.Out;
				_lastEvent = new EventInfo();
				
				if(Vector2.Distance(bpos,team2Zone.rightOut) > Vector2.Distance(bpos,team2Zone.leftOut)) 
					_lastEvent.usePoint = team2Zone.leftOut;
				else
					_lastEvent.usePoint = team2Zone.rightOut;
				
				
				DefineLastEvent(_state,shotInf.lastTouch);
				ResetPlayerDutys();
				_lastEvent.userTeam.dm.DefineOutUser();
			}
			else
			{
				_state = GameState.Corner;
				_lastEvent = new EventInfo();
				
				if(Vector2.Distance(bpos,team2Zone.rightCorner) > Vector2.Distance(bpos,team2Zone.leftCorner)) 
					_lastEvent.usePoint = team2Zone.leftCorner;
				else
					_lastEvent.usePoint = team2Zone.rightCorner;
				
				DefineLastEvent(_state,shotInf.lastTouch);
				ResetPlayerDutys();
				_lastEvent.userTeam.dm.DefineCornerUser();
				
				// Ses Whist
				if (!_gc.viewer.isPlaying(_gc.viewer.effectiveShot))
				{
					PlayShortWhistle();
				}
				
			}
			 
		}
		else if (_tancArea1.InArea(bpos) || _tancArea2.InArea(bpos)) // Its TANC
		{
			_state = GameState.Tanc;
			_lastEvent = new EventInfo();
			// The restart point is the ball position, passed through Geom.ApplyLimit with 45 and
			// 32.5. No whistle is played here.
			_lastEvent.usePoint = bpos;
			Geom.ApplyLimit (ref _lastEvent.usePoint, 45f, 32.5f);

			DefineLastEvent(_state,shotInf.lastTouch);			
			ResetPlayerDutys ();
			_lastEvent.userTeam.dm.DefineTancUser();		
		}
		
		
		// The caller runs this only while play continues, so a Corner or Out state here was set in
		// this call. If the shooter's side won the corner, or the ball went out, and the shooter
		// is within 9 of the rival goal centre, the shooter stops, faces the ball and plays a
		// one-off static animation.
		if (
			(_state == GameState.Corner  && _lastEvent.userTeam == ball.shotInf.shotOwner.team)
			|| (_state == GameState.Out)
			)
		{
		 	BasePlayer player = ball.shotInf.shotOwner;
			if (ball.Distance(player.rivalZone.goalCentre) < 9)
			{				
				player.SetDeltaVel(0);
				player.LookAt(ball.position2d);
                if(Game.is3D)
                {
				    player.BeginStaticAnim (AnimMode.once,Anim.uzuntu_2,false,false,1.2f);
                }
                else
                {
                    player.BeginStaticAnim(AnimMode.once, Anim.d2_uzuntu_1, false, false, 1f);
                }
			}
		}

	}

	
	
	
	
	/// <summary>
	/// The offside area is refreshed from the passer before the test, and the test is skipped
	/// unless play continues. An offside gives the rival team a free kick at the target's position,
	/// limited with 40 and 30.
	/// </summary>
	public void CheckOffsideEvent (BasePlayer passOwner,BasePlayer targetPlayer)
	{

		passOwner.pm.UpdateOffsideArea ();


		if (_state == GameState.Continue && offsideArea.Contains (targetPlayer.position2d))
		{
			_state = GameState.Offside;
			_lastEvent = new EventInfo();
			_lastEvent.state = _state;
			_lastEvent.realTime = Time.time;
			_lastEvent.eventTime = _recorder.time;
			_lastEvent.eventFrame = _recorder.recPosition;			
			_lastEvent.linePoint = offsideArea.stop;
			
			_lastEvent.minute = minute;

			_lastEvent.cardState = CardState.none;
			_lastEvent.actionOwner = passOwner;
			_lastEvent.affected = targetPlayer;			
			_lastEvent.userTeam = passOwner.rivalTeam;
			AddEvent(_lastEvent);
			
			passOwner.team.stats.AddPosition (GameState.Offside,targetPlayer);
			
			// usePoint is set after AddEvent but before DefineRegion, which measures from it.
			_lastEvent.usePoint = targetPlayer.position2d;
			Geom.ApplyLimit (ref _lastEvent.usePoint, 40f, 30f);
			DefineRegion(passOwner.zone.goalCentre);
			_lastEvent.affected.Wait (2.5f);
			ResetPlayerDutys();
			PlayShortWhistle();
			_lastEvent.userTeam.dm.DefineFreekickUser();
			
			if (OnStateChange != null) OnStateChange (_state);
		}
	}

	/// <summary>
	/// testing skips the state and distance gates and forces a foul. Otherwise a foul needs play to
	/// be continuing and the players to be within 1.5. Afterwards come the card draw, goalkeeper
	/// card softening, penalty conversion, injury draw, stats and restart setup.
	/// </summary>
	public void CheckFoulEvent (BasePlayer foulOwner,BasePlayer affected,bool testing = false)
	{
		if(testing)
		{
		}
		else if (_state != GameState.Continue || foulOwner.Distance(affected) > 1.5f)
		{
			return;
		}
		
		bool res = false;
		bool backFoul = false;
		bool foulable = false;
		bool inPenaltyArea = foulOwner.zone.penaltyArea.InArea(affected.position2d);
		
		// Which side the foul came from depends on foulOwner's position relative to the way
		// affected is facing.
		GD pd = Geom.PointDirection (foulOwner.position2d,affected.position2d,affected.lookDirection2d,1f);		
		List<int> probs = new List<int>();
		int prob = 0;
		
		if (inPenaltyArea && _lastPenaltyTime + 15f > Time.time)
		{
			return;
		}

		// A penalty-area challenge on a player whose ballAction is hiding is never a foul.
		if (inPenaltyArea && affected.ballAction == BallAction.hiding)
		{
			return;
		}

		
		
		// Both branches draw with the same weights (20, then 200 in the penalty area or 100
		// outside). Index 0 means a foul; the branch only decides which flag is set.
		if (Geom.isBackDirection (pd))
		{
			probs.Add (20);
			
			if (inPenaltyArea) probs.Add (200);
			else probs.Add (100);
			
			prob = Geom.CalcProbability (probs);			
			backFoul = (prob == 0);
			
			if (backFoul) foulOwner.team.WriteLog ("rakibe arkadan faul yapildi");
			
		}
		else
		{
			probs.Add (20);
			
			if (inPenaltyArea) probs.Add (200);
			else probs.Add (100);
			
			prob = Geom.CalcProbability (probs);
			foulable = (prob == 0);
			
			if (foulable) foulOwner.team.WriteLog ("rakibe onden faul yapildi");
		}
		
		// backFoul and foulable can't both be true, since only one branch runs.
		res = testing || foulable || backFoul;
		
		
		if (res)
		{
			_state = GameState.Freekick;
			
			// oyuncu 1.5 sn yerde yatacak
			
			
			_lastEvent = new EventInfo();
			_lastEvent.state = _state;
			_lastEvent.realTime = Time.time;
			_lastEvent.eventTime = _recorder.time;
			_lastEvent.eventFrame = _recorder.recPosition;
			
			_lastEvent.minute = minute;
			
			
			_lastEvent.cardState = CardState.none;
			_lastEvent.disability = false;
			_lastEvent.actionOwner = foulOwner;
			_lastEvent.affected = affected;			
			_lastEvent.userTeam = affected.team;
			// The free kick is taken at the victim's position, passed through Geom.ApplyLimit with
			// 50 and 28.
			_lastEvent.usePoint = Geom.ApplyLimit(affected.position2d,50,28);			
			
			foulOwner.Wait(1.5f);
			affected.Wait(1.5f);


			if(affected.isGkPlayer)
			{
				affected.team.gkc.CancelJumping();
			}

            if(Game.is3D)
            {
			    // Victims moving faster than 4 get the first fall animation, slower ones the
			    // second.
			    affected.BeginStaticAnim (AnimMode.once,affected.speed > 4? Anim.d1_faul : Anim.d1_faul2,false,false,1f);
            }
            else
            {
                affected.BeginStaticAnim(AnimMode.once, affected.speed > 4 ? Anim.d2_faul : Anim.d2_faul2, false, false, 1f);
            }
			
			DoBallFree();			
			ResetPlayerDutys();
			
			// Faul Whist Sesi			
			PlayShortWhistle();
			
		}
		else
		{
			return;
		}
		
		if (res)
		{
			// Card weights p1 (none), p2 (yellow, or red for a held yellow), p3 (red). A held yellow
			// shifts 10 from p2 to p1; more than two fouls or a counter-attack shift 40 from p1 to p2.
			int p1 =0;
			int p2 = 0;
			int p3 = 0;
			
			
			// Worked case: a back foul at areaLevel 2 by a player on a yellow card with 3 fouls
			// gives p1 80+10-40=50, p2 50-10+40=80, p3 5.
			if (backFoul && affected.pd.areaLevel < 4)
			{
				
				p1 = 80;
				p2 = 50;
				
				if (affected.pd.areaLevel < 3) p3 = 5;
				else p3 = 0;
			}
			else if (backFoul)
			{
				p1 = 80;
				p2 = 25;
				p3 = 0;
			}
			else 
			{	// (frontFoul)
				p1 = 80;
				p2 = 10;
				p3 = 0;
			}
			
			if (foulOwner.stats.card == CardState.yellow)
			{
				p1 +=10;
				p2 -=10;
			}
			if (foulOwner.stats.foul > 2 || affected.cmd.dm.attack == Attacks.counterAttack)
			{
				p1 -=40;
				p2 +=40;
			}
			probs.Clear();
			probs.Add (p1);
			probs.Add (p2);
			probs.Add (p3);
			
			prob = Geom.CalcProbability (probs);
			// Index 1 is a yellow card, or yellowToRed for a player already on a yellow; index 2
			// is a straight red.
			if (prob == 1) _lastEvent.cardState = foulOwner.stats.card == CardState.yellow ? CardState.yellowToRed : CardState.yellow;
			else if (prob == 2) _lastEvent.cardState = CardState.red;
		}


		// A goalkeeper fouler is never sent off here. A red becomes a yellow when he holds no
		// card, otherwise a warning.
		if (foulOwner.isMainPos (MainPos.G))
		{
			if (_lastEvent.cardState == CardState.red || _lastEvent.cardState == CardState.yellowToRed)
			{
				if (foulOwner.stats.card == CardState.none)
				{
					_lastEvent.cardState = CardState.yellow;
				}
				else
				{
					_lastEvent.cardState = CardState.warning;
				}
				
			}
			
		}
		
		if (res && inPenaltyArea)
		{			
			_state = GameState.Penalty;
			// Stamped here, which is what the 15-second penalty gate above reads.
			_lastPenaltyTime = Time.time;
			_lastEvent.state = _state;
			_lastEvent.usePoint = foulOwner.zone.penaltySpot;
			
			team1.RandomWaitPlayers (0.5f,2.5f,false,_lastEvent.actionOwner);
			team2.RandomWaitPlayers (0.5f,2.5f,false,_lastEvent.actionOwner);

		}
		
		
		if (res)
		{
			// Only players who are uninjured or mildly hurt can be injured further.
			if ((
				affected.stats.disability == DisabilityState.none
				|| affected.stats.disability == DisabilityState.mild
				)
			)
			{
				
				
				// Weights 75 (none), 24/step (mild), 12/step and 6/step (normal). Step 2 halves the
				// injury weights, but players with more than 20 matches use step 1.
				int step = 2;
				if(affected.data.stats.matchCount > 20)
				{
					
					step = 1;
				}

				// With step 2 the weights are 75, 12, 6 and 3. Index 0 means none, 1 mild, and 2
				// or 3 normal.
				probs.Clear();
				probs.Add (75);
				probs.Add (24 / step);
				probs.Add (12 / step);
				probs.Add (6 / step);
				prob = Geom.CalcProbability (probs);
				
				DisabilityState ds = prob < 1 ? DisabilityState.none : (prob == 1 ? DisabilityState.mild : DisabilityState.normal);
				// A second mild injury becomes normal.
				if (affected.stats.disability == DisabilityState.mild && ds == DisabilityState.mild)
				{
					ds = DisabilityState.normal;
				}
				
				if (ds != DisabilityState.none)
				{
					_lastEvent.disability = true;
					affected.stats.disability = ds;
				}
			}
			
		}
		
		
		if (res)
		{
			
			foulOwner.team.stats.AddFoul (_lastEvent.cardState,foulOwner,_lastEvent.minute);
			// Runs after a penalty may have moved usePoint to the spot, so the region is measured
			// from the final restart point.
			DefineRegion (foulOwner.zone.goalCentre);
			AddEvent(_lastEvent);
			
			
			
			if (OnStateChange != null) OnStateChange (_state);
			
			
			// A send-off waits 6 seconds before AfterPlayerOut. sendingOffPlayer stays true until
			// then.
			if (_lastEvent.cardState == CardState.yellowToRed || _lastEvent.cardState == CardState.red)
			{
				
				
				
				// Choosing the restart taker is left to AfterPlayerOut, which runs after the
				// player has been excluded.
				sendingOffPlayer = true;
				foulOwner.stats.outMinute = minute;				
				foulOwner.Wait (6f,new NotifyEvent (AfterPlayerOut));
				
				
				// Olurse taktik paneli kitlensin
				if (foulOwner.info.tacticsHandler != null)
				{
					foulOwner.info.tacticsHandler.Locked();
				}
				
			}
			else if (_lastEvent.state == GameState.Penalty)
			{
				
				_lastEvent.userTeam.dm.DefinePenaltyUser();
				
			}
			else if (_lastEvent.state == GameState.Freekick)
			{
				
				_lastEvent.userTeam.dm.DefineFreekickUser();
				
			}

		}
		
	}	

	/// <summary>
	/// goalDistance is measured from usePoint. The useRegion is 7 wide and spans the points
	/// Geom.MovePoint gives at -2 and 11 along the line from usePoint to goalTarget. usePoint must
	/// already be set.
	/// </summary>
	private void DefineRegion (Vector2 goalTarget)
	{
		_lastEvent.goalDistance = Vector2.Distance(_lastEvent.usePoint,goalTarget);
		_lastEvent.useRegion.width = 7f;
		_lastEvent.useRegion.start = Geom.MovePoint(_lastEvent.usePoint,goalTarget,-2f);
		_lastEvent.useRegion.stop = Geom.MovePoint(_lastEvent.usePoint,goalTarget,11f);
	}
	
	
	
	
	/// <summary>
	/// Reads _lastEvent when the 6-second wait ends. It moves the player to (0,-50), excludes him,
	/// rebuilds his team's groups and helpers, then names the penalty or free-kick taker.
	/// </summary>
	private void AfterPlayerOut ()
	{
		
		sendingOffPlayer = false;
		
		BasePlayer player = _lastEvent.actionOwner;
		
		player.position2d = new Vector2(0,-50f);
		
		player.team.ExcludePlayer (player);		
		player.team.BuildPlayerGroups();
		player.team.DefineHelperPlayers();
		
		if (_lastEvent.state == GameState.Penalty)
		{
			
			_lastEvent.userTeam.dm.DefinePenaltyUser();
			
		}
		else if (_lastEvent.state == GameState.Freekick)
		{
			
			_lastEvent.userTeam.dm.DefineFreekickUser();
			
		}
		
	}	
	

	#region Periyot

	/// <summary>
	/// Period 1 kicks off with team1. Periods 2 and 3 swap both teams' directions on every call,
	/// clients included, and team2 kicks off. Only non-client mode sets the Centre state, resets
	/// the clock and positions the kick-off.
	/// </summary>
	public void DefinePeriod (int Period)
	{
		_period = Period;
		if (Period == 1) // Ilk yari
		{
            if (!Game.IsClientMode())
            {
		         _state = GameState.Centre;
		         _lastEvent.state = _state;
		         _lastEvent.usePoint = team1Zone.centreSpot;
		         ResetTime();
		         team1.dm.MakeCentre(true,true);
		         team2.dm.MakeCentre(false,true);
            }
		}
		else if (Period == 2 || Period == 3)
		{
			
			if (team1.direction == GD.left)
			{
				team1.SetDirection (GD.right);
			}
			else
			{
				team1.SetDirection (GD.left);
			}
			
			if (team2.direction == GD.left)
			{
				team2.SetDirection (GD.right);
			}
			else
			{
				team2.SetDirection (GD.left);
			}



            if(!Game.IsClientMode())
            {
			
    			_state = GameState.Centre;
    			_lastEvent.state = _state;
    			_lastEvent.usePoint = team2Zone.centreSpot;
    			ResetTime();
    			
    			team2.dm.MakeCentre(true,true);
	    		team1.dm.MakeCentre(false,true);
            }
		}
		
		
		// Settlers Anim
		if (Game.is3D && !Game.IsClientMode())
		{

			foreach (BasePlayer player in team1.friends)
			{
				if (player.tactic.sysDuty != SysDutys.useCentre && player.tactic.sysDuty != SysDutys.useCentre2 && !player.isMainPos(MainPos.G))
				{
					
					Anim anim = Anim.none;
					// pr below 10, below 30 and below 40 pick the first three animations; every
					// higher value picks isinma_2. The random delay of 0.2 to 1.2 seconds staggers
					// the starts.
					int pr = Game.random.Next (0,110);	
					float dl = Random.Range(0.2f,1.2f);
					
					if (pr < 10)
					{
						anim = Anim.isinma_1;
					}
					else if (pr < 30)
					{
						anim = Anim.isinma_3;
					}
					else if (pr < 40)
					{
						anim = Anim.poz_bekleyis;
					}
					else
					{
						anim = Anim.isinma_2;
					}            				
					
					player.BeginStaticAnim (AnimMode.once,anim,false,false,1,dl);
				}
			}


			foreach (BasePlayer player in team2.friends)
			{
				if (player.tactic.sysDuty != SysDutys.useCentre && player.tactic.sysDuty != SysDutys.useCentre2 && !player.isMainPos(MainPos.G))
				{
					
					Anim anim = Anim.none;
					int pr = Game.random.Next (0,110);	
					float dl = Random.Range(0.2f,1.2f);
					
					if (pr < 10)
					{
						anim = Anim.isinma_1;
					}
					else if (pr < 30)
					{
						anim = Anim.isinma_3;
					}
					else if (pr < 40)
					{
						anim = Anim.poz_bekleyis;
					}
					else
					{
						anim = Anim.isinma_2;
					}            				
					
					player.BeginStaticAnim (AnimMode.once,anim,false,false,1,dl);

				}
			}
            
            
		}
	}

	#endregion		

}
