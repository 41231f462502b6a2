// Stand-in for the Badumna network library: the network facade (server connection, login, event
// queue drained by ProcessNetworkState, traffic meters).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using Badumna.Autoreplication;
using Badumna.Autoreplication.Serialization;
using Badumna.Match;

namespace Badumna;

internal sealed class Facade : INetworkFacade
{
	private readonly Link link;
	private readonly Queue<Func<bool>> queue = new Queue<Func<bool>>();
	private readonly ManualResetEventSlim loginAck = new ManualResetEventSlim();
	private volatile bool closing;
	private volatile bool dropped;

	private Facade(Link link, int id)
	{
		this.link = link;
		Id = id;
		Match = new MatchFacade(this);
		new Thread(ReadLoop) { IsBackground = true, Name = "Badumna reader" }.Start();
	}

	/// <summary>The server-assigned id of this connection (and of its match member).</summary>
	internal int Id { get; }

	public bool IsLoggedIn { get; private set; }
	public double InboundBytesPerSecond => link.In.Rate;
	public double OutboundBytesPerSecond => link.Out.Rate;
	public TypeRegistry TypeRegistry { get; } = new TypeRegistry();
	public RPCManager RPCManager { get; } = new RPCManager();
	public MatchFacade Match { get; }

	public event Action AddressChangedEvent;

	/// <summary>Connects and waits for the server's welcome, at most about two seconds in all.</summary>
	internal static Facade Connect(string address)
	{
		Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
		long deadline = Environment.TickCount64 + 2000;
		try
		{
			int colon = address.LastIndexOf(':');
			if (!socket.ConnectAsync(address.Substring(0, colon).Trim('[', ']'), int.Parse(address.Substring(colon + 1))).Wait(2000))
				throw new TimeoutException("Connection timed out");
			socket.ReceiveTimeout = (int)Math.Max(1, deadline - Environment.TickCount64);
			Link link = new Link(socket);
			BinaryReader r = link.Receive();
			if (r == null || (Op)r.ReadByte() != Op.Welcome)
				throw new IOException("The server did not answer");
			socket.ReceiveTimeout = 0;
			return new Facade(link, r.ReadInt32());
		}
		catch (Exception e)
		{
			socket.Dispose();
			Exception cause = e is AggregateException ? e.InnerException : e;
			throw new InvalidOperationException("No Badumna server answers at " + address + ": " + cause.Message, cause);
		}
	}

	public bool Login(string characterName, string keyPairXml)
	{
		try
		{
			using (RSA rsa = RSA.Create())
			{
				rsa.FromXmlString(keyPairXml);
				rsa.ExportParameters(true); // Throws unless it is a private key.
			}
		}
		catch (Exception)
		{
			return false;
		}
		loginAck.Reset();
		IsLoggedIn = !string.IsNullOrEmpty(characterName) && Send(Link.Build(Op.Login, w => w.Write(characterName))) && loginAck.Wait(5000);
		return IsLoggedIn;
	}

	public void Shutdown()
	{
		closing = true;
		IsLoggedIn = false;
		link.Close();
	}

	public void RegisterEntityDetails(float areaOfInterestRadius, float maxVelocity)
	{
	}

	/// <summary>
	/// Raises the queued events on the calling thread, stopping after a match status change,
	/// then sends the changed properties of the entities this peer owns.
	/// </summary>
	public void ProcessNetworkState()
	{
		while (true)
		{
			Func<bool> item;
			lock (queue)
			{
				if (!queue.TryDequeue(out item))
					break;
			}
			if (item())
				break;
		}
		Match.SendUpdates();
	}

	/// <summary>Queues work for ProcessNetworkState; an item returns true when it raised a status change.</summary>
	internal void Enqueue(params Func<bool>[] items)
	{
		lock (queue)
		{
			foreach (Func<bool> item in items)
				queue.Enqueue(item);
		}
	}

	internal bool Send(byte[] payload) => !closing && !dropped && link.Send(payload);

	private void ReadLoop()
	{
		BinaryReader r;
		while ((r = link.Receive()) != null)
		{
			Op op = (Op)r.ReadByte();
			if (op == Op.LoginOk)
				loginAck.Set();
			else
				Match.Receive(op, r);
		}
		dropped = true;
		if (!closing)
		{
			Enqueue(Match.ConnectionLost, () =>
			{
				IsLoggedIn = false;
				AddressChangedEvent?.Invoke();
				return false;
			});
		}
	}
}
