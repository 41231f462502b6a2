/*
 * Drives the title menu's online path end to end: the name prompt and login, creating, finding and
 * joining games, backing out, and the in-game chat and network windows. The game plays Alice
 * through Play's clicks, keys and frames, while Client gives a second Badumna peer, Bob, who
 * creates, finds or joins matches directly so that each side can be checked. Match names join the
 * level, an index and a title with '^', and the index must parse as a number. Network results
 * arrive some frames later, so most checks wait on a condition with Until rather than asserting at
 * once.
 */
using System;
using System.Linq;
using Badumna;
using Badumna.Match;
using UnityEditor;
using UnityEngine;
using Xunit;

public class OnlineTests : OnlineTest
{
	[Fact]
	public void OnlineAsksForANameOfAtMost18CharactersAndLogsIn()
	{
		// Six seconds covers the title menu's delay before its buttons appear.
		Play.Wait(6);
		Play.Click("Online Multiplayer");
		// The name field shows only once the server is reached; until then the screen shows the
		// connecting labels.
		Until(() => Play.Screen.Any(c => c.StartsWith("[TextField]")));
		Assert.StartsWith("[TextField] Player ", Play.Screen[0]);
		Play.Type("A name much longer than allowed");
		Play.Frame();
		// The field stops at 18 characters, so 'A name much longer than allowed' keeps only 'A
		// name much longer', which is exactly 18.
		Assert.Equal("[TextField] A name much longer", Play.Screen[0]);
		Play.Click("Confirm Name");
		Play.Wait(0.05f);
		Assert.True(Network.OnlineMode);
		Assert.True(Network.Badumna.IsLoggedIn);
		Assert.Equal("A name much longer", GameManager.PlayerName);
		// Once logged in, the name prompt gives way to the create, find and back menu.
		Assert.Equal(new[] { "[Button] Create a Game", "[Button] Find a Game", "[Button] Back" }, Play.Screen);
	}

	[Fact]
	public void ACreatedGameIsHostedHereAndFoundAndJoinedByAnotherPeer()
	{
		HostGame("Alice", "Duel");
		Assert.True(GameManager.IsHost);
		INetworkFacade bob = Client("Bob");
		// Bob searches for the exact name that Alice's hosted game was given: the level, then
		// index 0, then her title.
		MatchmakingResult result = Find(bob, level + "^0^Duel");
		Assert.Equal(level + "^0^Duel", result.Criteria.MatchName);
		// Alice is already in the game, and three empty slots remain.
		Assert.Equal(3, result.Capacity.EmptySlots);
		Match<MatchController> joined = Join(bob, result, "Bob");
		// Each side learns of the other at its own pace, so both controllers must list two members
		// before the name order is checked.
		Until(() => Members(Matchmaking.currentMatch.Controller).Length == 2 && Members(joined.Controller).Length == 2);
		Assert.Equal(new[] { "Alice", "Bob" }, Members(Matchmaking.currentMatch.Controller));
		Assert.Equal(new[] { "Alice", "Bob" }, Members(joined.Controller));
	}

	[Fact]
	public void FindAGameListsAnotherPeersGameAfterRefreshAndJoinsIt()
	{
		LogIn("Alice");
		Play.Click("Find a Game");
		// With no game yet, the list says so; going back and opening it again shows that the list
		// is rebuilt each time it opens.
		Until(() => Shows("[Label] No games in progress"));
		Play.Click("Back");
		Until(() => Shows("[Button] Create a Game"));
		Play.Click("Find a Game");
		Until(() => Shows("[Label] No games in progress"));
		INetworkFacade bob = Client("Bob");
		Match<MatchController> hosted = Create(bob, "Bob", level + "^0^Bob Game", 4);
		// Bob's game was created after the list was drawn, so it appears only after Refresh.
		Play.Click("Refresh");
		// The list shows the title 'Bob Game' as 'Bob   Game', so that label is the one clicked.
		Until(() => Shows("[Button] Bob   Game"));
		Play.Click("Bob   Game");
		// Joining loads the level, and the join counts as complete only when both sides list two
		// members.
		Until(() => Application.loadedLevelName == level && Members(hosted.Controller).Length == 2 && Members(Matchmaking.currentMatch.Controller).Length == 2);
		Assert.False(GameManager.IsHost);
		Assert.Equal(new[] { "Alice", "Bob" }, Members(Matchmaking.currentMatch.Controller));
	}

