/*
 * Keeps one player's level results as a list of ENDGAME codes (0 not played, 1 started, 2 finished
 * without the goal, 3 goal met, 4 star goal met), along with the highest unlocked level and a
 * game-completed flag. Load and Save move this data through BinaryStorage under keys prefixed with
 * the current player's name from Profile, so a player must be selected first. Game events change
 * the codes and then call Save, which only fills the storage dictionaries; UpdateProgress also
 * calls Profile.Save, which writes the file.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelProgress : IStorable
{
	#region Fields

	private List<int> m_progress;
	private int m_currentLevel;
	private bool m_gameCompleted;

	#endregion

	#region Constructor	

	public LevelProgress() { }

	#endregion

	#region Methods: public

	private static string sm_current_level = "_current_level";
	private static string sm_level_progress = "_level_progress_";
	private static string sm_game_completed = "_game_comleted_";

	public void Load()
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		string player = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();
		m_progress = new List<int>(CLevel.ENDGAME);
		for(int i = 0; i < CLevel.ENDGAME; ++i)
		{
			m_progress.Add(0);
		}
		// Only slots up to the unlocked level are stored, so only those are read and the rest stay
		// 0.
		m_currentLevel = storage.GetInt(player + sm_current_level);
		for(int i = 0; i <= m_currentLevel; ++i)
		{
			m_progress[i] = storage.GetInt(player + sm_level_progress + i);
		}
		m_gameCompleted = storage.GetInt(player + sm_game_completed) == 0 ? false : true;
	}
	
	public void Save()
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		string player = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();
		// The clamped value is used because m_currentLevel can reach ENDGAME after the last level
		// is won, and the loop would then index past the list.
		int curLevel = GetCurrentLevel(false);
		storage.SetInt(player + sm_current_level, curLevel);
		for(int i = 0; i <= curLevel; ++i)
		{
			storage.SetInt(player + sm_level_progress + i, m_progress[i]);
		}
		storage.SetInt(player + sm_game_completed, m_gameCompleted ? 1 : 0);
	}
	
	public void CreatePlayer(string playerName)
	{
		// A null list means Load never ran; otherwise the existing list is zeroed in place.
		if (m_progress != null)
		{
			Reset();
		}
		else
		{
			m_progress = new List<int>(CLevel.ENDGAME);
			for(int i = 0; i < CLevel.ENDGAME; ++i)
			{
				m_progress.Add(0);
			}
			m_gameCompleted = false;
		}
		Save();
	}
	
	public void Reset()
	{
		for(int i = 0; i < CLevel.ENDGAME; ++i)
		{
			m_progress[i] = 0;
		}
		m_currentLevel = 0;
		m_gameCompleted = false;
	}

	public void UpdateProgress(int level)
	{
		// Results change only when the goal was met or the player's mode flag is set; otherwise
		// only the saves run.
		if(ProgressManager.Instance().IsGoalAchieved() || SingletonGameObject<Profile>.Instance().Players().GetMode())
		{
			if(level == m_currentLevel)
			{
				++m_currentLevel;
			}

			// Codes only move upward; for example, code 1 with no goal met (mode set) becomes 2,
			// and code 3 stays 3 when only the goal is met.
			switch(m_progress[level])
			{
				case 1:
					if(ProgressManager.Instance().IsStarGoalAchieved())
					{
						m_progress[level] = 4;
					}
					else if (ProgressManager.Instance().IsGoalAchieved())
					{
						m_progress[level] = 3;
					}
					else
					{
						m_progress[level] = 2;
					}
				break;
				case 2:
					if(ProgressManager.Instance().IsStarGoalAchieved())
					{
						m_progress[level] = 4;
					}
					else if (ProgressManager.Instance().IsGoalAchieved())
					{
						m_progress[level] = 3;
					}
				break;
				case 3:
					if(ProgressManager.Instance().IsStarGoalAchieved())
					{
						m_progress[level] = 4;
					}
				break;
			}
			// changing star value back
			if(ProgressManager.Instance().IsStarGoalAchieved())
			{
				m_progress[level] = 4;
			}
			else if (m_progress[level] < 3)
			{
				// This also covers codes the switch skips, such as 0 for a level never started,
				// which becomes 3 when the goal was met; the step to 2 needs a code of 1.
				if (ProgressManager.Instance().IsGoalAchieved())
				{
					m_progress[level] = 3;
				}
				else if (SingletonGameObject<Profile>.Instance().Players().GetMode() &&
					m_progress[level] == 1)
				{
					m_progress[level] = 2;
				}
			}
		}
		Save();
		SingletonGameObject<Profile>.Instance().Save();
	}

	public void OnStartGame(int level)
	{
		// A level is marked as started only if it had no result, so an earlier result is never
		// lowered.
		if (m_progress[level] == 0)
		{
			m_progress[level] = 1;
		}
		Save();
	}

	public void DeletePlayer(string player)
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		storage.DeleteKey(player + sm_current_level);
		for(int i = 0; i < CLevel.ENDGAME; ++i)
		{
			storage.DeleteKey(player + sm_level_progress + i);
		}
	}

    public void UnlockNextLevel()
    {
        if (m_currentLevel < CLevel.ENDGAME - 1)
        {
			++m_currentLevel;
			Save();
		}
    }

	public void UnlockNextLevelWithStar()
	{
		if (m_currentLevel < CLevel.ENDGAME - 1)
		{
			++m_currentLevel;
			// The level just passed, now at m_currentLevel - 1, gets the star code.
			m_progress[m_currentLevel - 1] = 4;
			Save();
		}
	}

    public void UnlockLevels()
    {
		m_currentLevel = CLevel.ENDGAME - 1;
		Save();
    }

	public int GetCurrentLevel(bool real = false)
	{
		if (!real)
		{
			return Mathf.Min(m_currentLevel, CLevel.ENDGAME - 1);
		}
		else
		{
			return m_currentLevel;
		}
	}

	public bool IsLevelPlayed(int level)
	{
		return m_progress[level] > 0;
	}

	public bool IsComplitedWithStar(int level)
	{
		return m_progress[level] == 4;
	}

	public bool IsComplitedInRelaxedMode(int level)
	{
		return m_progress[level] == 2;
	}

	public bool IsLocationComplited(int location)
	{
		if(IsLevelsCompleted())
			return true;

		// Each location holds LevelCount levels, so location 0 counts as done once m_currentLevel
		// reaches LevelCount, and location 1 once it reaches twice that.
		return m_currentLevel >= CLevel.LevelCount * (location + 1);
	}

	public bool IsLevelsCompleted()
	{
		// Codes 2, 3 and 4 all count as finishing the last level; 1 only means it was started.
		return m_progress[CLevel.ENDGAME - 1] > 1;
	}

	public int GetLevelResult(int lvl)
    {
        return m_progress[lvl];
    }

	#endregion

	#region Properties

	public bool GameEnded
	{
		get
		{
			return m_gameCompleted;
		}
		set
		{
			m_gameCompleted = value;
		}
	}

	#endregion
}
