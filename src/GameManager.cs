/*
 * Keeps a single persistent GameManager that owns the networking components. The first enabled
 * instance becomes Manager and survives scene loads, and Start adds Matchmaking and Network.
 * Pausing, quitting or an address change destroys those components so that Initialize can add
 * fresh ones. A key pair for the unverified identity is produced in Awake, before any networking
 * starts.
 */
using Badumna;
using Badumna.Security;
using System.IO;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static string ApplicationIdentifier = "APPLICATIONID";

    public static string PlayerName;
    public static GameManager Manager { get; private set; }
    public static bool IsHost
    {
        get
        {
            if (Manager == null)
            {
                // With no manager present, the caller is treated as host.
                return true;
            }
            return Manager.isHost;
        }
        set { Manager.isHost = value; }
    }

    internal int GuiScale = 1;

    private string keyFileName = "key.bin";
    private string keyPairXml;
    public string KeyPairXml
    {
        get { return keyPairXml; }
    }

    private Network network;
    private bool isInitialized;
    private Matchmaking matchmaking;
    private bool isHost;
    private LoginScreen loginScreen;
     
    public void AddressChangedEventHandler()
    {
        Debug.Log("Address changed dectected.");
        Shutdown();
        Initialize();
    }

    private void Awake()
    {
        //destroy this gameobject if it is a clone
        if (FindObjectsOfType(typeof(GameManager)).Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        GenerateKeyPair();
    }

    private void OnEnable()
    {
        //destroy this gameobject if it is a clone
        if (Manager != null)
        {
            print("Destroy duplicate manager");
            Destroy(gameObject);            
            return;
        }

        DontDestroyOnLoad(gameObject);
        Manager = this;
    }

    private void Start()
    {
        Initialize();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Shutdown();
        }
        else if (Manager != null)
        {
            Initialize();
        }
    }

    private void OnApplicationQuit()
    {
        Shutdown();
    }

    private void Initialize()
    {
        // The flag keeps repeated calls, such as a resume without a prior pause, from adding a
        // second Matchmaking or Network component.
        if (isInitialized)
        {
            return;
        }

        matchmaking = gameObject.AddComponent<Matchmaking>();
        network = gameObject.AddComponent<Network>();

        isInitialized = true;
    }

    private void Shutdown()
    {
        if (loginScreen != null)
        {
            Destroy(loginScreen);
        }

        if (matchmaking != null)
        {
            Destroy(matchmaking);
        }

        if (network != null)
        {
            Destroy(network);
        }

        // Cleared so the next Initialize call rebuilds the components.
        isInitialized = false;
    }

    private void GenerateKeyPair()
    {
        // On Android and iOS the key pair is stored under persistentDataPath and reused on later
        // launches, so the player keeps one identity; other platforms generate a new pair on every
        // run.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string keyFilePath = System.IO.Path.Combine(Application.persistentDataPath, keyFileName);
            if (System.IO.File.Exists(keyFilePath))
            {
                keyPairXml = System.IO.File.ReadAllText(keyFilePath);
            }
            else
            {
                keyPairXml = UnverifiedIdentityProvider.GenerateKeyPair();
                System.IO.File.WriteAllText(keyFilePath, keyPairXml);
            }
        }
        else
        {
            keyPairXml = UnverifiedIdentityProvider.GenerateKeyPair();
        }
    }
}