	[Fact]
	public void BackFromCreateOrJoinDropsTheNetworkAndReloadsTheTitle()
	{
		LogIn("Alice");
		Play.Click("Back");
		Play.Frame();
		// Back from the create-or-join menu removes the GameManager, clears the Badumna facade and
		// loads the title scene, all within one frame.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GameManager)));
		Assert.Null(Network.Badumna);
		Assert.Equal(Scenes.Title, Application.loadedLevelName);
	}

	[Fact]
	public void AGameWithABadTitleIsNotJoined()
	{
		LogIn("Alice");
		INetworkFacade bob = Client("Bob");
		// The index part is 'x', which cannot be parsed, so clicking the game logs a
		// FormatException and no match is joined.
		Create(bob, "Bob", level + "^x^Odd", 4);
		Play.Click("Find a Game");
		Until(() => Shows("[Button] Odd"));
		Play.Click("Odd");
		Play.Frame();
		Assert.Contains(Play.Log, line => line.StartsWith("FormatException"));
		Assert.Null(Matchmaking.currentMatch);
	}

	[Fact]
	public void TheChatWindowTalksWithTheOtherMemberAndNShowsTheNetworkWindow()
	{
		HostGame("Alice", "Talk");
		INetworkFacade bob = Client("Bob");
		Match<MatchController> joined = Join(bob, Find(bob, level + "^0^Talk"), "Bob");
		string heard = null;
		// Bob's handler keeps the last chat text he receives, so the test can check what Alice's
		// window sent.
		joined.ChatMessageReceived += (m, e) => heard = e.Message;
		Until(() => Members(joined.Controller).Length == 2);
		Matchmaking.instance.HandleMatchStart();
		// The level's chat draws its text area first; it is switched off so that the window's field
		// gets the typing.
		ChatController.Instance.enabled = false;
		Play.Click("Display Chat Window");
		Play.Frame();
		Assert.Contains("[Window] Proximity Chat", Play.Screen);
		Play.Type("hello");
		Play.Frame();
		Play.Click("Send");
		Until(() => heard != null && Shows("[Label] You: hello"));
		// Alice's own window shows 'You: hello', while the other member receives the line with her
		// name in front.
		Assert.Equal("Alice: hello", heard);
		joined.Chat("Bob: hi");
		Until(() => Shows("[Label] Bob: hi"));

		// N opens the network window, and after the chat traffic its outbound byte rate is above
		// 0.
		Play.Key(KeyCode.N);
		Until(() => Shows("[Window] Network Info (N)"));
		Assert.Contains("[Label] Is Host: True", Play.Screen);
		Assert.Contains(Play.Screen, c => c.StartsWith("[Label] OutboundBytesPerSecond: ") && c != "[Label] OutboundBytesPerSecond: 0");
	}

	[Fact]
	public void TheLoginWindowLogsInWithItsNameOnEnter()
	{
		Play.Wait(6);
		Play.Click("Online Multiplayer");
		Until(() => Network.Badumna != null);
		// LoginScreen is added by hand to the GameManager's object once the facade exists, so its
		// window is checked apart from the menu's name prompt.
		LoginScreen login = GameManager.Manager.gameObject.AddComponent<LoginScreen>();
		Until(() => Shows("[Window] Login"));
		Assert.Contains("[TextField] " + login.UserName, Play.Screen);
		// Return confirms the pre-filled UserName without any typing, logs in with it and closes
		// the window.
		Play.Key(KeyCode.Return);
		Play.Wait(0.05f);
		Assert.True(login.HaveLogin);
		Assert.True(Network.Badumna.IsLoggedIn);
		Assert.Equal(login.UserName, GameManager.PlayerName);
		Assert.DoesNotContain("[Window] Login", Play.Screen);
	}
}
