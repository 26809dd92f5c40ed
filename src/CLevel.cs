public class CLevel
{
	// Levels in a location, minigame aside.
	public const int LevelCount = 15;
	// Levels in the five locations.
	public const int ENDGAME = 75;
}
