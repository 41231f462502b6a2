// Stand-in for the Badumna network library: the autoreplication type registry (serialisation of
// replicated properties and remote call arguments).
using System;
using System.Collections.Generic;
using System.IO;
using Codec = (System.Action<object, System.IO.BinaryWriter> Write, System.Func<System.IO.BinaryReader, object> Read);

namespace Badumna.Autoreplication.Serialization;

public delegate void SerializationMethod<T>(T value, BinaryWriter writer);

public delegate T DeserializationMethod<T>(BinaryReader reader);

public delegate T FactoryMethod<T>(T original);

/// <summary>
/// Serialises bool, byte, int, uint, long, float, double, string, Badumna.DataTypes.Vector3 and
/// enums (as int) natively, and every registered type through its delegates (these take
/// precedence). Reference types carry a presence flag so that null stays null.
/// </summary>
public class TypeRegistry
{
	private static readonly Dictionary<Type, Codec> Native = new Dictionary<Type, Codec>
	{
		[typeof(bool)] = ((v, w) => w.Write((bool)v), r => r.ReadBoolean()),
		[typeof(byte)] = ((v, w) => w.Write((byte)v), r => r.ReadByte()),
		[typeof(int)] = ((v, w) => w.Write((int)v), r => r.ReadInt32()),
		[typeof(uint)] = ((v, w) => w.Write((uint)v), r => r.ReadUInt32()),
		[typeof(long)] = ((v, w) => w.Write((long)v), r => r.ReadInt64()),
		[typeof(float)] = ((v, w) => w.Write((float)v), r => r.ReadSingle()),
		[typeof(double)] = ((v, w) => w.Write((double)v), r => r.ReadDouble()),
		[typeof(string)] = ((v, w) => w.Write((string)v), r => r.ReadString()),
		[typeof(DataTypes.Vector3)] = ((v, w) => WriteVector((DataTypes.Vector3)v, w), r => new DataTypes.Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle())),
	};

	private readonly Dictionary<Type, Codec> registered = new Dictionary<Type, Codec>();

	public void RegisterValueType<T>(SerializationMethod<T> serialize, DeserializationMethod<T> deserialize)
	{
		Register(serialize, deserialize);
	}

	public void RegisterMutableReferenceType<T>(SerializationMethod<T> serialize, DeserializationMethod<T> deserialize, FactoryMethod<T> factory)
	{
		Register(serialize, deserialize);
	}

	private void Register<T>(SerializationMethod<T> serialize, DeserializationMethod<T> deserialize)
	{
		lock (registered)
			registered[typeof(T)] = ((v, w) => serialize((T)v, w), r => deserialize(r));
	}

	/// <summary>Throws InvalidOperationException for a type that is neither native nor registered.</summary>
	internal byte[] Serialize(Type type, object value)
	{
		Codec codec = Find(type);
		return Badumna.Link.Bytes(w =>
		{
			if (!type.IsValueType)
				w.Write(value != null);
			if (type.IsValueType || value != null)
				codec.Write(value, w);
		});
	}

	internal object Deserialize(Type type, byte[] data)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(data));
		return type.IsValueType || r.ReadBoolean() ? Find(type).Read(r) : null;
	}

	private Codec Find(Type t)
	{
		Codec codec;
		lock (registered)
		{
			if (registered.TryGetValue(t, out codec))
				return codec;
		}
		if (Native.TryGetValue(t, out codec))
			return codec;
		if (t.IsEnum)
			return ((v, w) => w.Write(Convert.ToInt32(v)), r => Enum.ToObject(t, r.ReadInt32()));
		throw new InvalidOperationException("Type " + t + " is not registered");
	}

	private static void WriteVector(DataTypes.Vector3 v, BinaryWriter w)
	{
		w.Write(v.X);
		w.Write(v.Y);
		w.Write(v.Z);
	}
}
