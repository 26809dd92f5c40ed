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
		LevelProgress progress = SingletonGameObject<Profile>.Instance().Progress();
		int best = 0;
		for (int location = 0; location < CLevel.ENDGAME / CLevel.LevelCount; ++location)
		{
			int stars = 0;
			for (int i = 0; i < CLevel.LevelCount; ++i)
			{
				if (progress.IsComplitedWithStar(location * CLevel.LevelCount + i))
				{
					stars++;
				}
			}
			best = Mathf.Max(best, stars);
		}
		return best;
	}
}
