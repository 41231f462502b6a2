// Stand-in for the Badumna network library: matchmaking (create, find, join) and the small
// public match types.
using System;
using System.Collections.Generic;
using System.IO;

namespace Badumna.Match;

public delegate object CreateReplica(Match match, EntitySource source, uint entityType);

public delegate void RemoveReplica(Match match, EntitySource source, object replica);

public enum EntitySource { Peer, Host }

public enum MatchStatus { Connecting, JoinedAsHost, JoinedAsPeer, Terminated }

public enum MatchError { Success, MatchFull, MatchNotFound, HostLeft, ConnectionLost }

public class MatchmakingCriteria
{
	public int PlayerGroup { get; set; }
	public string MatchName { get; set; }
}

public class MatchCapacity
{
	internal MatchCapacity(int numSlots, int emptySlots) => (NumSlots, EmptySlots) = (numSlots, emptySlots);
	public int NumSlots { get; }
	public int EmptySlots { get; }
}

public class MatchmakingResult
{
	internal MatchmakingResult(int id, MatchmakingCriteria criteria, MatchCapacity capacity) => (MatchId, Criteria, Capacity) = (id, criteria, capacity);
	internal int MatchId { get; }
	public MatchmakingCriteria Criteria { get; }
	public MatchCapacity Capacity { get; }
}

public class MatchmakingQueryResult
{
	internal MatchmakingQueryResult(IList<MatchmakingResult> results, MatchError error) => (Results, Error) = (results, error);
	public IList<MatchmakingResult> Results { get; }
	public MatchError Error { get; }
}

public class MatchStatusEventArgs
{
	internal MatchStatusEventArgs(MatchStatus status, MatchError error) => (Status, Error) = (status, error);
	public MatchStatus Status { get; }
	public MatchError Error { get; }
}

public class MatchMembershipEventArgs
{
	internal MatchMembershipEventArgs(MemberIdentity member) => Member = member;
	public MemberIdentity Member { get; }
}

public class MatchChatEventArgs
{
	internal MatchChatEventArgs(string message) => Message = message;
	public string Message { get; }
}

/// <summary>A match member; identities are equal when they have the same server-assigned id.</summary>
public class MemberIdentity
{
	internal MemberIdentity(int id, string name) => (Id, Name) = (id, name);
	internal int Id { get; }
	public string Name { get; }
	public override bool Equals(object obj) => obj is MemberIdentity other && other.Id == Id;
	public override int GetHashCode() => Id;
	public override string ToString() => Name;
	public static bool operator ==(MemberIdentity a, MemberIdentity b) => a is null ? b is null : a.Equals(b);
	public static bool operator !=(MemberIdentity a, MemberIdentity b) => !(a == b);
}

public class MatchFacade
{
	private readonly Facade net;
	private readonly Dictionary<int, Action<MatchmakingQueryResult>> finds = new Dictionary<int, Action<MatchmakingQueryResult>>();
	private int nextRequest;

	internal MatchFacade(Facade net) => this.net = net;

	/// <summary>The match this peer is in or joining (game thread only).</summary>
	internal Match Current { get; set; }

	public Match<T> CreateMatch<T>(T controller, MatchmakingCriteria criteria, int maxPlayers, string playerName, CreateReplica createReplica, RemoveReplica removeReplica)
	{
		return Start(new Match<T>(net, controller, playerName, createReplica, removeReplica), Op.Create, w =>
		{
			w.Write(criteria.PlayerGroup);
			w.Write(criteria.MatchName ?? string.Empty);
			w.Write(maxPlayers);
		});
	}

	public Match<T> JoinMatch<T>(T controller, MatchmakingResult match, string playerName, CreateReplica createReplica, RemoveReplica removeReplica)
	{
		return Start(new Match<T>(net, controller, playerName, createReplica, removeReplica), Op.Join, w => w.Write(match == null ? 0 : match.MatchId));
	}

