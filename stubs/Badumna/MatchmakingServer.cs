// Stand-in for the Badumna matchmaking server: keeps the matches and relays frames between
// their members over loopback TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Badumna.Match;

namespace Badumna;

public sealed class MatchmakingServer
{
	private readonly TcpListener listener;
	private readonly object gate = new object();
	private readonly List<Client> clients = new List<Client>();
	private readonly Dictionary<int, Room> matches = new Dictionary<int, Room>();
	private int nextId;

	public MatchmakingServer(IPEndPoint endPoint) => listener = new TcpListener(endPoint);

	/// <summary>The port listened on (the real one when constructed with port 0), after Start.</summary>
	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public void Start()
	{
		listener.Start();
		new Thread(AcceptLoop) { IsBackground = true, Name = "Badumna server" }.Start();
	}

	public void Stop()
	{
		listener.Stop();
		lock (gate)
		{
			foreach (Client c in clients)
				c.Link.Close();
		}
	}

	private void AcceptLoop()
	{
		while (true)
		{
			Client c = new Client();
			try
			{
				c.Link = new Link(listener.AcceptSocket());
			}
			catch (Exception)
			{
				return; // Stopped.
			}
			lock (gate)
			{
				c.Id = ++nextId;
				clients.Add(c);
			}
			c.Link.Send(Link.Build(Op.Welcome, w => w.Write(c.Id)));
			new Thread(() => Serve(c)) { IsBackground = true, Name = "Badumna client " + c.Id }.Start();
		}
	}

	private void Serve(Client c)
	{
		BinaryReader r;
		while ((r = c.Link.Receive()) != null)
		{
			lock (gate)
			{
				try
				{
					Handle(c, r);
				}
				catch (IOException)
				{
					// A malformed frame is ignored.
				}
			}
		}
		lock (gate)
		{
			Leave(c);
			clients.Remove(c);
		}
		c.Link.Close();
	}

	private void Handle(Client c, BinaryReader r)
	{
		Op op = (Op)r.ReadByte();
		Room room = c.Room;
		if (op == Op.Login)
			c.Link.Send(Link.Build(Op.LoginOk, w => w.Write(c.Id)));
		else if (op == Op.Leave)
			Leave(c);
		else if (op == Op.Relay && room != null)
		{
			// Target 0: every other member; otherwise the member with that id.
			int target = r.ReadInt32();
			byte[] payload = r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position));
			byte[] frame = Link.Build(Op.Relayed, w => { w.Write(room.Id); w.Write(c.Id); w.Write(payload); });
			foreach (Client m in room.Members)
			{
				if (m != c && (target == 0 || target == m.Id))
					m.Link.Send(frame);
			}
		}
		else if (op == Op.Find)
		{
			int request = r.ReadInt32(), group = r.ReadInt32();
			List<Room> open = new List<Room>(matches.Values).FindAll(m => m.Group == group && m.Members.Count < m.MaxPlayers);
			c.Link.Send(Link.Build(Op.FindResult, w =>
			{
				w.Write(request);
				w.Write(open.Count);
				foreach (Room m in open)
				{
					w.Write(m.Id);
					w.Write(m.Group);
					w.Write(m.Name);
					w.Write(m.MaxPlayers);
					w.Write(m.MaxPlayers - m.Members.Count);
				}
			}));
		}
		else if (op == Op.Create || op == Op.Join)
		{
			Leave(c);
			int request = r.ReadInt32();
			if (op == Op.Create)
			{
				room = new Room { Id = ++nextId, Group = r.ReadInt32(), Name = r.ReadString(), MaxPlayers = Math.Max(1, r.ReadInt32()), Host = c };
				matches[room.Id] = room;
			}
			else
				matches.TryGetValue(r.ReadInt32(), out room);
			MatchError error = room == null ? MatchError.MatchNotFound : room.Members.Count >= room.MaxPlayers ? MatchError.MatchFull : MatchError.Success;
			if (error != MatchError.Success)
				c.Link.Send(Link.Build(Op.JoinFailed, w => { w.Write(request); w.Write((byte)error); }));
			else
				Enter(c, room, request, r.ReadString());
		}
	}

	private void Enter(Client c, Room room, int request, string playerName)
	{
		c.Name = playerName;
		c.Room = room;
		room.Members.Add(c);
		c.Link.Send(Link.Build(Op.Joined, w =>
		{
			w.Write(request);
			w.Write(room.Id);
			w.Write(room.Host.Id);
			w.Write(room.Members.Count);
			foreach (Client m in room.Members)
			{
				w.Write(m.Id);
				w.Write(m.Name);
			}
		}));
		Broadcast(room, Link.Build(Op.MemberAdded, w => { w.Write(room.Id); w.Write(c.Id); w.Write(c.Name); }), c);
	}

	/// <summary>Takes the client out of its match; when the host leaves the match ends for all.</summary>
	private void Leave(Client c)
	{
		Room room = c.Room;
		if (room == null)
			return;
		c.Room = null;
		room.Members.Remove(c);
		if (room.Host != c)
		{
			Broadcast(room, Link.Build(Op.MemberRemoved, w => { w.Write(room.Id); w.Write(c.Id); w.Write(c.Name); }), null);
			return;
		}
		matches.Remove(room.Id);
		Broadcast(room, Link.Build(Op.Terminated, w => { w.Write(room.Id); w.Write((byte)MatchError.HostLeft); }), null);
		room.Members.ForEach(m => m.Room = null);
		room.Members.Clear();
	}

	private static void Broadcast(Room room, byte[] frame, Client except)
	{
		foreach (Client m in room.Members)
		{
			if (m != except)
				m.Link.Send(frame);
		}
	}

	private sealed class Client
	{
		public int Id;
		public Link Link;
		public string Name;
		public Room Room;
	}

	private sealed class Room
	{
		public int Id;
		public int Group;
		public string Name;
		public int MaxPlayers;
		public Client Host;
		public readonly List<Client> Members = new List<Client>();
	}
}
