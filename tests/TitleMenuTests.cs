/*
 * Checks the title menu's timing, and the online path when no server answers.
 */
using System;
using UnityEditor;
using UnityEngine;
using Xunit;

public class TitleMenuTests : GameTest
{
	static readonly string[] FirstScreen = { "[Button] Single Player", "[Button] Online Multiplayer" };

	[Fact]
	public void MenuStaysHiddenUntilItsDelayThenOffersBothModes()
	{
		// At 5.8 seconds nothing is drawn; by 6 seconds the two mode buttons show.
		Play.Wait(5.8f);
		Assert.Empty(Play.Screen);
		Play.Wait(0.2f);
		Assert.Equal(FirstScreen, Play.Screen);
	}

	[Fact]
	public void OnlineWaitsForTheServerAndBackReturnsToTheFirstScreen()
	{
		// The server address points at an unused local port, so the connecting screen stays up and
		// Badumna is never set.
		Environment.SetEnvironmentVariable("BADUMNA_SERVER", "127.0.0.1:" + UnusedPort());
		Play.Wait(6);
		Play.Click("Online Multiplayer");
		Play.Wait(0.1f);
		GameManager manager = UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager;
		Assert.NotNull(manager.GetComponent<Matchmaking>());
		Assert.NotNull(manager.GetComponent<Network>());
		Assert.Null(Network.Badumna);
		Assert.Equal(new[] { "[Label] Connecting to Server ...", "[Label] This may take a while", "[Button] Back" }, Play.Screen);

		Play.Click("Back");
		Play.Wait(0.1f);
		// Back from the connecting screen removes the GameManager and returns to the two buttons.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GameManager)));
		Assert.Equal(FirstScreen, Play.Screen);
	}
}
