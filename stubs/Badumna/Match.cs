// Stand-in for the Badumna network library: a match (membership, chat, entity replication and
// remote method calls, all relayed through the matchmaking server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Badumna.Autoreplication;

namespace Badumna.Match;

public class Match
{
	private readonly Facade net;
	private readonly object controller;
	private readonly CreateReplica createReplica;
	private readonly RemoveReplica removeReplica;
	private readonly Dictionary<object, Entity> owned = new Dictionary<object, Entity>(ReferenceEqualityComparer.Instance);
	private readonly Dictionary<object, Entity> replicas = new Dictionary<object, Entity>(ReferenceEqualityComparer.Instance);
	private readonly Dictionary<(int, uint), Entity> entities = new Dictionary<(int, uint), Entity>();
	private uint nextEntity;

	internal Match(Facade net, object controller, string playerName, CreateReplica createReplica, RemoveReplica removeReplica)
	{
		this.net = net;
		this.controller = controller;
		this.createReplica = createReplica;
		this.removeReplica = removeReplica;
		MemberIdentity = new MemberIdentity(net.Id, playerName ?? string.Empty);
	}

	public event GenericEventHandler<Match, MatchStatusEventArgs> StateChanged;
	public event GenericEventHandler<Match, MatchMembershipEventArgs> MemberAdded;
	public event GenericEventHandler<Match, MatchMembershipEventArgs> MemberRemoved;
	public event GenericEventHandler<Match, MatchChatEventArgs> ChatMessageReceived;

	/// <summary>The local member.</summary>
	public MemberIdentity MemberIdentity { get; }

	internal int Request { get; set; }
	internal int Id { get; private set; } = -1;
	internal int HostId { get; private set; }
	internal MatchStatus Status { get; private set; }
	internal bool Live => Status == MatchStatus.JoinedAsHost || Status == MatchStatus.JoinedAsPeer;

	/// <summary>Sends a chat message to the other members.</summary>
	public void Chat(string message)
	{
		if (Live)
			Relay(0, Op.Chat, w => w.Write(message ?? string.Empty));
	}

	public void Leave()
	{
		if (Status == MatchStatus.Terminated)
			return;
		net.Send(Link.Build(Op.Leave, null));
		Drop();
		net.Enqueue(() => RaiseStatus(MatchError.Success));
	}

	public void RegisterEntity(object entity, uint entityType) => Register(entity, entityType, EntitySource.Peer);
	public void UnregisterEntity(object entity) => Unregister(entity);
	public void RegisterHostedEntity(object entity, uint entityType) => Register(entity, entityType, EntitySource.Host);
	public void UnregisterHostedEntity(object entity) => Unregister(entity);

