using System;
using UnityEngine;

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
		LevelProgress progress = SingletonGameObject<Profile>.Instance().Progress();
		int count = 0;
		for (int i = 0; i < CLevel.ENDGAME; ++i)
		{
			if (progress.IsComplitedWithStar(i))
			{
				count++;
			}
		}
		return count;
	}
}
