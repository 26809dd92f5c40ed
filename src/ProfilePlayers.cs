/*
 * Holds three player slots as parallel arrays of name, avatar, money, scoops, mode flag, sound and
 * music volume, and cursor, with m_curPlayer holding the selected slot or -1 for none. Load and
 * Save copy every slot to and from BinaryStorage under global keys ending in "01" to "03", not
 * under the player-name prefix the other profiles use. Most getters, setters and properties index
 * by m_curPlayer, so a slot must be selected first; with -1 they throw an index-out-of-range
 * error. Profile.Save calls Save before it writes the storage file.
 */
using UnityEngine;

public class ProfilePlayers : IStorable
{
	#region Fields

	private int m_curPlayer = -1;
	/// <summary>
	/// An empty name marks a free slot; the three-entry initializers need MAX_PLAYERS to be a
	/// constant 3, which matches the "01" to "03" keys.
	/// </summary>
	private string[] m_players = new string[CProfile.MAX_PLAYERS]
	{
		string.Empty,
		string.Empty,
		string.Empty
	};
	private int[] m_avatars = new int[CProfile.MAX_PLAYERS];
	private int[] m_money = new int[CProfile.MAX_PLAYERS];
	private int[] m_scoops = new int[CProfile.MAX_PLAYERS];
	private int[] m_mode = new int[CProfile.MAX_PLAYERS];
	private float[] m_soundVs = new float[CProfile.MAX_PLAYERS];
	private float[] m_musicVs = new float[CProfile.MAX_PLAYERS];
	/// <summary>
	/// The cursor starts at 1, the same default Load uses when the key is missing.
	/// </summary>
	private int[] m_cursors = new int[CProfile.MAX_PLAYERS]
	{
		1,1,1
	};

	#endregion

	#region Constructor

	public ProfilePlayers() { }
	#endregion

	#region Methods: public

	private static string sm_current_player = "current_player";
	private static string sm_player_name = "player_";
	private static string sm_player_avatar = "avatar_";
	private static string sm_player_coins_count = "money_";
	private static string sm_player_scoops_count = "scoops_";
    private static string sm_player_mode = "mode_";
	private static string sm_player_soundV = "sound_";
	private static string sm_player_musicV = "music_";
	private static string sm_player_cursor = "cursor_";

	public void Load()
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		// When a key is missing, Load uses -1 (no player) for the selection, 1.0 for volumes, 1
		// for cursors, and 0 or empty for everything else.
		m_curPlayer = storage.GetInt(sm_current_player, -1);
		m_players[0] = storage.GetString(sm_player_name + "01");
		m_players[1] = storage.GetString(sm_player_name + "02");
		m_players[2] = storage.GetString(sm_player_name + "03");
		m_avatars[0] = storage.GetInt(sm_player_avatar + "01");
		m_avatars[1] = storage.GetInt(sm_player_avatar + "02");
		m_avatars[2] = storage.GetInt(sm_player_avatar + "03");
		m_money[0] = storage.GetInt(sm_player_coins_count + "01");
		m_money[1] = storage.GetInt(sm_player_coins_count + "02");
		m_money[2] = storage.GetInt(sm_player_coins_count + "03");
		m_scoops[0] = storage.GetInt(sm_player_scoops_count + "01");
		m_scoops[1] = storage.GetInt(sm_player_scoops_count + "02");
		m_scoops[2] = storage.GetInt(sm_player_scoops_count + "03");
		m_mode[0] = storage.GetInt(sm_player_mode + "01");
		m_mode[1] = storage.GetInt(sm_player_mode + "02");
		m_mode[2] = storage.GetInt(sm_player_mode + "03");
		m_soundVs[0] = storage.GetFloat(sm_player_soundV + "01", 1.0f);
		m_soundVs[1] = storage.GetFloat(sm_player_soundV + "02", 1.0f);
		m_soundVs[2] = storage.GetFloat(sm_player_soundV + "03", 1.0f);
		m_musicVs[0] = storage.GetFloat(sm_player_musicV + "01", 1.0f);
		m_musicVs[1] = storage.GetFloat(sm_player_musicV + "02", 1.0f);
		m_musicVs[2] = storage.GetFloat(sm_player_musicV + "03", 1.0f);
		m_cursors[0] = storage.GetInt(sm_player_cursor + "01", 1);
		m_cursors[1] = storage.GetInt(sm_player_cursor + "02", 1);
		m_cursors[2] = storage.GetInt(sm_player_cursor + "03", 1);
		
