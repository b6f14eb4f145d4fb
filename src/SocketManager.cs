/*
 * Wraps a connected socket with blocking helpers. Raw buffers are sent and received in loops that
 * continue until every byte has moved. Length-prefixed byte arrays and strings are built on those
 * loops, and line-based text is read one byte at a time. The socket's own timeouts are set to
 * infinite; instead, each loop throws once readTimeout or writeTimeout milliseconds pass without
 * progress.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using System.Threading;

public class SocketManager
{
    private Socket _socket;
    public int writeTimeout = 4000;
    public int readTimeout = 4000;
    public Encoding defaultEncoding = Encoding.ASCII;

    public SocketManager(Socket socket)
    {
        _socket = socket;
        _socket.NoDelay = true; // disable the Nagle Algorithm
        _socket.SendTimeout = -1; // infinite
        _socket.ReceiveTimeout = -1; // infinite
        _socket.SendBufferSize = 8192;
        _socket.ReceiveBufferSize = 8192;
    }

    private void WriteBuffer(Byte[] buffer)
    {
        if (buffer == null || buffer.Length < 1) return;

        int bytesSent = 0;
        int totalSent = 0;
        int bufferLength = buffer.Length;
        int lastProgressTime = Environment.TickCount;

        while (true)
        {
            // The timeout counts from the last send that moved bytes, not from the start of the
            // call, so a slow but steady transfer never times out.
            if (Environment.TickCount > lastProgressTime + this.writeTimeout) throw new Exception("Write Timeout");

            try
            {
                bytesSent = _socket.Send(buffer, totalSent, bufferLength - totalSent, SocketFlags.None);
                totalSent = totalSent + bytesSent;
                if (totalSent >= bufferLength) break;
                if (bytesSent > 0) lastProgressTime = Environment.TickCount;
            }
            catch (SocketException e)
            {
                SocketError se = e.SocketErrorCode;
                // These errors mean the socket cannot take data for the moment, so the loop waits
                // a millisecond and retries instead of failing.
                if (se == SocketError.WouldBlock || se == SocketError.IOPending || se == SocketError.NoBufferSpaceAvailable)
                    Thread.Sleep(1);
                else
                    throw e;
            }
        }
    }

    private Byte[] ReadBuffer(int size)
    {
        if (size < 1) return new Byte[0];

        int bytesRead = 0;
        int totalRead = 0;
        int bufferLength = size;
        int lastProgressTime = Environment.TickCount;

        // The buffer starts at no more than one receive-buffer size and doubles as it fills,
        // capped at the requested size. With size 20000 and an 8192 receive buffer it grows 8192,
        // 16384, then 20000.
        byte[] buffer = new byte[Math.Min(bufferLength, Math.Max(_socket.ReceiveBufferSize, 1))];

        while (true)
        {
            if (Environment.TickCount > lastProgressTime + this.readTimeout) throw new Exception("Read Timeout");

            try
            {
                if (totalRead >= buffer.Length)
                    Array.Resize(ref buffer, (int)Math.Min((long)bufferLength, (long)buffer.Length * 2));
                bytesRead = _socket.Receive(buffer, totalRead, buffer.Length - totalRead, SocketFlags.None);
                totalRead = totalRead + bytesRead;
                if (totalRead >= bufferLength) break;
                if (bytesRead > 0) lastProgressTime = Environment.TickCount;
            }
            catch (SocketException e)
            {
                SocketError se = e.SocketErrorCode;
                if (se == SocketError.WouldBlock || se == SocketError.IOPending || se == SocketError.NoBufferSpaceAvailable)
                    Thread.Sleep(1);
                else
                    throw e;
            }
        }

        return buffer;
    }

    public void WriteBytes(Byte[] bytes)
    {
        // The length goes first as a four-byte Int32 in the machine's byte order, which is what
        // ReadBytes expects.
        WriteBuffer(BitConverter.GetBytes(bytes.Length));
        if (bytes.Length < 1) return;
        WriteBuffer(bytes);
    }

    public Byte[] ReadBytes()
    {
        int length = BitConverter.ToInt32(ReadBuffer(4), 0);
        // A zero or negative length returns an empty array without reading further.
        if (length < 1) return new Byte[0];
        return ReadBuffer(length);
    }

    public void WriteString(string value)
    {
        WriteBytes(this.defaultEncoding.GetBytes(value));
    }

    public string ReadString()
    {
        Byte[] bytes = ReadBytes();
        if (bytes.Length < 1) return String.Empty;
        return this.defaultEncoding.GetString(bytes);
    }

    public void WriteLn(string value, char TermChar = '\n')
    {
        // No length prefix is written here; the terminator alone marks the end for ReadLn.
        WriteBuffer(this.defaultEncoding.GetBytes(value + TermChar));
    }

    public string ReadLn(char TermChar = '\n')
    {
        int bytesRead = 0;
        Byte[] buffer = new Byte[1];
        List<Byte> data = new List<Byte>();

        // Reads one byte at a time until the terminator arrives or Receive returns zero, with no
        // timeout loop. The terminator is consumed but not returned, and carriage returns are
        // trimmed from both ends so CRLF lines also work.
        bytesRead = _socket.Receive(buffer, 0, 1, SocketFlags.None);

        while (bytesRead > 0 && buffer[0] != TermChar)
        {
            data.Add(buffer[0]);
            bytesRead = _socket.Receive(buffer, 0, 1, SocketFlags.None);
        }

        if (data.Count < 1) return String.Empty;

        return this.defaultEncoding.GetString(data.ToArray()).Trim('\r');
    }
}
