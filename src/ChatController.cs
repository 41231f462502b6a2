/*
 * Draws a fading chat overlay whose messages are replicated to every peer. Enter switches into
 * typing mode, and a second Enter sends the text to all peers through
 * RPCController.CallMethodOnAll, which runs AddMessage on each of them; Escape cancels. The
 * message list is static and so shared by every instance. Update and AddMessage reset a fade
 * timer, and ChatWindow turns that timer into an alpha, so the overlay stays opaque while typing
 * or just after a message and then fades out. Only the host registers the component as a hosted
 * entity, and it disables itself outside online mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Badumna;
using Badumna.Autoreplication;
using Badumna.Autoreplication.Serialization;

public class ChatController : MonoBehaviour
{
	public static ChatController Instance
	{
		get
		{
			// Falls back to a scene search when Awake has not set the instance.
			if (instance == null)
			{
				// (This should only happen if the object fails to initialise properly)
				instance = FindObjectOfType(typeof(ChatController)) as ChatController;
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Returns true if the user is currently typing a message.
	/// </summary>
	public static bool IsFocused
	{
		get
		{
			if (instance == null)
			{
				return false;
			}
			// Reports the typing-mode flag, and false before any instance has woken.
			return instance.display;
		}
	}
	

	private static List<ChatMessage> messages = new List<ChatMessage>();
	private static ChatController instance;
	
	private bool wasDisplay;
	private bool display;
	private float fadeInterval = 3;
	private float waitToFade = 7;
	/// <summary>
	/// Counts down from fadeInterval + waitToFade, 10 seconds: alpha stays 1 for the first 7
	/// seconds, then ramps to 0 over the last 3.
	/// </summary>
	private float fadeTimer;
	private string typedMessage = string.Empty;

	public GUISkin skin;

	bool entereReleased = false;

	public Color[] colors;

	private bool enter = false;
	
	void Awake()
	{
		instance = this;

		// Only the host registers this object with EntityController.
		if (GameManager.IsHost)
		{
			EntityController.RegisterHostedEntity(this, EntityType.ChatController);
		}
	}
	
	void Start()
	{
		if (!Network.OnlineMode)
		{
			enabled = false;
			
		}
	}

	void Update()
	{
		if (display)
		{
			// The timer is pinned at its full value while typing, so fading starts only after
			// typing mode closes.
			fadeTimer = (fadeInterval + waitToFade);
		}
		else
		{
			if (fadeTimer > 0)
			{
				fadeTimer -= Time.deltaTime;
				fadeTimer = Mathf.Max(fadeTimer, 0);
			}
		}
	}

	/// <summary>
	/// This runs on every peer through CallMethodOnAll. Newlines are stripped, and the fade
	/// restarts on each peer that receives the message.
	/// </summary>
	[Replicable]
	private void AddMessage(string sender, string text)
	{
		ChatMessage message = new ChatMessage();
		message.text = text;
		message.text = message.text.Replace("\n", string.Empty);
		message.sender = sender;
		messages.Add(message);
		fadeTimer = (fadeInterval + waitToFade);
	}
	
	void ChatWindow(int id)
	{
		// With a timer of 4.5, 4.5 / 3 clamps to 1; with a timer of 1.5 the alpha is 0.5.
		float percent = Mathf.Clamp01(fadeTimer / fadeInterval);

		GUI.skin = skin;
		// Naming the text area lets FocusControl below target it.
		GUI.SetNextControlName("MyTextField");
		Color col = Color.white;
		col.a = percent;
		GUI.color = col;
		if (display)
		{
			typedMessage = GUILayout.TextArea(typedMessage, 200, GUILayout.Height(50));
		}
		else
		{
			// When not typing, a fixed prompt is shown and the user's input is not read.
			GUILayout.TextArea("\nPress Enter to Chat...", 200, GUILayout.Height(50));
		}
		GUI.SetNextControlName(String.Empty);

		if (display)
		{
			GUI.FocusControl("MyTextField");
		}
		else
		{
			GUI.FocusControl(String.Empty);
		}

		// Strips any newline that the Enter keypress put into the text area.
		typedMessage = typedMessage.Replace("\n", string.Empty);
		GUI.contentColor = Color.white;
		// Iterates from the end, so the newest message is drawn first.
		for (int i = messages.Count - 1; i >= 0; i--)
		{
			// colors needs at least one entry: with none, Random.Range(0, 0) returns 0 and the
			// index is out of range.
			col = colors[UnityEngine.Random.Range(0, colors.Length)];
			col.a = percent;
			GUI.color = col;
			// Shifts the sender label down by 8, then resets the offset so the message text is not
			// shifted.
			GUI.skin.GetStyle("label").contentOffset = new Vector2(0, 8);
			GUILayout.Label(messages[i].sender);
			GUI.skin.GetStyle("label").contentOffset = new Vector2(0, 0);

			col = Color.white;
			col.a = percent;
			GUI.color = col;
			GUILayout.Label(messages[i].text);
		}
	}

	void OnGUI()
	{
		// Evaluated for each GUI event, so enter is true only during the Return key-down event.
		enter = Event.current.keyCode == KeyCode.Return && Event.current.type == EventType.keyDown;
		bool escape = Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.keyDown;

		if (enter)
		{
			print (enter);
			if (display)
			{
				if (typedMessage != "\n")
				{
					string name = "Me";
					// The sender falls back to "Me" when no match is current.
					if (Matchmaking.currentMatch != null)
					{
						name = Matchmaking.currentMatch.MemberIdentity.Name;
					}
					RPCController.CallMethodOnAll(AddMessage, name, typedMessage);
				}
				typedMessage = string.Empty;
			}
			// The first Enter opens typing mode, and the second sends the text and closes it.
			display = !display;
			print ("display " + display);
		}

		if (escape)
		{
			typedMessage = string.Empty;
			display = false;
		}

		GUI.color = new Color(1, 1, 1, 0.1f);
		// For a screen 600 tall, the area starts at y 100 and is 400 tall and 300 wide, at the
		// left edge.
		GUILayout.BeginArea(new Rect(0, UnityEngine.Screen.height / 6, 300, UnityEngine.Screen.height * 4 / 6));
		ChatWindow(0);
		GUILayout.EndArea();
	}
}

internal class ChatMessage
{
	public string text;
	public string sender;
}
