using System.Collections.Generic;

/// <summary>
/// The levels in the order they are played; the current one is what Single Player and a new match
/// load.
/// </summary>
public static class LevelSelectionController
{
	public static readonly List<string> Levels = new List<string> { "Arena", "Pit" };
	
	static int currentLevel;
	
	public static string GetCurrentLevelName
	{
		get { return Levels[currentLevel]; }
	}
	
	/// <summary>
	/// A name that is not in the list leaves the current level as it is.
	/// </summary>
	public static void SetCurrentLevel(string levelName)
	{
		if (Levels.Contains(levelName))
		{
			currentLevel = Levels.IndexOf(levelName);
		}
	}
	
	/// <summary>
	/// After the last level comes the first again.
	/// </summary>
	public static void IncrementLevel()
	{
		currentLevel = (currentLevel + 1) % Levels.Count;
	}
}
