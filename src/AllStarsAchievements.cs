using System;
using UnityEngine;

/// <summary>
/// Every star of one location: the value is the best count of star results in a location.
/// </summary>
[Serializable]
public class AllStarsAchievements : Achievement
{
	public AllStarsAchievements()
	{
		m_goal = CLevel.LevelCount;
		m_descKey = "ach_all_stars";
	}

	protected override int GetValue()
	{
		int best = 0;
		for (int location = 0; location < CLevel.ENDGAME / CLevel.LevelCount; ++location)
		{
			best = Mathf.Max(best, CountLevels(location * CLevel.LevelCount, CLevel.LevelCount, true));
		}
		return best;
	}
}
