/*
 * Teaches the Badumna network facade how to write and read the game's own value types and a
 * string-to-int dictionary, then declares the RPC parameter lists the game sends. RegisterTypes
 * must run once the facade in Network.Badumna exists. It registers each type as a writer and
 * reader pair over BinaryWriter and BinaryReader, and for most types also a one-argument RPC
 * signature, before RegisterRPCSignatures adds the multi-argument ones. Each reader must consume
 * fields in exactly the order and width its writer produced them, because both sides share one
 * stream with no field tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// This class implements the registration of custom types with Badumna
/// </summary>
public class CustomTypes
{
    private static Badumna.Autoreplication.Serialization.SerializationMethod<System.Collections.Generic.Dictionary<String, Int32>> MapSerializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<System.Collections.Generic.Dictionary<String, Int32>> MapDeserializer;
    private static Badumna.Autoreplication.Serialization.FactoryMethod<System.Collections.Generic.Dictionary<String, Int32>> MapFactoryMethod;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<Color> UnityColorSerializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<Color> UnityColorDeserializer;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<Guid> GuidSerializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<Guid> GuidDeserializer;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<Vector3> UnityVector3Serializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<Vector3> UnityVector3Deserializer;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<Vector2> UnityVector2Serializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<Vector2> UnityVector2Deserializer;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<Ray> RaySerialiser;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<Ray> RayDeserializer;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<Quaternion> UnityQuaternionSerializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<Quaternion> UnityQuaternionDeserializer;
    private static Badumna.Autoreplication.Serialization.SerializationMethod<WeaponType> WeaponTypeSerializer;
    private static Badumna.Autoreplication.Serialization.DeserializationMethod<WeaponType> WeaponTypeDeserializer;

    /// <summary>
    /// This method implements the registration of types and method signatures with Badumna.
    /// The generated sourcecode includes the registration of all custom types used by method calls (including types
    /// within any IMessage classes used). This includes a number of primitive types which are
    /// often used to send messages. 
    ///Custom types that have not been described are quite likely to be serialized
    ///    inefficiently, so should be described for improved network performance if needed.
    /// </summary>
    public static void RegisterTypes()
    {
        // Without the facade nothing can be registered, so the method logs and returns, leaving
        // every type unregistered; callers must invoke it only after Network.Badumna has been
        // created.
        if (Network.Badumna == null)
        {
            UnityEngine.Debug.LogError("cannot register custom types, " + "network facade has not been instatniated");
            return;
        }

        Network.Badumna.RegisterEntityDetails(20, 6);

        // The dictionary is written as an Int32 entry count followed by each key as a
        // length-prefixed string and its Int32 value; for example {"a": 1} becomes 4 + 1 + 1 + 4 =
        // 10 bytes.
        Network.Badumna.TypeRegistry.RegisterMutableReferenceType((Dictionary<String, Int32> d, BinaryWriter w) =>
        {
            w.Write(d.Count);
            foreach (KeyValuePair<String, Int32> kvp in d)
            {
                w.Write(kvp.Key);
                w.Write(kvp.Value);
            }           
        }
            , (BinaryReader r) =>
        {
            Dictionary<String, Int32> result = new Dictionary<String, Int32>();
            // The count is checked before anything is read: negative values are rejected, and on a
            // seekable stream every entry needs at least five bytes, so with 23 bytes left at most
            // 4 entries are accepted and a claimed count of 5 throws.
            int count = r.ReadInt32();
            // Each entry takes at least a one-byte string length prefix and a four-byte value.
            if (count < 0
                || (r.BaseStream.CanSeek && count > (r.BaseStream.Length - r.BaseStream.Position) / 5))
            {
                throw new InvalidDataException("Invalid dictionary entry count: " + count);
            }
            for (int i = 0; i < count; i++)
            {
                string key = r.ReadString();
                // Indexer assignment rather than Add means a repeated key in the stream does not
                // throw; the later value replaces the earlier one.
                result[key] = r.ReadInt32();
            }
            return result;
        }
            , (Dictionary<String, Int32> d) =>
        {
            // The factory delegate builds a separate dictionary holding the same keys and values,
            // so changes to the returned instance do not reach the one passed in.
            Dictionary<String, Int32> result = new Dictionary<String, Int32>();
            foreach (KeyValuePair<String, Int32> kvp in d)
            {
                result.Add(kvp.Key, kvp.Value);
            }
            return result;
        }
            );
        Network.Badumna.RPCManager.RegisterRPCSignature<Dictionary<string, int>>();

        Network.Badumna.TypeRegistry.RegisterValueType((Color c, BinaryWriter w) =>
        {
            w.Write(c.r);
            w.Write(c.g);
            w.Write(c.b);
            w.Write(c.a);
        }, (BinaryReader r) =>
        {
            // C# evaluates arguments left to right, so the four ReadSingle calls consume r, g, b
            // and a in the order the writer above wrote them, 16 bytes in all.
            return new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        });

        Network.Badumna.TypeRegistry.RegisterValueType((Guid g, BinaryWriter w) =>
        {
            // ToByteArray always yields 16 bytes, matching the fixed-length read below; if the
            // stream ends early, ReadBytes returns fewer bytes and the Guid constructor throws.
            w.Write(g.ToByteArray());
        }, (BinaryReader r) =>
        {
            return new Guid(r.ReadBytes(16));
        });

        Network.Badumna.TypeRegistry.RegisterValueType((Vector3 v, BinaryWriter w) =>
        {
            w.Write(v.x);
            w.Write(v.y);
            w.Write(v.z);
        },
        (BinaryReader r) =>
        {
            return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        });
        Network.Badumna.RPCManager.RegisterRPCSignature<Vector3>();

        Network.Badumna.TypeRegistry.RegisterValueType((Vector2 v, BinaryWriter w) =>
        {
            w.Write(v.x);
            w.Write(v.y);
        },
        (BinaryReader r) =>
        {
            return new Vector2(r.ReadSingle(), r.ReadSingle());
        });
        Network.Badumna.RPCManager.RegisterRPCSignature<Vector2>();

        Network.Badumna.TypeRegistry.RegisterValueType((Ray r, BinaryWriter w) =>
        {
            w.Write(r.origin.x);
            w.Write(r.origin.y);
            w.Write(r.origin.z);
            w.Write(r.direction.x);
            w.Write(r.direction.y);
            w.Write(r.direction.z);
        },
        (BinaryReader r) =>
        {
            // Six floats, 24 bytes: the first three rebuild the origin and the next three the
            // direction, mirroring the writer's order.
            return new Ray(new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
                            new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
        });
        Network.Badumna.RPCManager.RegisterRPCSignature<Ray>();

        Network.Badumna.TypeRegistry.RegisterValueType((Quaternion q, BinaryWriter w) =>
        {
            w.Write(q.x);
            w.Write(q.y);
            w.Write(q.z);
            w.Write(q.w);
        },
        (BinaryReader r) =>
        {
            // Components travel as x, y, z, w, the same order the Quaternion constructor takes
            // them, so no reordering is needed on read.
            return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        });
        Network.Badumna.RPCManager.RegisterRPCSignature<Quaternion>();

        Network.Badumna.TypeRegistry.RegisterValueType((WeaponType wType, BinaryWriter w) =>
        {
            // The enum travels as its underlying Int32; the cast on read does not check the value,
            // so a number with no matching WeaponType member comes through unchanged.
            w.Write((int)wType);
        },
        (BinaryReader r) =>
        {
            return (WeaponType)r.ReadInt32();
        });
        Network.Badumna.RPCManager.RegisterRPCSignature<WeaponType>();

        // Runs last so that every custom type used in the multi-argument signatures, such as
        // Vector3, Quaternion and Guid, already has its serializer registered.
        RegisterRPCSignatures();
    }

    /// <summary>
    /// This method implements the registration of method signatures used in remote procedure
    /// calls.
    /// </summary>
    private static void RegisterRPCSignatures()
    {
        Network.Badumna.RPCManager.RegisterRPCSignature<float, Vector3>();
        Network.Badumna.RPCManager.RegisterRPCSignature<Vector3, Quaternion, float, float, float>();
        Network.Badumna.RPCManager.RegisterRPCSignature<Vector3, Quaternion, float, float, float, bool>();
        Network.Badumna.RPCManager.RegisterRPCSignature<Guid, int, Vector3>();
        Network.Badumna.RPCManager.RegisterRPCSignature<Guid, Vector3>();
        Network.Badumna.RPCManager.RegisterRPCSignature<Guid, int, Vector3, Vector3>();
    }
}
