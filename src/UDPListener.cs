/*
 * Console program that listens for UDP datagrams on port 11000 from any address. It prints each
 * sender and its ASCII-decoded payload until an exception ends the loop.
 */
using System.Net.Sockets;
using System.Net;
using System;
using System.Text;

public class UDPListener {

    private const int listenPort = 11000;

    public static int Main ()
    {
		bool done = false;

		UdpClient listener = new UdpClient(listenPort);
		IPEndPoint groupEP = new IPEndPoint(IPAddress.Any,listenPort);
		
		try {
            while (!done) 
            {
                Console.WriteLine("Waiting for broadcast");
                byte[] bytes = listener.Receive( ref groupEP);

                Console.WriteLine("Received a broadcast from {0}", groupEP.ToString());
                string dataReceivedString = Encoding.ASCII.GetString(bytes,0,bytes.Length);
				Console.WriteLine("data follows \n{0}\n\n", dataReceivedString );
            }
		}
		catch (Exception e) 
        {
			Console.WriteLine( e.ToString());
		}
		listener.Close();
		// done stays false inside the loop, so leaving it through an exception returns 1.
		return done ? 0 : 1;
    }
	
}
