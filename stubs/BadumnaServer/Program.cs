// Stand-in for the Badumna matchmaking server executable: runs the server on the loopback
// address and port given by BADUMNA_SERVER ("host:port", default 127.0.0.1:21260).
using System;
using System.Net;
using System.Threading;
using Badumna;

public static class Program
{
	public static void Main()
	{
		string address = Environment.GetEnvironmentVariable("BADUMNA_SERVER");
		address = string.IsNullOrWhiteSpace(address) ? "127.0.0.1:21260" : address.Trim();
		int colon = address.LastIndexOf(':');
		IPAddress ip;
		if (!IPAddress.TryParse(address.Substring(0, colon).Trim('[', ']'), out ip))
		{
			ip = IPAddress.Loopback;
		}
		MatchmakingServer server = new MatchmakingServer(new IPEndPoint(ip, int.Parse(address.Substring(colon + 1))));
		server.Start();
		Console.WriteLine("Badumna matchmaking server listening on " + ip + ":" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
