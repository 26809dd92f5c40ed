using System;
using UnityEngine;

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
		LevelProgress progress = SingletonGameObject<Profile>.Instance().Progress();
		int count = 0;
		for (int i = 0; i < CLevel.ENDGAME; ++i)
		{
			// Above 1 is a finished level (see LevelProgress).
			if (progress.GetLevelResult(i) > 1)
			{
				count++;
			}
		}
		return count;
	}
}