	// The call reaches every other copy of the entity (method.Target): original and replicas.
	public void CallMethodOnReplicas(Action method) => CallReplicas(method);
	public void CallMethodOnReplicas<T1>(Action<T1> method, T1 a1) => CallReplicas(method, a1);
	public void CallMethodOnReplicas<T1, T2>(Action<T1, T2> method, T1 a1, T2 a2) => CallReplicas(method, a1, a2);
	public void CallMethodOnReplicas<T1, T2, T3>(Action<T1, T2, T3> method, T1 a1, T2 a2, T3 a3) => CallReplicas(method, a1, a2, a3);
	public void CallMethodOnReplicas<T1, T2, T3, T4>(Action<T1, T2, T3, T4> method, T1 a1, T2 a2, T3 a3, T4 a4) => CallReplicas(method, a1, a2, a3, a4);
	public void CallMethodOnReplicas<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> method, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5) => CallReplicas(method, a1, a2, a3, a4, a5);

	internal bool Joined(int matchId, int host)
	{
		Id = matchId;
		HostId = host;
		Status = host == MemberIdentity.Id ? MatchStatus.JoinedAsHost : MatchStatus.JoinedAsPeer;
		return RaiseStatus(MatchError.Success);
	}

	internal bool End(MatchError error)
	{
		if (Status == MatchStatus.Terminated)
			return false;
		Drop();
		return RaiseStatus(error);
	}

	private bool RaiseStatus(MatchError error)
	{
		StateChanged?.Invoke(this, new MatchStatusEventArgs(Status, error));
		return true;
	}

	/// <summary>Terminates the match locally, dropping its tables without RemoveReplica calls.</summary>
	private void Drop()
	{
		Status = MatchStatus.Terminated;
		owned.Clear();
		replicas.Clear();
		entities.Clear();
		if (net.Match.Current == this)
			net.Match.Current = null;
	}

	internal bool AddMember(MemberIdentity member)
	{
		if (member.Id != MemberIdentity.Id)
		{
			foreach (Entity e in owned.Values)
				Relay(member.Id, Op.EntityAdd, w => WriteAdd(w, e));
		}
		MemberAdded?.Invoke(this, new MatchMembershipEventArgs(member));
		return false;
	}

	internal bool RemoveMember(MemberIdentity member)
	{
		foreach (Entity e in new List<Entity>(entities.Values))
		{
			if (e.Owner == member.Id && Live)
				RemoveReplicaOf(e);
		}
		MemberRemoved?.Invoke(this, new MatchMembershipEventArgs(member));
		return false;
	}

	/// <summary>Handles a frame relayed from another member (on the game thread).</summary>
	internal bool Receive(int from, BinaryReader r)
	{
		Op op = (Op)r.ReadByte();
		if (op == Op.Chat)
		{
			ChatMessageReceived?.Invoke(this, new MatchChatEventArgs(r.ReadString()));
			return false;
		}
		if (op == Op.ControllerCall)
		{
			Invoke(controller, r);
			return false;
		}
		int owner = op == Op.EntityCall ? r.ReadInt32() : from;
		uint id = r.ReadUInt32();
		Entity e;
		entities.TryGetValue((owner, id), out e);
		if (op == Op.EntityAdd)
		{
			uint type = r.ReadUInt32();
			EntitySource source = (EntitySource)r.ReadByte();
			if (e == null)
			{
				object obj = createReplica?.Invoke(this, source, type);
				if (obj == null || !Live)
					return false;
				e = entities[(owner, id)] = replicas[obj] = new Entity { Owner = owner, Id = id, Type = type, Source = source, Obj = obj };
			}
			Apply(e, r);
		}
		else if (e != null && op == Op.EntityProps)
			Apply(e, r);
		else if (e != null && op == Op.EntityRemove)
			RemoveReplicaOf(e);
		else if (e != null && op == Op.EntityCall)
			Invoke(e.Obj, r);
		return false;
	}

	private void RemoveReplicaOf(Entity e)
	{
		entities.Remove((e.Owner, e.Id));
		replicas.Remove(e.Obj);
		removeReplica?.Invoke(this, e.Source, e.Obj);
	}

	private void Register(object entity, uint type, EntitySource source)
	{
		if (entity == null || Status == MatchStatus.Terminated || owned.ContainsKey(entity))
			return;
		Entity e = new Entity { Owner = MemberIdentity.Id, Id = ++nextEntity, Type = type, Source = source, Obj = entity, Sent = new Dictionary<string, byte[]>() };
		Snapshot(e);
		owned[entity] = entities[(e.Owner, e.Id)] = e;
		if (Live)
			Relay(0, Op.EntityAdd, w => WriteAdd(w, e));
	}

	private void Unregister(object entity)
	{
		Entity e;
		if (entity == null || !owned.Remove(entity, out e))
			return;
		entities.Remove((e.Owner, e.Id));
		if (Live)
			Relay(0, Op.EntityRemove, w => w.Write(e.Id));
	}

	/// <summary>Sends the properties of the owned entities whose serialised value changed.</summary>
	internal void SendUpdates()
	{
		if (!Live)
			return;
		foreach (Entity e in new List<Entity>(owned.Values))
		{
			List<KeyValuePair<string, byte[]>> changed = Snapshot(e);
			if (changed.Count > 0)
				Relay(0, Op.EntityProps, w => { w.Write(e.Id); WriteProps(w, changed); });
		}
	}

	/// <summary>Serialises the [Replicable] properties; records and returns those that changed.</summary>
	private List<KeyValuePair<string, byte[]>> Snapshot(Entity e)
	{
		List<KeyValuePair<string, byte[]>> changed = new List<KeyValuePair<string, byte[]>>();
		foreach (ReplicatedProperty p in ReplicatedProperty.Of(e.Obj.GetType()))
		{
			object value;
			try
			{
				value = p.Get.Invoke(e.Obj, null);
			}
			catch (Exception)
			{
				continue; // No getter, or it threw.
			}
			byte[] data = net.TypeRegistry.Serialize(p.Type, value), old;
			if (!e.Sent.TryGetValue(p.Name, out old) || !old.AsSpan().SequenceEqual(data))
			{
				e.Sent[p.Name] = data;
				changed.Add(new KeyValuePair<string, byte[]>(p.Name, data));
			}
		}
		return changed;
	}

	private static void WriteAdd(BinaryWriter w, Entity e)
	{
		w.Write(e.Id);
		w.Write(e.Type);
		w.Write((byte)e.Source);
		WriteProps(w, e.Sent);
	}

	private static void WriteProps(BinaryWriter w, ICollection<KeyValuePair<string, byte[]>> props)
	{
		w.Write(props.Count);
		foreach (KeyValuePair<string, byte[]> p in props)
		{
			w.Write(p.Key);
			w.Write(p.Value.Length);
			w.Write(p.Value);
		}
	}

	/// <summary>Sets received property values on a replica, skipping those that fail.</summary>
	private void Apply(Entity e, BinaryReader r)
	{
		ReplicatedProperty[] props = ReplicatedProperty.Of(e.Obj.GetType());
		for (int i = r.ReadInt32(); i > 0; i--)
		{
			string name = r.ReadString();
			byte[] data = r.ReadBytes(r.ReadInt32());
			ReplicatedProperty p = Array.Find(props, x => x.Name == name);
			try
			{
				p.Set.Invoke(e.Obj, new[] { net.TypeRegistry.Deserialize(p.Type, data) });
			}
			catch (Exception)
			{
				// Unknown property, no setter, or the setter threw.
			}
		}
	}

	private void CallReplicas(Delegate method, params object[] args)
	{
		byte[] call = EncodeCall(method, args);
		Entity e = null;
		if (Live && method.Target != null && !owned.TryGetValue(method.Target, out e))
			replicas.TryGetValue(method.Target, out e);
		if (e != null)
			Relay(0, Op.EntityCall, w => { w.Write(e.Owner); w.Write(e.Id); w.Write(call); });
	}

	/// <summary>Calls the method of that name on a member's controller; the local member runs it directly.</summary>
	internal void CallMember(int member, Delegate method, Action local, params object[] args)
	{
		byte[] call = EncodeCall(method, args);
		if (Live && member == MemberIdentity.Id)
			local();
		else if (Live)
			Relay(member, Op.ControllerCall, w => w.Write(call));
	}

	/// <summary>Method name, then each parameter's type name and serialised argument.</summary>
	private byte[] EncodeCall(Delegate method, object[] args)
	{
		ParameterInfo[] ps = method.Method.GetParameters();
		return Link.Bytes(w =>
		{
			w.Write(method.Method.Name);
			w.Write(ps.Length);
			for (int i = 0; i < ps.Length; i++)
			{
				byte[] data = net.TypeRegistry.Serialize(ps[i].ParameterType, args[i]);
				w.Write(ps[i].ParameterType.FullName);
				w.Write(data.Length);
				w.Write(data);
			}
		});
	}

	private void Invoke(object target, BinaryReader r)
	{
		string name = r.ReadString();
		string[] types = new string[r.ReadInt32()];
		byte[][] data = new byte[types.Length][];
		for (int i = 0; i < types.Length; i++)
		{
			types[i] = r.ReadString();
			data[i] = r.ReadBytes(r.ReadInt32());
		}
		if (target == null)
			return;
		MethodInfo m = ReplicatedProperty.FindMethod(target.GetType(), name, types);
		if (m == null)
			throw new MissingMethodException(target.GetType().FullName, name);
		object[] args = new object[types.Length];
		ParameterInfo[] ps = m.GetParameters();
		for (int i = 0; i < args.Length; i++)
			args[i] = net.TypeRegistry.Deserialize(ps[i].ParameterType, data[i]);
		m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	private void Relay(int target, Op op, Action<BinaryWriter> body)
	{
		net.Send(Link.Build(Op.Relay, w => { w.Write(target); w.Write((byte)op); body(w); }));
	}

	private sealed class Entity
	{
		public int Owner;
		public uint Id;
		public uint Type;
		public EntitySource Source;
		public object Obj;
		public Dictionary<string, byte[]> Sent;
	}
}

public class Match<T> : Match
{
	internal Match(Facade net, T controller, string playerName, CreateReplica createReplica, RemoveReplica removeReplica)
		: base(net, controller, playerName, createReplica, removeReplica) => Controller = controller;

	public T Controller { get; }

	// The call runs the method of that name on the host's (or member's) Controller.
	public void CallMethodOnHost<T1>(Action<T1> method, T1 a1) => CallMember(HostId, method, () => method(a1), a1);
	public void CallMethodOnMember<T1>(MemberIdentity member, Action<T1> method, T1 a1) => CallMember(member == null ? -1 : member.Id, method, () => method(a1), a1);
}
