using System;

/// <summary>
/// Finish every level with its star goal; the value is the number of star results.
/// </summary>
[Serializable]
public class CompleteGameWithStarAchievement : Achievement
{
	public CompleteGameWithStarAchievement()
	{
		m_goal = CLevel.ENDGAME;
		m_descKey = "ach_complete_game_star";
	}

	protected override int GetValue()
	{
		return CountLevels(0, CLevel.ENDGAME, true);
	}
}
