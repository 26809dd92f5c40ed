/// <summary>
/// GUI.depth of the in-game layers; a lower depth draws on top. They lie in front of the frontend
/// (11) and behind the tutorial (4) and the system messages (1, 2).
/// </summary>
public enum GUIDepth
{
	DarkWindow = 5,
	Hud = 6,
	Game = 7
}
