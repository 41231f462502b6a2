/*
 * Shows a draggable chat window for a Badumna match, shown and hidden with a toggle. Start
 * subscribes to the match's chat event and sizes the window by the GUI scale. OnGUI draws the
 * toggle and, while it is on, the window whose contents MakeWindow lays out. Incoming messages go
 * into a local history and force the window open. Sent text goes to the match prefixed with the
 * member's name, while the local copy reads "You". Match must be assigned before Start runs.
 */
using UnityEngine;

using Badumna;
using Badumna.DataTypes;
using Badumna.Match;

using System.Collections.Generic;

public class Chat : MonoBehaviour
{
	public Match<MatchController> Match;

	private Rect chatRect;
	private string messageText = string.Empty;
	private List<string> messageHistory = new List<string>();

	private bool show;
	private Vector2 scrollPosition;
	
	void Start()
	{
		// A new delegate over the same method and target compares equal, so the matching
		// unsubscribe in OnDisable removes this handler.
		Match.ChatMessageReceived += new GenericEventHandler<Match, MatchChatEventArgs>(HandleChatMessage);
		// At GuiScale 1 this is x 2, y 45, 220 wide and 275 tall.
		chatRect = new Rect(2 * GameManager.Manager.GuiScale, 45 * GameManager.Manager.GuiScale, 220 * GameManager.Manager.GuiScale, 275 * GameManager.Manager.GuiScale);
	}

	void OnGUI()
	{
		GUILayoutOption[] toggleOption = new GUILayoutOption[] { GUILayout.Width(150 * GameManager.Manager.GuiScale), GUILayout.Height(20 * GameManager.Manager.GuiScale) };
		show = GUILayout.Toggle(show, show ? "Hide Chat Window" : "Display Chat Window", toggleOption);

		if (show)
		{
			// GUI.Window returns the rect after any drag, so storing it keeps the window where the
			// user left it.
			chatRect = GUI.Window(0, chatRect, MakeWindow, "Proximity Chat");
		}
	}

	void OnDisable ()
	{
		Match.ChatMessageReceived -= new GenericEventHandler<Match, MatchChatEventArgs>(HandleChatMessage);
		Destroy(this);
	}

	void SendMessage()
	{
		// With member name P and text hi, peers receive "P: hi".
		Match.Chat(string.Format("{0}: {1}", Match.MemberIdentity.Name, messageText));
		messageHistory.Add(string.Format("You: {0}", messageText));
		messageText = string.Empty;
	}

	void HandleChatMessage(Match match, MatchChatEventArgs e)
	{
		// Each arrival pushes the scroll down by 25 so newer lines come into view.
		scrollPosition += new Vector2(0, 25);
		show = true;
		messageHistory.Add(e.Message);
	}

	void MakeWindow(int id)
	{
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		foreach (string message in messageHistory)
		{
			GUILayout.Label(message);
		}
		GUILayout.EndScrollView();
		GUILayout.BeginVertical();
		messageText =
			GUILayout.TextField(messageText,
			GUILayout.Width(200 * GameManager.Manager.GuiScale),
			GUILayout.Height(20 * GameManager.Manager.GuiScale));

		GUILayout.BeginHorizontal(GUILayout.Width(200 * GameManager.Manager.GuiScale) );
		// Enter is read from the raw current event, so pressing it sends just as the Send button
		// does.
		bool isenter =  Event.current.type == EventType.keyDown &&
			Event.current.character == '\n';
		bool sendPressed = GUILayout.Button("Send",
			    GUILayout.Width(98 * GameManager.Manager.GuiScale),
			    GUILayout.Height(20 * GameManager.Manager.GuiScale));

		if (isenter || sendPressed)
		{
			SendMessage();
		}

		if (GUILayout.Button("Clear",
			    GUILayout.Width(98 * GameManager.Manager.GuiScale),
			    GUILayout.Height(20 * GameManager.Manager.GuiScale)))
		{
			messageHistory.Clear();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		// Called last so the controls above get their clicks before the rest of the window becomes
		// a drag handle.
		GUI.DragWindow();
	}
}
