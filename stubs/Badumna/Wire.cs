// Stand-in for the Badumna network library: length-prefixed binary frames over TCP, shared by
// the client facade and the matchmaking server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Badumna;

/// <summary>Frame kinds; the ones from Chat on travel inside Relay/Relayed frames.</summary>
internal enum Op : byte
{
	Welcome, Login, LoginOk, Create, Join, Joined, JoinFailed, Find, FindResult, Leave,
	MemberAdded, MemberRemoved, Terminated, Relay, Relayed,
	Chat, EntityAdd, EntityProps, EntityRemove, EntityCall, ControllerCall
}

/// <summary>One TCP connection: frames are a 4-byte length followed by the payload.</summary>
internal sealed class Link
{
	private readonly NetworkStream stream;

	public Link(Socket socket)
	{
		Socket = socket;
		socket.NoDelay = true;
		stream = new NetworkStream(socket, false);
	}

	public Socket Socket { get; }
	public Meter In { get; } = new Meter();
	public Meter Out { get; } = new Meter();

	public static byte[] Bytes(Action<BinaryWriter> write)
	{
		using (MemoryStream ms = new MemoryStream())
		using (BinaryWriter w = new BinaryWriter(ms))
		{
			write(w);
			w.Flush();
			return ms.ToArray();
		}
	}

	public static byte[] Build(Op op, Action<BinaryWriter> body) => Bytes(w => { w.Write((byte)op); body?.Invoke(w); });

	/// <summary>Sends one frame; returns false when the connection is gone.</summary>
	public bool Send(byte[] payload)
	{
		byte[] frame = new byte[payload.Length + 4];
		BitConverter.TryWriteBytes(frame, payload.Length);
		payload.CopyTo(frame, 4);
		try
		{
			lock (stream)
				stream.Write(frame, 0, frame.Length);
		}
		catch (Exception)
		{
			return false;
		}
		Out.Add(frame.Length);
		return true;
	}

	/// <summary>Blocks for the next frame; null when the connection is closed or broken.</summary>
	public BinaryReader Receive()
	{
		try
		{
			byte[] header = new byte[4];
			stream.ReadExactly(header, 0, 4);
			byte[] payload = new byte[BitConverter.ToInt32(header, 0)];
			stream.ReadExactly(payload, 0, payload.Length);
			In.Add(payload.Length + 4);
			return payload.Length > 0 ? new BinaryReader(new MemoryStream(payload)) : null;
		}
		catch (Exception)
		{
			return null;
		}
	}

	public void Close()
	{
		try
		{
			Socket.Shutdown(SocketShutdown.Both);
		}
		catch (Exception)
		{
			// Already disconnected.
		}
		Socket.Close();
	}
}

/// <summary>Counts the bytes that went through in the last second of wall-clock time.</summary>
internal sealed class Meter
{
	private readonly Queue<(long Time, int Bytes)> samples = new Queue<(long Time, int Bytes)>();
	private long total;

	public void Add(int bytes)
	{
		lock (samples)
		{
			samples.Enqueue((Trim(), bytes));
			total += bytes;
		}
	}

	public double Rate
	{
		get
		{
			lock (samples)
			{
				Trim();
				return total;
			}
		}
	}

	private long Trim()
	{
		long now = Environment.TickCount64;
		while (samples.Count > 0 && now - samples.Peek().Time >= 1000)
			total -= samples.Dequeue().Bytes;
		return now;
	}
}
