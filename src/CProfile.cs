/// <summary>
/// Holds one constant, MAX_PLAYERS, whose value is 3.
/// </summary>
public class CProfile
{
	public const int MAX_PLAYERS = 3;
}