	public void FindMatches(MatchmakingCriteria criteria, Action<MatchmakingQueryResult> onCompletion)
	{
		int request = ++nextRequest;
		finds[request] = onCompletion;
		if (!net.Send(Link.Build(Op.Find, w => { w.Write(request); w.Write(criteria.PlayerGroup); })))
			net.Enqueue(() => Complete(request, new List<MatchmakingResult>(), MatchError.ConnectionLost));
	}

	private Match<T> Start<T>(Match<T> match, Op op, Action<BinaryWriter> body)
	{
		Current?.Leave();
		Current = match;
		match.Request = ++nextRequest;
		if (!net.Send(Link.Build(op, w => { w.Write(match.Request); body(w); w.Write(match.MemberIdentity.Name); })))
			net.Enqueue(() => match.End(MatchError.ConnectionLost));
		return match;
	}

	internal void SendUpdates() => Current?.SendUpdates();

	internal bool ConnectionLost()
	{
		foreach (int request in new List<int>(finds.Keys))
			Complete(request, new List<MatchmakingResult>(), MatchError.ConnectionLost);
		return Current != null && Current.End(MatchError.ConnectionLost);
	}

	private bool Complete(int request, IList<MatchmakingResult> results, MatchError error)
	{
		Action<MatchmakingQueryResult> callback;
		if (finds.Remove(request, out callback))
			callback?.Invoke(new MatchmakingQueryResult(results, error));
		return false;
	}

	private Match Pending(int request)
	{
		Match m = Current;
		return m != null && m.Request == request && m.Status == MatchStatus.Connecting ? m : null;
	}

	private Func<bool> For(int matchId, Func<Match, bool> action)
	{
		return () => Current != null && Current.Id == matchId && Current.Live && action(Current);
	}

	/// <summary>Turns a server frame into queued work (called on the reader thread).</summary>
	internal void Receive(Op op, BinaryReader r)
	{
		int id = r.ReadInt32();
		if (op == Op.Joined)
		{
			int matchId = r.ReadInt32(), host = r.ReadInt32();
			List<Func<bool>> items = new List<Func<bool>> { () => Pending(id)?.Joined(matchId, host) ?? false };
			for (int i = r.ReadInt32(); i > 0; i--)
			{
				MemberIdentity member = new MemberIdentity(r.ReadInt32(), r.ReadString());
				items.Add(For(matchId, m => m.AddMember(member)));
			}
			net.Enqueue(items.ToArray());
		}
		else if (op == Op.JoinFailed)
		{
			MatchError error = (MatchError)r.ReadByte();
			net.Enqueue(() => Pending(id)?.End(error) ?? false);
		}
		else if (op == Op.FindResult)
		{
			List<MatchmakingResult> results = new List<MatchmakingResult>();
			for (int i = r.ReadInt32(); i > 0; i--)
			{
				int matchId = r.ReadInt32();
				MatchmakingCriteria criteria = new MatchmakingCriteria { PlayerGroup = r.ReadInt32(), MatchName = r.ReadString() };
				results.Add(new MatchmakingResult(matchId, criteria, new MatchCapacity(r.ReadInt32(), r.ReadInt32())));
			}
			net.Enqueue(() => Complete(id, results, MatchError.Success));
		}
		else if (op == Op.MemberAdded || op == Op.MemberRemoved)
		{
			MemberIdentity member = new MemberIdentity(r.ReadInt32(), r.ReadString());
			net.Enqueue(For(id, m => op == Op.MemberAdded ? m.AddMember(member) : m.RemoveMember(member)));
		}
		else if (op == Op.Terminated)
		{
			MatchError error = (MatchError)r.ReadByte();
			net.Enqueue(For(id, m => m.End(error)));
		}
		else if (op == Op.Relayed)
		{
			int from = r.ReadInt32();
			net.Enqueue(For(id, m => m.Receive(from, r)));
		}
	}
}
