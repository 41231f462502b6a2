/// <summary>
/// The events of MatchController and Timer.
/// </summary>
public delegate void StartMatchHandler();

public delegate void EndMatchHandler();

public delegate void StateChangedHandler(GameState state);

public delegate void EndTimerHandler();
