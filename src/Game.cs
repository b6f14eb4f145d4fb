/*
 * Holds static match state shared by the game scripts: platform and engine checks, pause state,
 * weather, network endpoints and references to the ball, teams and controllers. Pause and Resume
 * switch the ball, camera and every player of both teams into and out of replay state. Reset
 * clears pause and player-change counters at match start. Server and client setup each open two
 * TCP connections, one on port and one on 4425.
 */
using UnityEngine;
using System;

public static class Game
{
	//---------------------
	// static vars
	//---------------------
	private static bool _isPC = false;
	/// <summary>
	/// Changed only by Pause, Resume and Reset.
	/// </summary>
	private static bool _isPause = false;
	
	public static int port;
	public static string hostIp;
	public static string clientIp;
	
	public static TCPServer server;
	public static TCPServer serverCmd;
	public static TCPClient client;
	public static TCPClient clientCmd;
	
	public static NetworkMode network;
	
	public static int havaDerece;
	public static Weather havaDurum;
	
	public static UnityEngine.Object footShadowPref;
		
    //-------------------------------------------------------------------------------
	// properties
	//-------------------------------------------------------------------------------
	public static bool isPause
	{
		get { return _isPause; }
	}
	
	public static bool is3D
	{
		// Reads Settings.engine on each access, so a change in settings takes effect at once.
		get { return (Settings.engine == EngineMode.d3); }
	}
	
	public static bool is2D
	{
		get { return (Settings.engine == EngineMode.d2); }
	}
	
	public static bool isMobile
	{
		// The inverse of _isPC, which stays false until Initialize runs, so every platform counts
		// as mobile before that call.
		get { return !_isPC; }
	}
	
	public static bool isPC
	{
		get { return _isPC; }
	}
	
	//-------------------------------------------------------------------------------
	// check game mode
	//-------------------------------------------------------------------------------
	public static bool IsClientMode()
	{ 
		// True only in multiplayer with the matching network role; the role alone is not enough.
		return (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.client); 
	}
		
	public static bool IsServerMode()
	{ 
		return (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.server);
	}
	
	//-------------------------------------------------------------------------------
	// creational
	//-------------------------------------------------------------------------------
	
	public static void Initialize()
	{	
		// 3-(OSXWebPlayer), 5-(WindowsWebPlayer), 7-(WindowsEditor)
		_isPC = (Application.platform == RuntimePlatform.OSXWebPlayer || 
			     Application.platform == RuntimePlatform.WindowsWebPlayer || 
			     Application.platform == RuntimePlatform.WindowsEditor);
	}
	
	public static void Reset()
	{
		// Clears the flag directly, without Resume's calls, so the ball and players are not
		// switched back here.
		_isPause = false;
		
		startGame = false;
		playerChangeCount = 0;
		lastPlayerChangeCount = 0;
	}
	
	//-------------------------------------------------------------------------------
	// game mode
	//-------------------------------------------------------------------------------
	
	public static void Pause()
	{
		// Repeated calls are ignored; the ball, CameraController.current and both teams must be
		// assigned before the first call.
		if(_isPause) return;
		
		ball.OnStartReplay();
		CameraController.current.OnStartReplay();
		
		foreach(BasePlayer player in Game.homeTeam.friends)
		{
			player.OnStartReplay();
			// Animations are stopped here, and Resume does not restart them.
			player.mAnimation.Stop();
		}
		foreach(BasePlayer player in Game.awayTeam.friends)
		{
			player.OnStartReplay();
			player.mAnimation.Stop();
		}
		
		_isPause = true;
	}
	
	public static void Resume()
	{
		if(!_isPause) return;
		
		ball.OnStopReplay();
		CameraController.current.OnStopReplay();
		
		foreach(BasePlayer player in Game.homeTeam.friends)
			player.OnStopReplay();
		
		foreach(BasePlayer player in Game.awayTeam.friends)
			player.OnStopReplay();
		
		_isPause = false;
	}
	
	public static void CreateSnowShadow(Vector3 position)
	{
		GameObject shadow = UnityEngine.Object.Instantiate(footShadowPref) as GameObject;		
		// Keeps the given X and Z but always sets the height to 0.025; footShadowPref must be
		// assigned before this is called.
		position.y = 0.025f;
		shadow.transform.position = position;
	}
	
	//-------------------------------------------------------------------------------
	// network
	//-------------------------------------------------------------------------------
	
	public static void ServerStart()
	{
		server = new TCPServer();
		server.Start(port);
		
		serverCmd = new TCPServer();
		// The second server always uses 4425, and ClientStart connects to the same two ports, so
		// both sides need the same port value.
		serverCmd.Start(4425);
	}
	
	public static void ServerStop()
	{
		// Needs ServerStart to have run first, since it calls the servers that method created.
		server.Stop();
		serverCmd.Stop();
	}
	
	public static void ClientStart()
	{
		client = new TCPClient();
		client.Connect(hostIp, port);
		
		clientCmd = new TCPClient();
		clientCmd.Connect(hostIp, 4425);
	}
	
	public static void ClientStop()
	{
		// Needs ClientStart to have run first, since it calls the clients that method created.
		client.Disconnect();
		clientCmd.Disconnect();
	}
	
	//-------------------------------------------------------------------------------
	// class/object references
	//-------------------------------------------------------------------------------
	public static GameController controller;
	public static GameSystem system;
	
	public static BaseBall ball;
	public static GameMode mode;
	
	public static EUMatch match;
	public static EUTeam teamData1;
	public static EUTeam teamData2;
	
	public static BaseTeam myTeam;
	public static BaseTeam rivalTeam;
	public static BaseTeam homeTeam;
	public static BaseTeam awayTeam;
	
	public static bool startGame = false;
	
	/// <summary>
	/// One generator shared by all callers.
	/// </summary>
	public static System.Random random = new System.Random();
	
	//-------------------------------------------------------------------------------
	// variables
	//-------------------------------------------------------------------------------
	
	public static bool isTesting = false;
	
	/// <summary>
	/// Reset sets both counters back to zero.
	/// </summary>
	public static int playerChangeCount = 0;
	public static int lastPlayerChangeCount = 0;
}
