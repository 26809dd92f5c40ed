/*
 * Builds and runs one level of play. CreateLevel first clears kitchen and element state, then
 * loads the location's shared settings and either a numbered level or the location's mini game
 * from Resources. It then starts each gameplay manager in turn. Update drives those managers every
 * frame, choosing between the mini game and the customer and coin-collection path by m_isMiniGame.
 * A non-null m_currentSession marks a game in progress: LoadGame creates it, OnGameEnd ends and
 * clears it, and other managers test it before acting.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class GameManager : SingletonGameObject<GameManager>
{
    /// <summary>
    /// Indexed by MainManager's current location to build Resources paths. MainManager clamps the
    /// location to 0..4, which matches these five entries.
    /// </summary>
    static string[] sm_envs = { "Italy", "Tropics", "USA", "Oriental", "France" };

	[SerializeField]
	private LevelItem m_levelItem;

	private LevelSettings m_levelSettings;
	private CommonSettings m_commonSettings;
	private CurrentSession m_currentSession=null;
	private bool m_isMiniGame=false;
	private bool m_isPaused=false;

	static GameManager()
	{
	    sm_dontDestoyOnLoad = false;
	}

	protected override void Init()
	{
	    CreateLevel();

	    SoundManager.Instance().RegisterSound(audio, true);
	}

	/// <summary>
	/// Clean must run before LoadGame. Clean reads the m_isMiniGame value left by the previous
	/// level to free the mini game manager, and LoadGame overwrites that flag.
	/// </summary>
	public void CreateLevel()
	{
        Clean();
        LoadCommon();
        LoadGame();
	}

	public bool IsPaused()
	{
		return m_isPaused;
	}

	/// <summary>
	/// Path of the loaded common settings. LoadCommon reloads only when the location's path
	/// differs, so replaying in the same location reuses the instance and only calls Init again.
	/// </summary>
	private string m_commonSettingsPath = string.Empty;
	private void LoadCommon()
	{
		int location = MainManager.Instance().GetCurrentLocation();

		string path = "Levels/" + sm_envs[location] + "/CommonSettings";

		if (path != m_commonSettingsPath)
		{
			CommonSettings prefab = Resources.Load(path) as CommonSettings;
			m_commonSettings = Instantiate(prefab) as CommonSettings;
			m_commonSettingsPath = path;

            audio.clip = m_commonSettings.GetMainTheme();
		}

		m_commonSettings.Init();
	}

	private void LoadGame()
	{
		int location = MainManager.Instance().GetCurrentLocation();
		int level = MainManager.Instance().GetCurrentLevel();

		// Level indices from 0 to LevelCount - 1 load a numbered level. Any index at or above
		// LevelCount loads the location's mini game instead.
		if (level < CLevel.LevelCount)
		{
			// The file suffix is the one-based index padded to two digits. Level 0 gives Level_01
			// and level 9 gives Level_10, so location 0, level 0 loads Levels/Italy/Level_01.
			string level_id = (level + 1).ToString();
			if (level_id.Length < 2)
			{
				level_id = "0" + level_id;
			}
			string path = "Levels/" + sm_envs[location] + "/Level_" + level_id;

			LevelSettings prefab = Resources.Load(path) as LevelSettings;
			m_levelSettings = Instantiate(prefab) as LevelSettings;

			MessageManager.Instance().StartGame();
			SceneHelper.Instance().SetLevelConfig(m_levelSettings, m_commonSettings);
			SceneHelper.Instance().CreateLevel();

			var customers = m_levelSettings.GetCustomers();
			CustomerManager.Instance().Init(customers, null, m_commonSettings.GetAtlas());

			ProgressManager.Instance().SetGoal(m_levelSettings.GetCoinGoal(), m_levelSettings.GetCoinStarGoal());
			// Level time is read from CustomerManager, so this must follow CustomerManager.Init
			// above.
			ProgressManager.Instance().SetLevelTime(CustomerManager.Instance().GetLevelTime());

			Profile.Instance().Progress().OnStartGame(MainManager.Instance().GetRealLevel());

			m_isMiniGame = false;
		}
		else
		{
			string path = "Levels/" + sm_envs[location] + "/MiniGame";

			MiniGameConfig prefab = Resources.Load(path) as MiniGameConfig;

			SceneHelper.Instance().CreateMiniGame(prefab, m_commonSettings);
			// For the mini game, the duration comes straight from the config asset.
			ProgressManager.Instance().SetLevelTime(prefab.m_gameTime);

			m_isMiniGame = true;
		}

		ProgressManager.Instance().StartGame();
		HudManager.Instance().StartGame();

		// A fresh session per level; it stays non-null until OnGameEnd.
		m_currentSession = new CurrentSession();
		m_currentSession.StartGame();
		SingletonGameObject<AchievementManager>.Instance().StartGame();

		SingletonGameObject<TutorialManager>.Instance().StartGame(MainManager.Instance().GetCurrentLevel(), MainManager.Instance().GetCurrentLocation());

        audio.Play();
        m_moneyCollector.Init();

        // The HUD is re-enabled 0.03 s later through the overload that leaves it off while a
        // system message is showing. HudManager disables itself on Retry and StartGame until this
        // fires.
        Schedule.Action( HudManager.Instance().SetEnabled, 0.03f );
    }

	protected override void DeInit()
	{
		Clean();

        SoundManager.Instance().DeregisterSound(audio, true);

		base.DeInit();
	}

	private void Clean()
	{
		ElementsManager.Instance().Clean();
		KitchenManager.Instance().Clean();

		if (m_isMiniGame)
		{
			MiniGameManager.FreeInstance();
		}
	}

	void Update()
	{
        // Skips the frame only when time is frozen yet a non-zero delta is reported. With a zero
        // time scale and a zero delta, the managers still tick but no time advances.
        if (Time.timeScale == 0 && Time.deltaTime != 0)
            return;

        float delta = Time.deltaTime;
        ElementsManager.Instance().Tick( delta );
        KitchenManager.Instance().Tick( delta );

        if ( m_isMiniGame )
        {
            MiniGameManager.Instance().Tick( delta );
        }
        else
        {
            // Customers and coin collection run only outside the mini game, and CustomerManager
            // ticks without a delta.
            CustomerManager.Instance().Tick();
            m_moneyCollector.Tick( delta );
        }

        HudManager.Instance().Tick( );
        ProgressManager.Instance().Tick();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// m_isPaused tracks the application pause state even with no session. Audio is paused or
		// resumed only while a session exists.
		m_isPaused = pauseStatus;
		if (Instance().GetCurrentSession() != null)
		{
			if (pauseStatus)
			{
				audio.Pause();
			}
			else
			{
				audio.Play();
			}
		}
	}

	void OnGUI()
	{
        // Customers are drawn only on Layout and Repaint events, so other GUI events pass without
        // redrawing.
        if (Event.current.type == EventType.Repaint || Event.current.type == EventType.Layout)
        {
		    GUI.depth = (int)(GUIDepth.Game);

			if (!m_isMiniGame)
			{
				CustomerManager.Instance().Draw();
			}
        }
	}

	/// <summary>
	/// Tutorial, kitchen food and upgrades are cleared before customers and the session end. The
	/// session is nulled before progress stops, so the session checks in HudManager and MainManager
	/// treat the game as over afterwards.
	/// </summary>
	public void OnGameEnd()
	{
        SingletonGameObject<TutorialManager>.Instance().EndGame();

		KitchenManager.Instance().CleanFood();
		SingletonGameObject<UpgradesManager>.Instance().Clean();
		
		CustomerManager.Instance().EndGame();
		m_currentSession.EndGame();
		SingletonGameObject<AchievementManager>.Instance().EndGame();
		
		if (m_isMiniGame)
		{
			MiniGameManager.Instance().Clean();
		}
		
		m_currentSession = null;

		ProgressManager.Instance().SetGameInProgress(false);
	}
	
	public bool IsMiniGameLoaded()
	{
		return m_isMiniGame;
	}

	public LevelItem GetProtoLevelItem()
	{
		return m_levelItem;
	}

	public CurrentSession GetCurrentSession()
	{
		return m_currentSession;
	}

	public float GetStarGoalCoef()
	{
		return m_starGoalCoef;
	}

	/// <summary>
	/// Returned by GetStarGoalCoef; defaults to 0.67 unless set in the inspector.
	/// </summary>
	[SerializeField]
	private float m_starGoalCoef = 0.67f;

    /// <summary>
    /// Collects the coins reported through AddCoinsToCollect and OnCoinsTake. LoadGame initializes
    /// it, and Update ticks it only in regular levels.
    /// </summary>
    private MoneyCollector m_moneyCollector = new MoneyCollector();
    public void AddCoinsToCollect( CoinsItem coins )
    {
        m_moneyCollector.AddCoinsToCollect( coins );
    }
    public void OnCoinsTake( CoinsItem coins )
    {
        m_moneyCollector.OnCoinsTake( coins );
    }
}
