/*
 * Runs the main menu as a state machine drawn with the immediate-mode GUI. The menu appears 5.9
 * seconds after Start. From OnlineOrOffline, the player either loads the single-player level or
 * creates the network controller prefab. InitialisingBadumna then waits for Network.Badumna to
 * exist before moving to name login, and after login the player either creates a game or lists and
 * joins games through Matchmaking.instance. Update returns to OnlineOrOffline whenever no network
 * controller exists, so destroying the controller resets the menu.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	
	enum State {OnlineOrOffline, InitialisingBadumna, LogIn, CreateOrJion, CreateGame, FindGame, StartingGame };

	State state;
	
	public GameObject networkControllerPrefab;
	GameObject networkController;
	
	public GUISkin MenuSkin;
	
	public GUISkin MenuSkin2;
	
	Vector3 worldSpacePosition = Vector3.zero;
	
	string playerName = "Player ";
	string gameName = "Game ";
	
	bool hideMenu = true;
	
	Vector2 scrollPos = Vector2.zero;

	void Awake()
	{
		// Appends a random number from 0 to 9999, for example "Player 42".
		playerName += Random.Range (0, 10000);
		gameName += Random.Range (0, 10000);
	    Screen.showCursor = true;
		Screen.lockCursor = false;
	}
	
	void Start()
	{
		// Invoke looks the method up by name, so the string must stay in step with ShowMenu.
		Invoke ("ShowMenu", 5.9f);
	}
	
	void Update()
	{	if (networkController == null)
		{
			// Any state other than OnlineOrOffline is reset to it while no controller exists.
			if (state != State.OnlineOrOffline || state == State.StartingGame)
			{
				state = State.OnlineOrOffline;
			}
		}
	}
	
	void ShowMenu()
	{
		hideMenu = false;
	}
	
	
	void OnGUI()
	{
		if (hideMenu)
		{
			return;	
		}
		
		Vector3 trueScreenPoint = Camera.main.WorldToScreenPoint(transform.position);
		
		GUI.skin = MenuSkin;
		
		float startWidth = 700;
		float startHeight = 300;

		// The 700-wide area is centred on the object's screen x: a screen x of 640 gives a left
		// edge of 290. The top is placed at the negated screen y.
		GUILayout.BeginArea(new Rect(trueScreenPoint.x - (startWidth/2), -trueScreenPoint.y, startWidth, startHeight));
		
		switch (state)
		{
			case State.OnlineOrOffline:
				GUILayout.Space(20);
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Single Player"))
				{
					Application.LoadLevel(LevelSelectionController.GetCurrentLevelName);	
					state = State.StartingGame;
				}
				if (GUILayout.Button("Online Multiplayer"))
				{
					state = State.InitialisingBadumna;
					networkController = Instantiate(networkControllerPrefab) as GameObject; 
				}
				GUILayout.EndHorizontal();
				break;
			case State.InitialisingBadumna:
				GUILayout.Space(20);
				// Login becomes available once the Badumna facade exists; this is polled on every
				// GUI event.
				if (Network.Badumna != null)
				{
					state = State.LogIn;
				}
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label("Connecting to Server ...");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label("This may take a while");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(20);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Back"))
				{
					state = State.OnlineOrOffline;
					// Destroying the controller also makes Update keep the menu at
					// OnlineOrOffline.
					Destroy (networkController);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				break;
			case State.LogIn:
				if (Network.Badumna != null)
				{
					state = State.LogIn;
				}
				// The name is limited to 18 characters.
				playerName = GUILayout.TextField(playerName, 18);
				GUILayout.Space(30);
				if (GUILayout.Button("Confirm Name"))
				{
				// A failed login stays on this screen, so the name can be confirmed again.
				bool success = Network.LogIntoBadumna(playerName);
				if (success)
				{
					state = State.CreateOrJion;
				}
				}
				break;
			case State.CreateOrJion:
				GUILayout.BeginHorizontal();
				GUILayout.Space(20);
				if (GUILayout.Button("Create a Game"))
				{
					state = State.CreateGame;
				}
				if (GUILayout.Button("Find a Game"))
				{
					state = State.FindGame;
					// Starts a search whose results are read from matchList in the FindGame state.
					Matchmaking.instance.FindMatch();
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Back"))
				{
					Destroy (networkController);
					// Reloads the current scene after the network controller is destroyed.
					Application.LoadLevel(Application.loadedLevel);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				break;
			case State.CreateGame:
				gameName = GUILayout.TextField(gameName, 18);
				GUILayout.Space(30);
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Back"))
				{
					state = State.CreateOrJion;
				}
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Create Game"))
				{
					// The coroutine runs on this menu, and the state moves to StartingGame at
					// once, without waiting for it to finish.
					StartCoroutine (Matchmaking.instance.CreateMatch(gameName));
				 	state = State.StartingGame;
				}
				GUILayout.EndHorizontal();
				break;
			case State.FindGame:
				scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(110));
				// The list entries use the second skin, and MenuSkin is restored after the scroll
				// view.
				GUI.skin = MenuSkin2;
				if (Matchmaking.instance.matchList.Count == 0){
					GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUILayout.Label("No games in progress");
						GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				foreach(Badumna.Match.MatchmakingResult match in Matchmaking.instance.matchList)
				{
					// Shows the third '^'-separated field, so "a^b^Game 12" becomes "Game   12"
					// once each space is tripled. A name with fewer than three fields throws here.
					string name = match.Criteria.MatchName.Split('^')[2];
					name = name.Replace(" ", "   ");
					if (GUILayout.Button(name)) 
					{
						// The join coroutine runs on Matchmaking's own behaviour, and the menu
						// state does not change here.
						Matchmaking.instance.StartCoroutine(Matchmaking.instance.JoinMatch(match));
					}
				}
				GUILayout.EndScrollView();
				GUI.skin = MenuSkin;
				GUILayout.Space(20);
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Back"))
				{
					state = State.CreateOrJion;
				}
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Refresh"))
				{
					Matchmaking.instance.FindMatch();
				}
				GUILayout.EndHorizontal();
				break;
			case State.StartingGame:
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label("Starting Game");
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				break;
		}	
		GUILayout.EndArea();
	}
	
}
