/*
 * Holds the current location, level and pause state, and routes scene and level loads.
 * GetRealLevel combines the level with the location into one running index. SetPause drives
 * Time.timeScale and sound. GraphicReset and SwitchLanguage go to the frontend when it is loaded,
 * and otherwise to the in-game managers.
 */
using System;
using UnityEngine;

public class MainManager : SingletonGameObject<MainManager>
{
	protected override void Init()
	{
	}

	public void LoadGame()
	{
		LoadingScreen.Instance().Load("MainGame");
	}

	public void LoadMenu()
	{
        SingletonGameObject<MessageManager>.Instance().Clear();
		LoadingScreen.Instance().Load("Frontend");
	}

	private void StartGame()
	{
		GameManager.Instance().CreateLevel();
	}

	/// <summary>
	/// Unused assets are released and a garbage collection is forced; then GameManager.CreateLevel
	/// rebuilds the level after delay seconds.
	/// </summary>
	public void StartGame( float delay )
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
		Schedule.Action( GameManager.Instance().CreateLevel, delay );
	}

	public void OnGameOver()
	{
		CutsceneManager.Instance().OnGameOver();
		m_curLevel = 14;
	}

	public bool IsCollisionDraw()
	{
		return m_collisionDraw;
	}

	public bool IsMiniGame()
	{
		return m_curLevel == 15;
	}

	public int GetCurrentLevel()
	{
		return m_curLevel;
	}

	/// <summary>
	/// For location 2 and level 3, this gives 3 + 2 * CLevel.LevelCount, so each location covers
	/// its own block of indices.
	/// </summary>
	public int GetRealLevel()
	{
	    return m_curLevel + m_currentLocation * CLevel.LevelCount;
	}

	public void SetCurrentLevel(int level)
	{
		m_curLevel = level;
	}

	public int GetCurrentLocation()
	{
		return m_currentLocation;
	}

	public void SetCurrentLocation(int location)
	{
		// Clamped to 0..4, the five entries of GameManager's environment list. Out-of-range values
		// select the nearest end.
		m_currentLocation = Mathf.Clamp(location, 0, 4);
	}

	public bool IsPause()
	{
		return m_isPause;
	}

	public void SetPause(bool pause)
	{
		// Unpausing when not paused does nothing. Pausing always notifies the sound manager, even
		// when already paused.
		if (!pause && !m_isPause)
			return;

        Singleton<SoundManager>.Instance().OnPause(pause);
		m_isPause = pause;

		if (pause)
		{
			Time.timeScale = 0;
		}
		else if ( !SingletonGameObject<TutorialManager>.Instance().IstutorialPause() )
		{
			// Time resumes only if the tutorial is not holding its own pause; otherwise timeScale
			// stays 0.
			Time.timeScale = 1;
		}
	}

	public void GraphicReset()
	{
		// Skips the reset while a call to it is already scheduled.
		if (SingletonGameObject<ScheduleHelper>.Instance().HaveAction(GraphicReset))
			return;

		if (FrontendManager.Instance().IsLoaded())
		{
			FrontendManager.Instance().GraphicReset();
		}
		else
		{
			// In-game managers are reset only during a live session with no cutscene or loading
			// screen showing.
			if (!CutsceneManager.Instance().IsActive() && !LoadingScreen.Instance().IsLoading() && 
				GameManager.IsAlive() && GameManager.Instance().GetCurrentSession() != null)
			{
				if (IsMiniGame())
				{
					MiniGameManager.Instance().Reset();
				}
				else
				{
					CustomerManager.Instance().Reset();
					ProgressManager.Instance().GraphicReset();
				}
				KitchenManager.Instance().Reset();
			}
		}

        // The HUD is rebuilt whenever a GameManager exists, whether or not a session is running.
        if ( GameManager.IsAlive() )
		    HudManager.Instance().GraphicReset();

		SingletonGameObject<TutorialManager>.Instance().ResetPosition();
		SingletonGameObject<SystemMessageManager>.Instance().Reset();
        SingletonGameObject<MessageManager>.Instance().GraphicReset();
	}

	public void SwitchLanguage()
	{
		if (FrontendManager.Instance().IsLoaded())
		{
			FrontendManager.Instance().GraphicReset();
			SingletonGameObject<TutorialManager>.Instance().Reset();
		}
		else
		{
			HudManager.Instance().GraphicReset();
			SingletonGameObject<TutorialManager>.Instance().ResetText();

			if (ProgressManager.IsAlive())
				ProgressManager.Instance().OnLanguageChange();
		}

		SingletonGameObject<AchievementManager>.Instance().OnLanguageChange();
		SingletonGameObject<MessageManager>.Instance().OnLanguageChange();
	}

	private int m_currentLocation;
	private int m_curLevel;
	[SerializeField]
	private bool m_collisionDraw;
	private bool m_isPause=false;
}
