// Stand-in for the Badumna network library: RPC signature registry and the reflection helpers
// used to replicate properties and invoke remote methods.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Badumna.Autoreplication;

/// <summary>Takes the RPC signatures the application declares; the stand-in's remote calls need no list of them.</summary>
public class RPCManager
{
	public void RegisterRPCSignature<T1>() { }
	public void RegisterRPCSignature<T1, T2>() { }
	public void RegisterRPCSignature<T1, T2, T3>() { }
	public void RegisterRPCSignature<T1, T2, T3, T4>() { }
	public void RegisterRPCSignature<T1, T2, T3, T4, T5>() { }
	public void RegisterRPCSignature<T1, T2, T3, T4, T5, T6>() { }
}

/// <summary>A [Replicable] property; its getter and setter may be declared at different levels.</summary>
internal sealed class ReplicatedProperty
{
	private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private static readonly Dictionary<Type, ReplicatedProperty[]> Cache = new Dictionary<Type, ReplicatedProperty[]>();

	public string Name;
	public Type Type;
	public MethodInfo Get;
	public MethodInfo Set;

	/// <summary>The [Replicable] properties of a type, public or not, inherited ones included.</summary>
	public static ReplicatedProperty[] Of(Type type)
	{
		lock (Cache)
		{
			ReplicatedProperty[] result;
			if (Cache.TryGetValue(type, out result))
				return result;
			Dictionary<string, ReplicatedProperty> found = new Dictionary<string, ReplicatedProperty>();
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (PropertyInfo p in t.GetProperties(Members))
				{
					if (p.GetIndexParameters().Length > 0 || !Attribute.IsDefined(p, typeof(ReplicableAttribute), true))
						continue;
					ReplicatedProperty rp;
					if (!found.TryGetValue(p.Name, out rp))
						rp = found[p.Name] = new ReplicatedProperty { Name = p.Name, Type = p.PropertyType };
					rp.Get = rp.Get ?? p.GetGetMethod(true);
					rp.Set = rp.Set ?? p.GetSetMethod(true);
				}
			}
			return Cache[type] = new List<ReplicatedProperty>(found.Values).ToArray();
		}
	}

	/// <summary>An instance method by name and parameter type names, private and inherited ones included.</summary>
	public static MethodInfo FindMethod(Type type, string name, string[] parameterTypes)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(Members))
			{
				if (m.Name == name && Array.ConvertAll(m.GetParameters(), p => p.ParameterType.FullName).AsSpan().SequenceEqual(parameterTypes))
					return m;
			}
		}
		return null;
	}
}
