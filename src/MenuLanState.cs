/*
 * Finds a LAN opponent: when shown, it runs a TCP listener on port 4420 and ten background threads
 * that probe the other addresses of the local /24 subnet on the same port. Both directions
 * exchange a '$'-separated record of IP, listener start tick, team id and engine mode. The first
 * record with a different start tick, from either the listener or a scanner, is stored under a
 * lock and sets _gameStart. Update, on the main thread, then stops the scan, sets the rival and
 * picks roles. The side whose listener started later becomes the client and adopts the host's
 * engine, and after three seconds both pass to the match screen.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Timers;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Bitverse.Unity.Gui;

public class MenuLanState : BaseGUIMenu
{
    public static MenuLanState current;
    public BitControl btn_cancel;
    TCPServer _server = null;
    /// <summary>
    /// Environment.TickCount when scanning began. It is sent to peers, used to drop records
    /// carrying this scan's own tick, and compared to pick roles.
    /// </summary>
    int _listenerStartTime;
    bool _listenerActive;
    /// <summary>
    /// Set by DoStartGame on a scanner or listener thread and read by Update on the main thread.
    /// </summary>
    bool _gameStart;
    /// <summary>
    /// The accepted peer record, in the form ip$tick$teamId$engine.
    /// </summary>
    string _gameData = null;

    List<Thread> _threads;


    #region Construct / Destroy

    protected override void OnAwake()
    {
        current = this;
        btn_cancel.MouseClick += new MouseClickEventHandler(Cancel_Click);
    }

    #endregion


    #region Internal Methods

    protected override void OnShow()
    {
        Menu.current.SetHeader("MULTI PLAYER", string.Empty);
        Menu.current.SetInfo("NETWORK SCANNING");
        btn_cancel.Visible = true;

        // The left side shows the user's team; the rival's side stays hidden until a match is
        // found.
        control.FindControl("logo 1").Image = User.team.logo;
        control.FindControl("team 1").Text = User.team.ad;
        control.FindControl("status").Text = "Waiting";
        control.FindControl("info").Text = "?";
        control.FindControl("info").Visible = true;
        control.FindControl("logo 2").Visible = false;
        control.FindControl("team 2").Visible = false;

        StartListener();
    }

    #endregion


    #region Private Methods

    private void Cancel_Click(object sender, MouseEventArgs e)
    {
        // Update may already have stopped the scan, which clears _listenerActive, so the listener
        // is not stopped twice.
        if (_listenerActive)
        {
            StopListener();
        }

        Menu.Pass(this, MenuMultiPlayer.current);
    }

    void OnApplicationQuit()
    {
        // Ends a running scan on quit, so the scanner threads see _listenerActive false and leave
        // their loops.
        if (_listenerActive)
        {
            StopListener();
        }
    }

    private string GetMyIPAddress()
    {

        // Returns the first IPv4 address of this host, or an empty string if it has none.
        IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }


        return string.Empty;

    }

    /// <summary>
    /// Builds prefix.start through prefix.end in the caller's /24, skipping the caller's own last
    /// octet. With an own octet of 30, the range 26..50 yields 24 entries: 26–29 and 31–50. Input
    /// without four dot parts, such as an empty string, yields an empty list.
    /// </summary>
    private List<string> MakeIPAddressList(string original,int start,int end)
    {
        List<string> lst = new List<string>();
        
        string[] ipParts = original.Split('.');
        if (ipParts.Length < 4) return lst;
        string prefix = ipParts[0] + "." + ipParts[1] + "." + ipParts[2] + ".";

        for (int lastOctet = start; lastOctet <= end; lastOctet++)
        {
            if (lastOctet.ToString() != ipParts[3])
            {
                lst.Add(prefix + lastOctet.ToString());
            }
        }

        return lst;
    }

    /// <summary>
    /// Sends one request and reads one reply. Any exception disconnects and returns false, leaving
    /// the response empty.
    /// </summary>
    private bool TryConnectHost(string host,int port,int timeout,string request,out string response)
    {

        response = string.Empty;

        TCPClient client = new TCPClient();
        
        bool success = false;

        try
        {
            client.Connect(host, port, timeout);

            client.manager.WriteString(request);
            response = client.manager.ReadString();

            client.Disconnect();

            success = true;

        }
        catch
        {
            client.Disconnect();
        }

        return success;
    
    }

    #region Thread Methods

    private void StartListener()
    {

        UnityEngine.Debug.Log("Start Listener");


        // These are reset before the threads start, so each scan runs until a new match or a
        // cancel.
        _gameStart = false;
        _listenerActive = true;
        _listenerStartTime = Environment.TickCount;

        _server = new TCPServer();
        _server.Start(4420);
        _server.OnConnect = new TCPSocketEvent(Server_OnConnect);
        
        string myIp = GetMyIPAddress();

        List<List<string>> ipLists = new List<List<string>>();

        // Ten slices of the last octet, one per thread, with 25 values each except the final
        // 226–255 slice, which has 30.
        ipLists.Add(MakeIPAddressList(myIp, 1, 25));
        ipLists.Add(MakeIPAddressList(myIp, 26, 50));
        ipLists.Add(MakeIPAddressList(myIp, 51, 75));
        ipLists.Add(MakeIPAddressList(myIp, 76, 100));
        ipLists.Add(MakeIPAddressList(myIp, 101, 125));
        ipLists.Add(MakeIPAddressList(myIp, 126, 150));
        ipLists.Add(MakeIPAddressList(myIp, 151, 175));
        ipLists.Add(MakeIPAddressList(myIp, 176, 200));
        ipLists.Add(MakeIPAddressList(myIp, 201, 225));
        ipLists.Add(MakeIPAddressList(myIp, 226, 255));

        _threads = new List<Thread>();

        // Each iteration declares its own data array, so every thread's delegate captures a
        // separate slice.
        for (int t = 0; t < 10; t++)
        {
            string[] data = ipLists[t].ToArray();
            Thread thread = new Thread(new ThreadStart(delegate{thread_Loop(data);}));

            thread.Start();
            _threads.Add(thread);
        }
    }

    private void StopListener()
    {
        // Cleared first so the scanner loops end at their next check.
        _listenerActive = false;

        foreach (Thread th in _threads)
        {
            try
            {
                // Waits at most 100 ms per thread, so a thread still inside a connect attempt can
                // outlast this call and exit at its next check.
                th.Join(100);
            }
            catch
            { }
        }

        _threads.Clear();

        _server.Stop();
        
        UnityEngine.Debug.Log("Stop Listener");

    }

    /// <summary>
    /// Runs for each incoming connection. It reads the peer's record, answers with this side's
    /// record, then offers the peer's record to DoStartGame, so both ends see each other's data
    /// from one connection.
    /// </summary>
    private void Server_OnConnect(IOHandler handler)
    {
        string response = handler.manager.ReadString();

        string data = string.Format("{0}${1}${2}${3}", GetMyIPAddress(), _listenerStartTime, User.team.id, Settings.engine);

        handler.manager.WriteString(data);

        DoStartGame(response);
    }

    private void thread_Loop(string[] ipList)
    {

        // Repeats full passes over the slice until a match is found or scanning stops; an empty
        // slice (no IPv4 address) leaves only the listener.
        while (_listenerActive && !_gameStart && ipList.Length > 0)
        {

            // Uses the same record format as Server_OnConnect and is rebuilt at the start of each
            // pass.
            string data = string.Format("{0}${1}${2}${3}", GetMyIPAddress(), _listenerStartTime, User.team.id, Settings.engine);
            string response = string.Empty;

            foreach (string ip in ipList)
            {
                Thread.Sleep(5);

                // A successful probe hands the remote listener's record to DoStartGame for
                // acceptance.
                if (TryConnectHost(ip, 4420, 750, data, out response))
                {
                    DoStartGame(response);
                }

               
                // Checked after every probe, so a match found by any thread, or a cancel, ends
                // this pass early.
                if (!_listenerActive || _gameStart)
                {
                    break;
                }
                UnityEngine.Debug.Log("ip : " + ip);
            }

        }
        


    }

    private void DoStartGame(string data) 
    {
        Thread.Sleep(100);

        if (data == null)
        {
            return;
        }

        string[] cols = data.Split('$');

        int time;
        // Rejects records with fewer than four fields or a non-numeric tick, such as an empty
        // reply.
        if (cols.Length < 4 || !int.TryParse(cols[1], out time))
        {
            return;
        }

        string timeStr = cols[1];

        // The check and the set happen together under the lock, so only the first accepted record
        // is stored. A record carrying this scan's own start tick is skipped.
        lock (this)
        {
            if (!_gameStart && timeStr != _listenerStartTime.ToString())
            {
                _gameStart = true;
                _gameData = data;
            }
        }
    }

    void Update()
    {
        // StopListener clears _listenerActive, so this block runs once per match.
        if (_listenerActive && _gameStart)
        {

            StopListener();

            string[] cols = _gameData.Split('$');

            string ip = cols[0];
            int time = Convert.ToInt32(cols[1]);
            string teamId = cols[2];
            
            Game.port = 4422;
            Game.mode = GameMode.multiPlayer;
            Rival.team = EUTeam.CreateTeam(teamId);

            // A larger own tick means this side started later and joins as client, with the peer
            // as host and team 1; for example, own 5000 against peer 3000 gives client. Otherwise
            // this side hosts and keeps its own engine setting.
            if (_listenerStartTime > time)
            {
                Game.teamData1 = Rival.team;
                Game.teamData2 = User.team;

                Game.hostIp = ip;
                Game.clientIp = GetMyIPAddress();
                Game.network = NetworkMode.client;

                if (cols[3] == "d2")
                {
                    Settings.engine = EngineMode.d2;
                }
                else 
                {
                    Settings.engine = EngineMode.d3;
                }
            }
            else 
            {
                Game.teamData1 = User.team;
                Game.teamData2 = Rival.team;

                Game.hostIp = GetMyIPAddress();
                Game.clientIp = ip;
                Game.network = NetworkMode.server;
            }

            // The mode was just set to multiPlayer, so this starts the server exactly when this
            // side is the server.
            if (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.server)
            {
                Game.ServerStart();
            }

            btn_cancel.Visible = false;
            Menu.current.SetInfo("READY");
            control.FindControl("status").Text = "V";
            control.FindControl("info").Visible = false;
            control.FindControl("logo 2").Visible = true;
            control.FindControl("team 2").Visible = true;
            control.FindControl("logo 2").Image = Rival.team.logo;
            control.FindControl("team 2").Text = Rival.team.ad;
            // StartGame runs after three seconds, leaving the READY view with both teams on
            // screen.
            Invoke("StartGame", 3.0f);

            UnityEngine.Debug.Log("Game starting : " + _gameData);
            
        }
    }

    private void StartGame()
    {
        Menu.Pass(this, MenuMacBaslat.current);
    }
    #endregion


    #endregion
}
