using System;

/// <summary>
/// Finish every level; the value is the number of levels finished.
/// </summary>
[Serializable]
public class CompleteGameAchievement : Achievement
{
	public CompleteGameAchievement()
	{
		m_goal = CLevel.ENDGAME;
		m_descKey = "ach_complete_game";
	}

	protected override int GetValue()
	{
		return CountLevels(0, CLevel.ENDGAME, false);
	}
}
