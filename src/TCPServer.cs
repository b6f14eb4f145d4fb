/*
 * Multi-client TCP server. A listener thread accepts sockets and wraps each in an IOHandler with
 * its own thread, stored under a rising id in a sorted list guarded by syncObject. Each handler
 * fires OnConnect once, then calls OnExecute in a tight loop while connected, routing exceptions
 * to OnError. When its socket drops, it removes itself and fires OnDisconnect. Stop halts the
 * listener, closes every handler and resets the id counter.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;

public class TCPServer
{
    // Setting
    public int clientTimeout = 120;
    public Encoding defaultEncoding = Encoding.ASCII;
    public ThreadPriority threadPriority = ThreadPriority.Normal;

    // Fields and Properties
    private int _port;
    private bool _active;
    private object _syncObject;
    private int _lastHandlerId;
    private float _serverTime;
    private TcpListener _listener;
    private Thread _listenerThread;
    private SortedList<int, IOHandler> _handlers;

    public int port { get { return _port; } }
    public bool active { get { return _active; } }
    public object syncObject { get { return _syncObject; } }
    public float serverTime { get { return _serverTime; } }
    public IList<IOHandler> connections { get { return _handlers.Values; } }

    // Event
    public TCPSocketEvent OnConnect;
    public TCPSocketEvent OnDisconnect;
    public TCPSocketEvent OnExecute;
    public TCPSocketErrorEvent OnError;
    

    // Method       
    public TCPServer()
    {
        _active = false;
        _lastHandlerId = 0;
        _syncObject = new object();
        _handlers = new SortedList<int, IOHandler>();
    }

    public void Start(int port)
    {
        // Restarting first stops any running listener and its handlers.
        Stop();

        _active = true;
        _port = port;
        _serverTime = 0;


        try
        {
            _listener = new TcpListener(IPAddress.Any, port);
            _listener.Start();

            _listenerThread = new Thread(new ThreadStart(ListenLoop));
            _listenerThread.Priority = this.threadPriority;
            _listenerThread.Start();
        }
        catch (Exception e)
        {
            _active = false;
            throw e;
        }
    }

    public void Stop()
    {
        if (!_active) return;
        _active = false;

        try
        {
            _listener.Stop();
        }
        catch
        {
        }
        try
        {
            // Waits only 100 ms for the thread. Stopping the listener makes a blocked AcceptSocket
            // throw, and the loop then exits because _active is false.
            _listenerThread.Join(100);
            _listenerThread = null;
        }
        catch
        {

        }

        lock (_syncObject)
        {
            for (int i = 0; i < _handlers.Values.Count; i++)
                _handlers.Values[i].Close(true);

            // Ids restart at zero after a stop, so they are unique only within one run.
            _lastHandlerId = 0;
            _handlers.Clear();
        }
    }

    public void ListenLoop()
    {
        while (_active)
        {
            try
            {
                // AcceptSocket blocks until a client arrives; errors are swallowed and the loop
                // retries while _active is set.
                Socket socket = _listener.AcceptSocket();
                if (socket.Connected) MakeNewConnection(socket);
            }
            catch
            {
                // Listener Error
            }
        }
    }

    private void MakeNewConnection(Socket socket)
    {
        IOHandler handler;
        // The id is taken and incremented under the lock so handler threads removing themselves
        // cannot race the insertion.
        lock (_syncObject)
        {
            handler = new IOHandler(this, socket, _lastHandlerId);
            _handlers.Add(_lastHandlerId, handler);
            _lastHandlerId++;
        }

        handler.Run();
    }

    public void DoConnect(IOHandler handler)
    {
        if (OnConnect != null) OnConnect(handler);
    }

    public void DoDisconnect(IOHandler handler)
    {
        lock (_syncObject)
        {
            if (_handlers.ContainsKey(handler.socketId))
                _handlers.Remove(handler.socketId);
        }

        // OnDisconnect is suppressed while the server is stopping, since Stop clears _active
        // first.
        if (_active && OnDisconnect != null) OnDisconnect(handler);
    }

    public void DoError(IOHandler handler, Exception e)
    {
        if (OnError != null) OnError(handler, e);
    }

    public void DoExecute(IOHandler handler)
    {
        // With no OnExecute handler, each connection thread sleeps a millisecond per pass instead
        // of spinning.
        if (OnExecute != null) OnExecute(handler);
        else Thread.Sleep(1);
    }
}

/// <summary>
/// Per-connection worker that owns the accepted socket, a SocketManager using the server's
/// encoding, and a thread running ExecuteLoop. The data and list fields are free slots for callers
/// to attach state.
/// </summary>
public class IOHandler
{
    private int _socketId;
    private bool _active;
    private Thread _thread;
    private Socket _socket;
    private TCPServer _server;
    private SocketManager _manager;
    private string _ipAddress;
    private float _lastNetworkingTime;

    public object data;
    public List<object> list;

    public IOHandler(TCPServer server, Socket socket, int socketId)
    {
        _socketId = socketId;
        _socket = socket;
        _server = server;
        _active = false;
        _ipAddress = (socket.RemoteEndPoint as IPEndPoint).Address.ToString();

        data = null;
        list = new List<object>();

        _manager = new SocketManager(_socket);
        _manager.defaultEncoding = server.defaultEncoding;
    }

    // Properties
    public int socketId { get { return _socketId; } }
    public Socket socket { get { return _socket; } }
    public SocketManager manager { get { return _manager; } }
    public bool Connected { get { return _active; } }
    public string ipAddress { get { return _ipAddress; } }
    public float LastNetworkingTime { get { return _lastNetworkingTime; } }
    public TCPServer Server { get { return _server; } }

    // Method
    public void Run()
    {
        // A second Run on an active handler does nothing, so one connection never gets two
        // threads.
        if (_active) return;
        UpdateNetworkTime();

        _active = true;

        _thread = new Thread(new ThreadStart(ExecuteLoop));
        _thread.Priority = _server.threadPriority;
        _thread.Start();
    }

    public void Close(bool terminateThread)
    {
        try
        {
            // _active is cleared first so ExecuteLoop leaves its loop even if the shutdown throws.
            _active = false;
            _socket.Shutdown(SocketShutdown.Both);
            _socket.Close();
        }
        catch { }

        if (terminateThread)
        {
            try
            {
                _thread.Join(100);
                _thread = null;
            }
            catch { }
        }
    }

    private void UpdateNetworkTime()
    {
        _lastNetworkingTime = _server.serverTime;
    }

    private void ExecuteLoop()
    {
        try
        {
            _server.DoConnect(this);
        }
        catch
        {
            // A failing OnConnect handler ends the connection only if the socket has also dropped;
            // otherwise execution continues.
            if (!_socket.Connected) _active = false;
        }

        while (_active && _socket.Connected)
        {
            try
            {
                UpdateNetworkTime();
                _server.DoExecute(this);
            }
            catch (Exception e)
            {
                _server.DoError(this, e);
            }
        }

        // When the loop ends because the socket dropped, the handler unregisters only if still
        // active, since a Close from Stop clears _active first. It closes without joining because
        // this code runs on the handler's own thread.
        if (!_socket.Connected)
        {
            if (_active) _server.DoDisconnect(this);
            Close(false);
        }
    }
}