		// A saved index that points at a slot with an empty name is reset to -1, so
		// Profile.LoadAll skips loading the name-keyed profiles.
		if (m_curPlayer >= 0 && m_players[m_curPlayer] == string.Empty)
		{
			m_curPlayer = -1;
		}
	}
	
	public void Save()
	{
		BinaryStorage storage = Singleton<BinaryStorage>.Instance();
		// Every slot is written each time, so an emptied slot overwrites its old values in
		// storage.
		storage.SetInt(sm_current_player, m_curPlayer);
		storage.SetString(sm_player_name + "01", m_players[0]);
		storage.SetString(sm_player_name + "02", m_players[1]);
		storage.SetString(sm_player_name + "03", m_players[2]);
		storage.SetInt(sm_player_avatar + "01", m_avatars[0]);
		storage.SetInt(sm_player_avatar + "02", m_avatars[1]);
		storage.SetInt(sm_player_avatar + "03", m_avatars[2]);
		storage.SetInt(sm_player_coins_count + "01", m_money[0]);
		storage.SetInt(sm_player_coins_count + "02", m_money[1]);
		storage.SetInt(sm_player_coins_count + "03", m_money[2]);
		storage.SetInt(sm_player_scoops_count + "01", m_scoops[0]);
		storage.SetInt(sm_player_scoops_count + "02", m_scoops[1]);
		storage.SetInt(sm_player_scoops_count + "03", m_scoops[2]);
		storage.SetInt(sm_player_mode + "01", m_mode[0]);
		storage.SetInt(sm_player_mode + "02", m_mode[1]);
		storage.SetInt(sm_player_mode + "03", m_mode[2]);
		storage.SetFloat(sm_player_soundV + "01", m_soundVs[0]);
		storage.SetFloat(sm_player_soundV + "02", m_soundVs[1]);
		storage.SetFloat(sm_player_soundV + "03", m_soundVs[2]);
		storage.SetFloat(sm_player_musicV + "01", m_musicVs[0]);
		storage.SetFloat(sm_player_musicV + "02", m_musicVs[1]);
		storage.SetFloat(sm_player_musicV + "03", m_musicVs[2]);
		storage.SetInt(sm_player_cursor + "01", m_cursors[0]);
		storage.SetInt(sm_player_cursor + "02", m_cursors[1]);
		storage.SetInt(sm_player_cursor + "03", m_cursors[2]);
	}

	public void Reset()
	{
		// Clears names, avatars, money and scoops for all slots; mode, volume and cursor values
		// keep their values.
		m_curPlayer = -1;
		for (int i = 0; i < CProfile.MAX_PLAYERS; ++i)
		{
			m_players[i] = string.Empty;
			m_avatars[i] = 0;
			m_money[i] = 0;
			m_scoops[i] = 0;
		}
	}

	public void CreatePlayer(string playerName, int avatar, bool mode)
	{
		// Writes into slot m_curPlayer, so the caller must select the target slot first, for
		// example with SetCurrentPlayer.
		m_mode[m_curPlayer] = mode ? 1 : 0;
		m_players[m_curPlayer] = playerName;
		m_avatars[m_curPlayer] = avatar;
		m_money[m_curPlayer] = 0;
		m_scoops[m_curPlayer] = 0;

		// The new player starts at full volume: Settings and SoundManager are both set to 1 and
		// the settings are saved; the slot's own volume arrays are not changed.
		SingletonGameObject<Profile>.Instance().Settings().SetSoundVolume(1);
		SingletonGameObject<Profile>.Instance().Settings().SetMusicVolume(1);
		Singleton<SoundManager>.Instance().SetEffectVolume(1);
		Singleton<SoundManager>.Instance().SetMusicVolume(1);
		SingletonGameObject<Profile>.Instance().Settings().Save();
	}

	public void DeletePlayer(int player)
	{
		// Profile.DeletePlayer reads this slot's name before calling here, because the name is
		// cleared here and is still needed to delete the player's other keys.
		m_players[player] = string.Empty;
		m_avatars[player] = 0;
		m_money[player] = 0;
		m_scoops[player] = 0;
		m_mode[player] = 0;
		// No slot is selected afterwards, so the per-player getters must not be used until another
		// slot is chosen.
		m_curPlayer = -1;
	}

	public void ChangePlayer(int player)
	{
		m_curPlayer = player;
		// The selection also goes into the storage dictionary at once, but it reaches disk only
		// when BinaryStorage.Save runs.
		Singleton<BinaryStorage>.Instance().SetInt(sm_current_player, m_curPlayer);
		
		// The slot's own saved volumes are applied to both Settings and SoundManager.
		SingletonGameObject<Profile>.Instance().Settings().SetSoundVolume(m_soundVs[player]);
		SingletonGameObject<Profile>.Instance().Settings().SetMusicVolume(m_musicVs[player]);
		Singleton<SoundManager>.Instance().SetEffectVolume(m_soundVs[player]);
		Singleton<SoundManager>.Instance().SetMusicVolume(m_musicVs[player]);
		SingletonGameObject<Profile>.Instance().Settings().Save();
	}

	/// <returns>The current player index.</returns>
	public int GetCurrentPlayer()
	{
		return m_curPlayer;
	}

	/// <returns>The player names.</returns>
	public string[] GetPlayerNames()
	{
		// Returns the internal array itself, so any write through it changes the slots.
		return m_players;
	}

	/// <returns>The current player name.</returns>
	public string GetPlayerName()
	{
		return m_players[m_curPlayer];
	}

	/// <returns>The avatars.</returns>
	public int[] GetAvatars()
	{
		return m_avatars;
	}

	/// <returns>The current avatar.</returns>
	public int GetAvatar()
	{
		return m_avatars[m_curPlayer];
	}

	/// <summary>
	/// Sets the money.
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetMoney(int value)
	{
		m_money[m_curPlayer] = value;
	}

	/// <summary>
	/// Adds the scoop.
	/// </summary>
	public void AddScoop()
	{
		m_scoops[m_curPlayer]++;
	}

	/// <summary>
	/// Adds the scoops.
	/// </summary>
	/// <param name="scoops">Scoops.</param>
	public void AddScoops(int scoops)
	{
		m_scoops[m_curPlayer] += scoops;
	}

	/// <summary>
	/// Sets the scoops.
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetScoops(int value)
	{
		m_scoops[m_curPlayer] = value;
	}

	/// <returns>The money.</returns>
	public int GetMoney()
	{
		return m_money[m_curPlayer];
	}

	public bool GetMode()
	{
		// Only the stored value 1 counts as true, while SetMode accepts any int.
		return m_mode[m_curPlayer] == 1 ? true : false;
	}

	/// <returns>The scoops.</returns>
	public int GetScoops()
	{
		return m_scoops[m_curPlayer];
	}

	/// <summary>
	/// Adds the money.
	/// </summary>
	/// <param name="value">Value.</param>
	public void AddMoney(int value)
	{
		// The sum is stored as it is, with no bounds applied.
		SetMoney(value + GetMoney());
	}

	/// <summary>
	/// Sets the index of the current player.
	/// </summary>
	/// <param name="n">N.</param>
	public void SetCurrentPlayer(int n)
	{
		// Only changes the index in memory; unlike ChangePlayer, it writes nothing to storage and
		// applies no volumes.
		m_curPlayer = n;
	}

	/// <summary>
	/// Sets the type of the game.
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void SetMode(int mode)
	{
		m_mode[m_curPlayer] = mode;
	}
	#endregion

	#region Properties

	public float SoundVolume
	{
		get
		{
			return m_soundVs[m_curPlayer];
		}
		set
		{
			m_soundVs[m_curPlayer] = value;
		}
	}

	public float MusicVolume
	{
		get
		{
			return m_musicVs[m_curPlayer];
		}
		set
		{
			m_musicVs[m_curPlayer] = value;
		}
	}

	public int Cursor
	{
		get
		{
			return m_cursors[m_curPlayer];
		}
		set
		{
			m_cursors[m_curPlayer] = value;
		}
	}

	#endregion
}
