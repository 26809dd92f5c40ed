/*
 * Stores each achievement's achieved flag for the current player as 1 or 0, under the player name
 * plus "_ach_" plus the achievement's position in AchievementManager's list, so that list's order
 * must stay the same between runs.
 */
using UnityEngine;

public class ProfileAchievements : IStorable
{
	#region Constructor
	
	public ProfileAchievements() { }
	
	#endregion
	
	#region Methods: public
	
	private static string sm_ach = "_ach_";
	
	public void Load()
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		string player = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();
		var achievements = SingletonGameObject<AchievementManager>.Instance().GetAchievements();
		for(int i = 0; i < achievements.Count; ++i)
		{
			// A missing key reads as 0, so achievements that were never stored load as not
			// achieved.
			achievements[i].SetAchieved(storage.GetInt(player + sm_ach + i) == 1 ? true : false);
		}
	}
	
	public void Save()
	{
		string player = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();
		var achievements = SingletonGameObject<AchievementManager>.Instance().GetAchievements();
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		for (int i = 0; i < achievements.Count; ++i)
		{
			storage.SetInt(player + sm_ach + i, achievements[i].IsAchieved() ? 1 : 0);
		}
	}
	
	public void Reset()
	{
		var achievements = SingletonGameObject<AchievementManager>.Instance().GetAchievements();
		for (int i = 0; i < achievements.Count; ++i)
		{
			achievements[i].SetAchieved(false);
		}
	}
	
	/// <summary>
	/// Reset clears the shared achievement objects first, so every flag saved for the new player is
	/// 0.
	/// </summary>
	public void CreatePlayer()
	{
		Reset();
		Save();
	}
	
	public void DeletePlayer(string player)
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		var achievements = SingletonGameObject<AchievementManager>.Instance().GetAchievements();
		for (int i = 0; i < achievements.Count; ++i)
		{
			storage.DeleteKey(player + sm_ach + i);
		}
	}	

	#endregion
}
