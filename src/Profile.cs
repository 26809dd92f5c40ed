using UnityEngine;

public class Profile : SingletonGameObject<Profile>
{
    #region Fields

    private ProfilePlayers m_players = new ProfilePlayers();
    private bool m_fullGame;
	private bool m_rateUsShown;
    private ProfileSettings m_settings = new ProfileSettings();
    private LevelProgress m_progress = new LevelProgress();
    private ProfileUpgrades m_upgrades = new ProfileUpgrades();
	private ProfileStatistics m_profStatistics = new ProfileStatistics();
	private ProfileAchievements m_achievements = new ProfileAchievements();
	private ProfileTutorial m_tutorial = new ProfileTutorial();

	private string m_fullGameKey = "is_fullGame";
	private string m_rateUsShownKey = "is_rated";

    #endregion

    #region MonoBehaviour Functions

	/// <summary>
	/// Game start, initialization point
	/// </summary>
	protected override void Init()
	{
		base.Init();

        // Pre-create binary storage
        Singleton<BinaryStorage>.Instance();

		// Load state
		LoadAll();
	}

	/// <summary>
	/// Called when [application pause].
	/// </summary>
	/// <param name="pauseStatus">if set to <c>true</c> [pause status].</param>
    private void OnApplicationPause(bool pauseStatus)
    {
		// Saves only when the app goes to the background. Resuming does nothing here.
		if (pauseStatus)
		{
			var stats = m_profStatistics.GetStatistics();
			// The counter is bumped and saved before the full Save, which flushes the storage to
			// disk.
			stats[Statistics.Key.st_quits_after_rateus] += 1;
			// Statistics are saved under the player's name, so only while a player is selected.
			if (m_players.GetCurrentPlayer() != -1)
				m_profStatistics.Save();

            Save();
        }
    }

	/// <summary>
	/// Called when [application quit].
	/// </summary>
	private void OnApplicationQuit()
	{
		var stats = m_profStatistics.GetStatistics();
		stats[Statistics.Key.st_quits_after_rateus] += 1;
		// Statistics are saved under the player's name, so only while a player is selected.
		if (m_players.GetCurrentPlayer() != -1)
			m_profStatistics.Save();

		Save();
	}

	/// <summary>
	/// Save state to Binary storage
	/// </summary>
    public void Save()
    {
        // Save players info
        m_players.Save();

        // Save other info
        Singleton<BinaryStorage>.Instance().SetInt(m_fullGameKey, m_fullGame ? 1 : 0);

		Singleton<BinaryStorage>.Instance().SetInt(m_rateUsShownKey, m_rateUsShown ? 1 : 0);

        Singleton<BinaryStorage>.Instance().Save();
    }

	/// <summary>
	/// Called when [destroy].
	/// </summary>
	protected override void DeInit()
	{
		// Save before unloading
        Save();

        // Free binary storage
		Singleton<BinaryStorage>.FreeInstance();

		base.DeInit();
	}
	#endregion

	#region Methods

	/// <summary>
	/// Loads all game state from Binary storage.
	/// </summary>
	public void LoadAll()
	{
		m_fullGame = Singleton<BinaryStorage>.Instance().GetInt(m_fullGameKey, 0) == 1 ?
			true : false;

		m_rateUsShown = Singleton<BinaryStorage>.Instance().GetInt(m_rateUsShownKey, 0) == 1 ?
			true : false;

		m_settings.Load();

		m_players.Load();

		// Per-player parts build their keys from the current player's name, so they load only when
		// a player is selected (not -1).
		if (m_players.GetCurrentPlayer() != -1)
		{
			m_progress.Load();
			m_upgrades.Load();
			m_profStatistics.Load();
			m_achievements.Load();
			m_tutorial.Load();
		}
	}

	/// <summary>
	/// Players profile.
	/// </summary>
	/// <returns>The players.</returns>
	public ProfilePlayers Players()
    {
        return m_players;
    }

	/// <summary>
	/// Settings profile.
	/// </summary>
	/// <returns>The settings.</returns>
	public ProfileSettings Settings()
    {
        return m_settings;
    }

	/// <summary>
	/// Progress profile.
	/// </summary>
	/// <returns>The progress.</returns>
	public LevelProgress Progress()
    {
        return m_progress;
    }

	/// <summary>
	/// Upgrades profile.
	/// </summary>
	/// <returns>The upgrades.</returns>
	public ProfileUpgrades Upgrades()
    {
        return m_upgrades;
    }

	/// <summary>
	/// Statistics profile.
	/// </summary>
	/// <returns>The profile statistics.</returns>
	public ProfileStatistics ProfStatistics()
	{
		return m_profStatistics;
	}

	/// <summary>
	/// Achievements profile.
	/// </summary>
	/// <returns>The achievements.</returns>
	public ProfileAchievements Achievements()
	{
		return m_achievements;
	}

	/// <summary>
	/// Tutorial profile.
	/// </summary>
	/// <returns>The tutorial.</returns>
	public ProfileTutorial Tutorial()
	{
		return m_tutorial;
	}

	/// <summary>
	/// Create a new player. Must exist one less of MAX_PLAYERS
	/// </summary>
	/// <param name="playerName">Player name.</param>
	/// <param name="avatar">Avatar index.</param>
	public void CreatePlayer(string playerName, int avatar, bool mode)
	{
		m_players.CreatePlayer(playerName, avatar, mode);
		m_progress.CreatePlayer(playerName);
		m_upgrades.CreatePlayer();
		m_profStatistics.CreatePlayer();
		m_achievements.CreatePlayer();
		m_tutorial.CreatePlayer();
	}

	/// <summary>
	/// Loads all dynamic user's profiles.
	/// </summary>
	public void ChangePlayer(int player)
	{
		// The player index must change first, because each Load below reads keys prefixed with the
		// new player's name.
		m_players.ChangePlayer(player);
		m_progress.Load();
		m_upgrades.Load();
		m_profStatistics.Load();
		m_achievements.Load();
		m_tutorial.ChangePlayer();
	}

	/// <summary>
	/// Deletes a player.
	/// </summary>
	public void DeletePlayer(int player)
	{
		// remove all dynamical profiles of the player
		string playerName = m_players.GetPlayerNames()[player];

		m_players.DeletePlayer(player);

		m_progress.DeletePlayer(playerName);
		m_upgrades.DeletePlayer(playerName);
		m_profStatistics.DeletePlayer(playerName);
		m_achievements.DeletePlayer(playerName);
		m_tutorial.DeletePlayer(playerName);
	}

	/// <summary>
	/// Determines whether this instance is full game.
	/// </summary>
	/// <returns><c>true</c> if this instance is full game; otherwise, <c>false</c>.</returns>
	public bool IsFullGame()
	{
		return m_fullGame;
	}

    /// <summary>
    /// Unlocks the full game.
    /// </summary>
    public void UnlockFullGame()
	{
		m_fullGame = true;
	}

	#endregion

	#region Properties
	public bool IsRated
	{
		get
		{
			return m_rateUsShown;
		}
		set
		{
			m_rateUsShown = value;
		}
	}

	#endregion
}
