using Badumna;
using UnityEngine;

/// <summary>
/// Holds the game's Badumna facade. GameManager adds it to the network controller; while it lives it
/// lets the facade raise its events once per frame.
/// </summary>
public class Network : MonoBehaviour
{
	/// <summary>
	/// Null until a server answered, and again once this component is destroyed.
	/// </summary>
	public static INetworkFacade Badumna;
	
	/// <summary>
	/// True once logged in; RPCController sends calls to the other peers only then.
	/// </summary>
	public static bool OnlineMode;
	
	INetworkFacade facade;
	
	void Awake()
	{
		try
		{
			facade = NetworkFacade.Create(GameManager.ApplicationIdentifier);
		}
		catch (System.Exception e)
		{
			Debug.LogError("Could not start the network: " + e.Message);
			return;
		}
		facade.AddressChangedEvent += GameManager.Manager.AddressChangedEventHandler;
		Badumna = facade;
	}
	
	public static bool LogIntoBadumna(string playerName)
	{
		GameManager.PlayerName = playerName;
		if (Badumna == null || !Badumna.Login(playerName, GameManager.Manager.KeyPairXml))
		{
			Debug.LogError("Login failed for " + playerName);
			return false;
		}
		CustomTypes.RegisterTypes();
		OnlineMode = true;
		return true;
	}
	
	void Update()
	{
		if (facade != null)
		{
			facade.ProcessNetworkState();
		}
	}
	
	void OnDestroy()
	{
		if (facade == null)
		{
			return;
		}
		facade.Shutdown();
		// A replacement component may already hold a new facade; only this one's is cleared.
		if (Badumna == facade)
		{
			Badumna = null;
			OnlineMode = false;
		}
	}
}
