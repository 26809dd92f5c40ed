/*
 * Four storable parts of a player profile, each reading and writing its values through the
 * BinaryStorage singleton with string keys. Settings keys are shared by all players. Statistics,
 * tutorial and upgrade keys are prefixed with the current player's name, so Load and Save follow
 * whoever Players() reports at call time, while DeletePlayer takes the name explicitly.
 * CreatePlayer resets the in-memory values and then saves them under the current name. Values live
 * in memory between calls, so a setter changes nothing in storage until Save runs, except where a
 * method saves by itself.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;

public class ProfileSettings : IStorable
{
    private float m_soundVolume = 1.0f;
    private float m_musicVolume = 1.0f;

    /// <summary>
    /// Empty means no language has been stored yet; Load then replaces it with a code taken from
    /// the system language.
    /// </summary>
    private string m_language = string.Empty;

    private static string sm_sound = "_sound";
    private static string sm_music = "_music";
    private static string sm_language = "_language";

    public void Load()
    {
        BinaryStorage storage;

        storage = Singleton<BinaryStorage>.Instance();

        m_soundVolume = storage.GetFloat(sm_sound, 1.0f);
        m_musicVolume = storage.GetFloat(sm_music, 1.0f);
        m_language = storage.GetString(sm_language);
        if (m_language == string.Empty)
        {
            // Only six languages are mapped; any other system language falls back to English.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    m_language = "en";
                    break;

                case SystemLanguage.Italian:
                    m_language = "it";
                    break;

                case SystemLanguage.French:
                    m_language = "fr";
                    break;

                case SystemLanguage.Spanish:
                    m_language = "es";
                    break;

                case SystemLanguage.German:
                    m_language = "de";
                    break;

                case SystemLanguage.Russian:
                    m_language = "ru";
                    break;

                default:
                    m_language = "en";
                    break;
            }
        }
    }

    public void Save()
    {
        BinaryStorage storage;

        storage = Singleton<BinaryStorage>.Instance();

        storage.SetFloat(sm_sound, m_soundVolume);
        storage.SetFloat(sm_music, m_musicVolume);
        storage.SetString(sm_language, m_language);
    }

    /// <summary>
    /// Settings have nothing to clear, so a reset leaves the volumes and the language as they are.
    /// </summary>
    public void Reset()
    {

    }

	public void SetLanguage(string language)
	{
        m_language = language;
	}
	
	public string GetLanguage()
	{
		return m_language;
	}

	public void SetMusicVolume(float volume)
	{
		m_musicVolume = volume;

        // Also copies the value to Players().MusicVolume; storage changes only when Save runs.
        SingletonGameObject<Profile>.Instance().Players().MusicVolume = volume;
	}
	
	public float GetMusicVolume()
	{
		return m_musicVolume;
	}
	
	public void SetSoundVolume(float volume)
	{
		m_soundVolume = volume;

        SingletonGameObject<Profile>.Instance().Players().SoundVolume = volume;
	}
	
	public float GetSoundVolume()
	{
		return m_soundVolume;
	}
}

public class ProfileStatistics : IStorable
{
    private Statistics m_statistics = new Statistics();

    /// <summary>
    /// Keys are the player name + "_stat_" + the enum member name, e.g.
    /// "p1_stat_st_clients_served"; renaming an enum member makes its stored value unreachable.
    /// </summary>
    private static string sm_stat = "_stat_";

    public void Load()
    {
        BinaryStorage storage;
        string profile;

        storage = Singleton<BinaryStorage>.Instance();
        profile = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();

        // Missing keys load as 0, so a player with no saved data starts with every counter at
        // zero.
        foreach (Statistics.Key key in Enum.GetValues(typeof(Statistics.Key)))
        {
            m_statistics[key] = storage.GetInt(profile + sm_stat + key.ToString(), 0);
        }
    }

    public void Save()
    {
        BinaryStorage storage;
        string profile;

        storage = Singleton<BinaryStorage>.Instance();
        profile = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();

        foreach (Statistics.Key key in Enum.GetValues(typeof(Statistics.Key)))
        {
            storage.SetInt(profile + sm_stat + key.ToString(), m_statistics[key]);
        }
    }

    public void Reset()
    {
        foreach (Statistics.Key key in Enum.GetValues(typeof(Statistics.Key)))
        {
            m_statistics[key] = 0;
        }
    }

    public void CreatePlayer()
    {
        Reset();
        Save();
    }

    public void DeletePlayer(string player)
    {
        BinaryStorage storage;

        storage = Singleton<BinaryStorage>.Instance();
        
        foreach (Statistics.Key key in Enum.GetValues(typeof(Statistics.Key)))
        {
            storage.DeleteKey(player + sm_stat + key.ToString());
        }
    }

    /// <summary>
    /// The combining rules are in Statistics.Merge; the merged result is written to storage
    /// straight away.
    /// </summary>
    public void Merge(Statistics stat)
    {
        m_statistics.Merge(stat);

        Save();
    }

    public Statistics GetStatistics()
    {
        return m_statistics;
    }
}

public class ProfileTutorial : IStorable
{
    /// <summary>
    /// One entry per tutorial message, 1 when completed and 0 otherwise; null until Load or Reset
    /// sizes it to the TutorialManager message count.
    /// </summary>
    private int[] m_tutorialItemList = null;

    private string sm_tutorial = "_tutorial_";

    public void Load()
    {
        int messageCount;
        BinaryStorage storage;
        string profile;

        storage = Singleton<BinaryStorage>.Instance();
        profile = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();
        messageCount = SingletonGameObject<TutorialManager>.Instance().GetMessageCount();
        m_tutorialItemList = new int[messageCount];

        for (int i = 0; i < messageCount; i++)
        {
            m_tutorialItemList[i] = storage.GetInt(profile + sm_tutorial + i, 0);
        }

        // TutorialManager loads its own state after the flags have been read.
        SingletonGameObject<TutorialManager>.Instance().Load();
    }

    public void Save()
    {
        BinaryStorage storage;
        string profile;
        int messageCount;

        storage = Singleton<BinaryStorage>.Instance();
        profile = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();
        messageCount = SingletonGameObject<TutorialManager>.Instance().GetMessageCount();

        // Relies on Load or Reset having sized the array with the current message count.
        for (int i = 0; i < messageCount; i++)
        {
            storage.SetInt(profile + sm_tutorial + i, m_tutorialItemList[i]);
        }
    }

    public void Reset()
    {
        int messageCount;

        messageCount = SingletonGameObject<TutorialManager>.Instance().GetMessageCount();
        m_tutorialItemList = new int[messageCount];

        for (int i = 0; i < messageCount; i++)
        {
            m_tutorialItemList[i] = 0;
        }

        SingletonGameObject<TutorialManager>.Instance().Reset();
    }

    public void CreatePlayer()
    {
        Reset();
        Save();
    }

    public void ChangePlayer()
    {
        Load();
    }

    public void DeletePlayer(string player)
    {
        BinaryStorage storage;
        int messageCount;

        storage = Singleton<BinaryStorage>.Instance();
        messageCount = SingletonGameObject<TutorialManager>.Instance().GetMessageCount();

        for (int i = 0; i < messageCount; i++)
        {
            storage.DeleteKey(player + sm_tutorial + i);
        }
    }

    /// <summary>
    /// Loads first when nothing is in memory, and saves each completion immediately; n must be a
    /// valid message index.
    /// </summary>
    public void CompliteTutorialItem(int n)
    {
        if (m_tutorialItemList == null)
        {
            Load();
        }

        m_tutorialItemList[n] = 1;
        Save();
    }
    public bool IsTutorialItemComplited(int n)
    {
        if (m_tutorialItemList == null)
        {
            Load();
        }

        return m_tutorialItemList[n] == 1 ? true : false;
    }
}

public class ProfileUpgrades : IStorable
{
    /// <summary>
    /// Holds a grade for each of 8 items in each of 5 locations; the loops below use these same
    /// bounds.
    /// </summary>
    private int[,] m_locationUpgrades = new int[5, 8];
    private bool[] m_kitchenUpgrades = new bool[3];

    private static string sm_location_upgrades = "_upgrades_";
    /// <summary>
    /// Both key prefixes are used exactly as spelled, and changing either one orphans saved values.
    /// Example key: "p1_upgrades_2_3" for location 2, item 3.
    /// </summary>
    private static string sm_kitchen_upgrades = "_kitchen_pgrades_";

    public void Load()
    {
        BinaryStorage storage;
        string profile;

        storage = Singleton<BinaryStorage>.Instance();
        profile = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();

        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                m_locationUpgrades[i, j] = storage.GetInt(profile + sm_location_upgrades + i + "_" + j, 0);
            }
        }

        for (int i = 0; i < m_kitchenUpgrades.Length; i++)
        {
            // Kitchen upgrades are stored as 1 for owned and 0 otherwise; any other stored number
            // reads as not owned.
            m_kitchenUpgrades[i] = storage.GetInt(profile + sm_kitchen_upgrades + i, 0) == 1 ? true : false;
        }
    }

    public void Save()
    {
        BinaryStorage storage;
        string profile;

        storage = Singleton<BinaryStorage>.Instance();
        profile = SingletonGameObject<Profile>.Instance().Players().GetPlayerName();

        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                storage.SetInt(profile + sm_location_upgrades + i + "_" + j, m_locationUpgrades[i, j]);
            }
        }

        for (int i = 0; i < m_kitchenUpgrades.Length; i++)
        {
            storage.SetInt(profile + sm_kitchen_upgrades + i, m_kitchenUpgrades[i] ? 1 : 0);
        }
    }

    public void Reset()
    {

        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                m_locationUpgrades[i, j] = 0;
            }
        }
        for (int i = 0; i < m_kitchenUpgrades.Length; i++)
        {
            m_kitchenUpgrades[i] = false;
        }
    }

    public void CreatePlayer()
    {
        Reset();
        Save();
    }

    /// <summary>
    /// Works for any named player, not only the current one, because the name is passed in.
    /// </summary>
    public void DeletePlayer(string player)
    {
        BinaryStorage storage;

        storage = Singleton<BinaryStorage>.Instance();

        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                storage.DeleteKey(player + sm_location_upgrades + i + "_" + j);
            }
        }
        for (int i = 0; i < m_kitchenUpgrades.Length; i++)
        {
            storage.DeleteKey(player + sm_kitchen_upgrades + i);
        }
    }

    /// <summary>
    /// Setters change memory only; nothing is stored until Save runs.
    /// </summary>
    public void SetGrade(int loc, int item, int grade)
    {
        m_locationUpgrades[loc, item] = grade;
    }

    public int GetGrade(int loc, int item)
    {
        return m_locationUpgrades[loc, item];
    }

    public void SetKitchenUpgrade(int upgrade, bool got)
    {
        m_kitchenUpgrades[upgrade] = got;
    }

    public bool GetKitchenUpgrade(int upgrade)
    {
        return m_kitchenUpgrades[upgrade];
    }

}
