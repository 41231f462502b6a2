// Stand-in for the Badumna network library: public entry points (facade interface, attributes,
// identity provider and the native Vector3 type).
using System;
using System.Security.Cryptography;
using Badumna.Autoreplication;
using Badumna.Autoreplication.Serialization;
using Badumna.Match;

namespace Badumna
{
	public delegate void GenericEventHandler<TSender, TArgs>(TSender sender, TArgs e);

	/// <summary>Marks remotely callable methods and replicated properties.</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = true)]
	public sealed class ReplicableAttribute : Attribute
	{
	}

	/// <summary>Smoothing settings of a replicated property (accepted and ignored).</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public sealed class SmoothingAttribute : Attribute
	{
		public int Interpolation { get; set; }
		public int Extrapolation { get; set; }
	}

	public interface INetworkFacade
	{
		bool IsLoggedIn { get; }
		double InboundBytesPerSecond { get; }
		double OutboundBytesPerSecond { get; }
		TypeRegistry TypeRegistry { get; }
		RPCManager RPCManager { get; }
		MatchFacade Match { get; }
		event Action AddressChangedEvent;
		bool Login(string characterName, string keyPairXml);
		void Shutdown();
		void ProcessNetworkState();
		void RegisterEntityDetails(float areaOfInterestRadius, float maxVelocity);
	}

	public static class NetworkFacade
	{
		/// <summary>
		/// Connects to the server named by BADUMNA_SERVER ("host:port", default 127.0.0.1:21260).
		/// Throws InvalidOperationException when no server answers within about two seconds.
		/// </summary>
		public static INetworkFacade Create(string applicationIdentifier)
		{
			string address = Environment.GetEnvironmentVariable("BADUMNA_SERVER");
			return Facade.Connect(string.IsNullOrWhiteSpace(address) ? "127.0.0.1:21260" : address.Trim());
		}
	}
}

namespace Badumna.Security
{
	public static class UnverifiedIdentityProvider
	{
		/// <summary>Returns a new 2048-bit RSA key pair (private key included) as XML.</summary>
		public static string GenerateKeyPair()
		{
			using (RSA rsa = RSA.Create(2048))
			{
				return rsa.ToXmlString(true);
			}
		}
	}
}

namespace Badumna.DataTypes
{
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}
}
