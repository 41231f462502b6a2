/// <summary>
/// Game states, valued in declaration order from Lobby (0) to Spectator (7).
/// </summary>
public enum GameState
{
	Lobby,
	CreateMatch,
	CreatingMatch,
	FindingMatch,
	JoiningMatch,
	JoinedMatch,
	Loading,
	Spectator
}
