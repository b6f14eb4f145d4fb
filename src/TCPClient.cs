/*
 * TCP client that owns one socket and its SocketManager, with a blocking Connect and a Connect
 * bounded by a timeout. The timed version starts an asynchronous connect and waits on a
 * ManualResetEvent that ConnectCallback sets. It then reads the success flag and the captured
 * exception the callback left behind. Both versions disconnect any earlier connection first and
 * fire OnConnect only after the manager exists.
 */
using System;
using System.Threading;
using System.Net.Sockets;

public class TCPClient
{
    private int _port;
    private string _host;
    private Socket _socket;
    private SocketManager _manager;

    public TCPClientEvent OnConnect;
    public TCPClientEvent OnDisconnect;
    private bool _isConnectionSuccessful = false;
    private Exception _socketexception;
    private ManualResetEvent _timeoutObject;

    public TCPClient()
    {
        _socket = null;
        _manager = null;

        OnConnect = null;
        OnDisconnect = null;
    }

    public int port { get { return _port; } }
    public string host { get { return _host; } }
    public Socket socket { get { return _socket; } }
    public SocketManager manager { get { return _manager; } }
    /// <summary>
    /// True only while a socket exists and reports itself connected.
    /// </summary>
    public bool isConnected { get { return _socket != null && _socket.Connected; } }

    public void Connect(string host, int port)
    {
        Disconnect();

        _port = port;
        _host = host;

        try
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.Connect(_host, _port);
            _manager = new SocketManager(_socket);
        }
        catch (SocketException e)
        {
            // The socket is closed before rethrowing so a failed connect does not leave it open.
            _socket.Close();
            throw e;
        }

        if (OnConnect != null) OnConnect();
    }

    public void Connect(string host, int port, int timeout)
    {
        Disconnect();

        _port = port;
        _host = host;
        
        _timeoutObject = new ManualResetEvent(false);
        _timeoutObject.Reset();

        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        _socket.BeginConnect(_host, _port, new AsyncCallback(ConnectCallback), _socket);

        // WaitOne returns false when the timeout passes before the callback signals; true means
        // the callback ran and left its result in the fields.
        if (_timeoutObject.WaitOne(timeout,false))
        {
            if (!_isConnectionSuccessful)
            {
                _socket.Close();
                throw _socketexception;
            }
            else
            {
                _manager = new SocketManager(_socket);
                if (OnConnect != null) OnConnect();
            }
        }
        else
        {
            _socket.Close();
            throw new TimeoutException("Connection timeout");
        }
    }

    private void ConnectCallback(IAsyncResult asyncresult)
    {
        // A timed-out connect that ends after a new one started leaves the new one's result alone.
        if (asyncresult.AsyncState != _socket) return;

        try
        {
            _isConnectionSuccessful = false;
            Socket socket = asyncresult.AsyncState as Socket;

            if (socket != null)
            {
                socket.EndConnect(asyncresult);
                _isConnectionSuccessful = true;
            }
        }
        catch (Exception socketException)
        {
            _isConnectionSuccessful = false;
            _socketexception = socketException;
        }
        finally
        {
            // Signalling in finally wakes the waiting Connect whether EndConnect succeeded or
            // threw.
            _timeoutObject.Set();
        }
    }

    public void Disconnect()
    {
        // Does nothing when not connected, so OnDisconnect fires only for a connection that was
        // up; shutdown and close errors are ignored.
        if (!isConnected) return;

        try
        {
            _socket.Shutdown(SocketShutdown.Both);
            _socket.Close();
        }
        catch
        {
        }

        if (OnDisconnect != null) OnDisconnect();
    }
}
