/*
 * Drives the online match lifecycle on top of the Badumna matchmaking API: creating a match,
 * listing and joining existing ones, leaving, and rolling a finished round into a new match. Match
 * titles join the level name, a round number and the user-given name with '^', so a joiner can
 * recover which level to load and later find the next round of the same match. CreateMatch and
 * JoinMatch are coroutines that wait until currentMatch is null, then build a MatchController,
 * open the match and hook its events. OnMatchStatusChange reacts to the result by loading the
 * level or returning to the lobby. The static currentMatch and instance let other code call
 * LeaveMatch, Ready and Unready without holding a reference.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Badumna.Match;
using Badumna.DataTypes;
/// <summary>
/// A simple example that demonstrate the use of the matchmaking API for creating and finding matches.
/// </summary>

public class Matchmaking: MonoBehaviour
{
    /// <summary>
    /// The one active match, or null when there is none. CreateMatch and JoinMatch wait for it to
    /// become null, and apart from Awake only the Terminated status in OnMatchStatusChange clears
    /// it.
    /// </summary>
    public static Match<MatchController> currentMatch;
    private MatchController controller;
    /// <summary>
    /// Set false when a query is sent and true once HandleMatchQuery has filled matchList; both the
    /// match list UI and JoinNextGameWhenCreated wait on it.
    /// </summary>
    private bool matchQueryHandled;
    private string status;

    /// <summary>
    /// Results of the latest FindMatches query, replaced wholesale on each reply.
    /// </summary>
    public List<MatchmakingResult> matchList = new List<MatchmakingResult>();
    private string matchNameGui = "default";
    /// <summary>
    /// These two and currentMatchID are the parsed parts of the current match title; see
    /// ExtractLevelNameAndMatchName.
    /// </summary>
    private string levelToLoadOnConnect = string.Empty;
    private string matchName = string.Empty;

    private bool hideMatchmakingWindow = false;

    // window stuff
    Rect matchmakingWindowRect;
    
    /// <summary>
    /// Current screen or phase of this client. MatchmakingWindow switches on it, and
    /// StateChangedHandler lets the match controller overwrite it.
    /// </summary>
    GameState state;
    string finalScore;
    
    public static Matchmaking instance;
    
    /// <summary>
    /// When true, the next JoinedAsHost or JoinedAsPeer status loads levelToLoadOnConnect; the flag
    /// is then cleared so later status changes don't reload the level.
    /// </summary>
    bool loadLevelOnConnect = false;

	/// <summary>
	/// Round number embedded in the title. RestartLevel increments it so the next round's title
	/// differs from the finished one.
	/// </summary>
	int currentMatchID;
	
	
    void Awake()
    {
		// Static fields outlive this component, so instance is rebound and currentMatch reset
		// whenever a new one wakes.
		instance = this;
		
		currentMatch = null;
	}

	void Start()
    {
		state = GameState.Lobby;

    	// Centres a 300 by 225 box scaled by GuiScale; at scale 1 on a 1280 by 720 screen its
    	// corner sits at (490, 247.5).
    	matchmakingWindowRect = new Rect(Screen.width / 2 - 150 * GameManager.Manager.GuiScale, (Screen.height / 2 - 112.5f * GameManager.Manager.GuiScale), 300 * GameManager.Manager.GuiScale, 225 * GameManager.Manager.GuiScale);
    }
    void OnGUI()
    {
    	// Nothing is drawn until the Badumna client exists and is logged in.
    	if(Network.Badumna == null || !Network.Badumna.IsLoggedIn)
    		return;
    	
    	if(state == GameState.Spectator)
    	{
    		GUILayout.BeginArea(new Rect(Screen.width / 2 - 100,20,200,50));
    		GUILayout.Label("Please wait for the next round!");
    		GUILayout.EndArea();
    	}
    		
    
    }
    void OnDisable()
    {
    	// Leaving also starts a fresh match search through FindMatch, and then the component
    	// removes itself.
    	LeaveMatch();
        Destroy(this);
    }
    private void OnMatchStatusChange(Match match, MatchStatusEventArgs e)
    {
		Trace(e.Status.ToString());
		
		// Clearing currentMatch here releases any CreateMatch or JoinMatch coroutine that is
		// waiting for the previous match to end.
		if(e.Status == MatchStatus.Terminated)
		{
			currentMatch = null;
			state = GameState.Lobby;
		}
		else if (e.Status == MatchStatus.JoinedAsHost || e.Status == MatchStatus.JoinedAsPeer)
		{
			state = GameState.JoinedMatch;
			hideMatchmakingWindow = true;
			
			// Host role follows from which joined status arrived: JoinedAsHost gives true,
			// JoinedAsPeer gives false.
			GameManager.IsHost = e.Status == MatchStatus.JoinedAsHost;
			
			print("GameManager.IsHost  " + GameManager.IsHost);
			print("e.Status   "  + e.Status);
			
			if (loadLevelOnConnect)
	       	{
				print("LoadLevel "+levelToLoadOnConnect);
				Fader.nextScene = levelToLoadOnConnect;
				// With a GameController present, the switch goes through a fade to
				// Fader.nextScene; without one, the level is loaded directly.
				if(GameController.instance != null)
				{
					Fader.FadeSolid(0.33f);
				}
				else
				{
					Application.LoadLevel(levelToLoadOnConnect);
				}
	            loadLevelOnConnect = false;
	        }
		}
		
		// Errors are added to the status text whatever the status was.
		if (e.Error != MatchError.Success)
		{
			Trace("Error: " + e.Error);
		}
    }
    
    /// <summary>
    /// Expects at least three '^'-separated fields in the form level^round^name; for
    /// "Arena^3^default" it sets levelToLoadOnConnect to "Arena", currentMatchID to 3 and matchName
    /// to "default". A title with fewer fields, or a non-numeric second field, throws.
    /// </summary>
    private void ExtractLevelNameAndMatchName(string matchTitle)
	{
		 levelToLoadOnConnect = matchTitle.Split('^')[0] ;
		currentMatchID = int.Parse(matchTitle.Split('^')[1]);
		 matchName = matchTitle.Split('^')[2];
	}
    public IEnumerator CreateMatch(string nameOfMatch)
    {
		// The title is built from the current level, the current round number and the chosen name,
		// in the same layout that ExtractLevelNameAndMatchName takes apart.
		string matchTitle =  LevelSelectionController.GetCurrentLevelName + "^" + currentMatchID + "^" + nameOfMatch;
		
		print("CreateMatch " + matchTitle);

		// Waits frame by frame until any previous match has reported Terminated.
		while(currentMatch != null)
    		yield return null;

    	ExtractLevelNameAndMatchName(matchTitle);	
		print("JoinMatch " + levelToLoadOnConnect + " - " + matchName );
		loadLevelOnConnect = true;
		MatchmakingCriteria criteria = new MatchmakingCriteria();
        criteria.PlayerGroup = 0;
        criteria.MatchName = matchTitle ;
        
        print(" GameManager.PlayerName " +GameManager.PlayerName) ;
        controller = new MatchController();
        // Opens a match with capacity 4 under this player's name; replica create and remove
        // callbacks go to EntityController.
        currentMatch = Network.Badumna.Match.CreateMatch<MatchController>(controller, criteria, 4, GameManager.PlayerName, EntityController.CreateReplica, EntityController.RemoveReplica);
        
        
        // Membership events feed both the controller and this class, and the controller's state
        // changes come back through StateChangedHandler.
        currentMatch.StateChanged += OnMatchStatusChange;
        
        currentMatch.MemberAdded += controller.AddMember;
        currentMatch.MemberAdded += AddMember;
        currentMatch.MemberRemoved += controller.RemoveMember;
        controller.OnStateChanged += StateChangedHandler;
    }
    
    public IEnumerator JoinMatch(MatchmakingResult matchToJoin)
    {
    	while(currentMatch != null)
    		yield return null;

    	ExtractLevelNameAndMatchName(matchToJoin.Criteria.MatchName);
		loadLevelOnConnect = true;
		print("JoinMatch " + levelToLoadOnConnect + " - "+ currentMatchID + " - " + matchName  );
		// The joiner adopts the level named in the title, so its later level lookups match the
		// host's.
		LevelSelectionController.SetCurrentLevel(levelToLoadOnConnect);
		
        state = GameState.JoiningMatch;
        
        controller = new MatchController();
        currentMatch = Network.Badumna.Match.JoinMatch<MatchController>(controller, matchToJoin, GameManager.PlayerName, EntityController.CreateReplica, EntityController.RemoveReplica);
        currentMatch.StateChanged += OnMatchStatusChange;
        
        currentMatch.MemberAdded += controller.AddMember;
        currentMatch.MemberAdded += AddMember;
        currentMatch.MemberRemoved += controller.RemoveMember;
        controller.OnStateChanged += StateChangedHandler;
    }

    public void FindMatch()
    {
        MatchmakingCriteria criteria = new MatchmakingCriteria();
        criteria.PlayerGroup = 0;

        // Clearing the flag first makes the UI show the searching label until HandleMatchQuery
        // runs.
        matchQueryHandled = false;
        state = GameState.FindingMatch;
        Network.Badumna.Match.FindMatches(criteria, HandleMatchQuery);
    }
    
    /// <summary>
    /// This method does not clear currentMatch itself; it stays set until the Terminated status
    /// arrives. It always follows with a new search, which needs instance to have been set in
    /// Awake.
    /// </summary>
    public static void LeaveMatch()
	{
		if(currentMatch != null)
			currentMatch.Leave();

		instance.FindMatch();	
	}
    
    private void HandleMatchQuery(MatchmakingQueryResult result)
    {
        // The list is refilled and the flag set even when the reply carries an error; the error is
        // only logged.
        matchList.Clear();
        foreach (var match in result.Results)
        {
        	matchList.Add(match);
        }
        matchQueryHandled = true;
        if (result.Error != MatchError.Success)
        {
            Debug.LogError("Error: " + result.Error);
        }
    }

    private void AddMember(Match match, MatchMembershipEventArgs e)
    {
        if (GameManager.IsHost)
        {
        }
    }
    /// <summary>
    /// Called by the match controller. Its state replaces this client's state, and a switch to
    /// Spectator also runs HandleMatchStart.
    /// </summary>
    void StateChangedHandler(GameState state)
	{
		this.state = state;

		print("StateChangedHandler");

		if (this.state == GameState.Spectator)
		{
			HandleMatchStart();
			// HandleMatchStart moves on to Loading; a spectator stays one, so the label shows.
			this.state = state;
		}
	}

	private void Trace(string message)
    {
        status += message + "\n";
    }

    /// <summary>
    /// Draws the matchmaking menu for the current state. Buttons only change state or start
    /// coroutines, and the next state is drawn on a later GUI pass.
    /// </summary>
    void MatchmakingWindow(int id)
    {
    	switch(state)
    	{
    	
    	
    		case GameState.Lobby:
    			GUILayout.BeginVertical();
    			
    				
			        GUI.enabled = Network.Badumna.IsLoggedIn;
			        
			        if(GUILayout.Button("Single Player"))
			        {
						Application.LoadLevel(LevelSelectionController.GetCurrentLevelName);
						// The state switch leaves the menu showing the CreatingMatch label.
						state = GameState.CreatingMatch;
			        }
			        
			        if (GUILayout.Button("Create match"))
			        {
			            state = GameState.CreateMatch;
			        }
			
			
			        if (GUILayout.Button("Find match"))
			        {
			            FindMatch();
			        }
			        GUI.enabled = true;
				
				GUILayout.EndVertical();
				break;
				
			case GameState.CreateMatch:
				GUILayout.BeginVertical();
				
				GUI.enabled = Network.Badumna.IsLoggedIn;
                            
                            GUILayout.Label("Match name:");
                            matchNameGui = GUILayout.TextField(matchNameGui);

                            if (GUILayout.Button("Create match"))
                            {
								// Creation runs as a coroutine on the shared instance because it
								// may first have to wait for a previous match to end.
								instance.StartCoroutine(instance.CreateMatch(matchNameGui));
                                state = GameState.CreatingMatch;
                            }
                            if (GUILayout.Button("Back to Menu"))
                            {
                                state = GameState.Lobby;
                            }
                            GUI.enabled = true;
				
				GUILayout.EndVertical();
				
				break;
			case GameState.CreatingMatch:
				GUILayout.Label("Creating match ...");
			
				break;

			case GameState.FindingMatch:
				
				if (matchQueryHandled)
                {
                    if (matchList.Count == 0)
                    {
                        GUILayout.Label("No match found.");
                    }
                    else
                    {
						foreach (MatchmakingResult result in matchList)
                        {
                            GUILayout.BeginHorizontal();

                            // Shows the title with occupied over total slots; 4 slots with 1 empty
                            // gives "Arena^3^default - (3/4)".
                            GUILayout.Label(string.Format("{2} - ({0}/{1})", result.Capacity.NumSlots - result.Capacity.EmptySlots, result.Capacity.NumSlots, result.Criteria.MatchName));
                            if (GUILayout.Button("Join"))
                            {
								instance.StartCoroutine(instance.JoinMatch(result));
                            }
                            GUILayout.EndHorizontal();
                        }
                    }
                    GUILayout.Space(20);
                    if (GUILayout.Button("Back to Menu"))
                    {
                        state = GameState.Lobby;
                    }
                }
                else
                {
                    GUILayout.Label("Searching for match ...");
                }
			
				break;
			case GameState.JoiningMatch:
			
				GUILayout.Label("Joining match ...");
				break;
		}
				
	}
    
    void Update()
    {
    }

    public void RestartLevel()
    {	
    	print("RestartLevel");
    	
    	// Online, peers are told to look for the next round, and this client leaves, increments
    	// the round and recreates a match with the same name, so only the '^round^' part of the
    	// title changes. Offline, the current scene is faded back in.
    	if(Network.OnlineMode)
    	{

			RPCController.CallMethodOnOthers(GameController.instance.JoinNextMatchWhenCreated);
			
			LeaveMatch();

			currentMatchID++;
			instance.StartCoroutine(instance.CreateMatch(instance.matchName));
		
		}
		else
		{
			Fader.nextScene = Application.loadedLevelName;
			Fader.FadeSolid(0.33f);
		}
		
		
    }
    
    /// <summary>
    /// Polls each frame until a listed match has the same name but a different round from the one
    /// just finished, then joins it; if none fits, it sends a new query and keeps waiting. With
    /// round 3 finished, "Arena^4^default" is joined while "Arena^3^default" is skipped. The name
    /// test is a substring match.
    /// </summary>
    public IEnumerator JoinNextGameWhenCreated()
    {
		while(true)
		{
			print("IEnumerator JoinNextGameWhenCreated");
			if(matchQueryHandled)
			{
	            foreach (MatchmakingResult result in matchList)
                {	
	   				print(result.Criteria.MatchName + " " + levelToLoadOnConnect);
	   				if(result.Criteria.MatchName.Contains(matchName))
   					{
						if(!result.Criteria.MatchName.Contains("^" + currentMatchID + "^"))
						{
							instance.StartCoroutine(instance.JoinMatch(result));
							yield break;
						}
					}
				}
				
				FindMatch();
				
			}
			yield return null;
		}
    }

	
	/// <summary>
	/// Online, this tells the host's controller that the player is ready, sending the player name.
	/// Offline, it advances to the next level and loads it directly.
	/// </summary>
	public static void Ready()
	{
		if(Network.OnlineMode)
		{
			if(currentMatch != null)
	    		currentMatch.CallMethodOnHost<string>(currentMatch.Controller.Ready, GameManager.PlayerName);
		}
		else
		{
			LevelSelectionController.IncrementLevel();
			Application.LoadLevel(LevelSelectionController.GetCurrentLevelName);
		}
		

	}
	
	/// <summary>
	/// Online counterpart of the host call in Ready, with no offline branch.
	/// </summary>
	public static void Unready()
	{
		if(currentMatch != null)
    		currentMatch.CallMethodOnHost<string>(currentMatch.Controller.Unready, GameManager.PlayerName);
	}
    
    /// <summary>
    /// Acts only when a GameManager exists: it moves to Loading and attaches a new Chat component
    /// bound to the current match on each call.
    /// </summary>
    public void HandleMatchStart()
    {
		if(GameManager.Manager != null)
		{
			
	        state = GameState.Loading;
	        hideMatchmakingWindow = true;
	        
	        
	        Chat chat = gameObject.AddComponent<Chat>();
	        chat.Match = currentMatch;
		}
    }
    
    private void HandleMatchEnd()
    {
    }
}
