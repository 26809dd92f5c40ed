/*
 * Runs the front-end menus as a singleton. It finds the menu panels in the scene, keeps one
 * current panel, draws a shared background under it and switches panels according to the Action
 * that the panel's Tick returns. Load must run first, because it loads the background texture and
 * finds the panels that Reset then initializes. Unload releases them and clears the current panel.
 * While inactive, Update ignores both the Escape key and panel ticks; an Escape press while active
 * raises an exit confirmation through SystemMessageManager.
 */
using UnityEngine;


public class FrontendManager : SingletonGameObject<FrontendManager>
{
    // Panels.
    MainMenu m_mainMenu;
    PlayMenu m_playMenu;
    AchievementMenu m_achievementsMenu; // NOTE: The acievement panel has the bizzare name of AchieventScreen, but I dare not touch names in the prefabs
    HelpMenu m_helpMenu;
    OptionsMenu m_optionsMenu;
    CreditsScreen m_creditsMenu;
    ChangePlayerMenu m_changePlayerMenu;
    CreatePlayer m_createPlayer;
	UpgradeMenu m_upgradeMenu;
	ChooseLanguagePanel m_languageMenu;
	BuyScreenMenu m_buyMenu;

    [SerializeField] string m_backgroundPath;
    SimpleImage m_background;

    [SerializeField] TextureAtlas m_atlas;
    [SerializeField] TextureAtlas m_playMenuAtlas;
    [SerializeField] Color m_creditsBackgroundColor = new Color(0.6f, 0.6f, 0.6f, 0.9f);
    [SerializeField] AudioSource m_mainTheme;
    [SerializeField] AudioSource m_soundEffects;

    /// <summary>
    /// OnChangeMenu fires after every assignment to CurrentPanel, including null and the same panel
    /// again.
    /// </summary>
    public delegate void OnChangeMenuDelegate();
    public event OnChangeMenuDelegate OnChangeMenu;

    public TextureAtlas GetFrontendAtlas() { return m_atlas; }
    public TextureAtlas GetPlayMenuAtlas() { return m_playMenuAtlas; }
    public AudioSource GetFrontendMainThemeSource() { return m_mainTheme; }
    public AudioSource GetFrontendEffectSource() { return m_soundEffects; }


    // ---------------


    protected override void Init()
    {
        m_atlas.Init();
        m_playMenuAtlas.Init();
    }


    private void Reset()
    {
        // Needs m_backImage from Load; the image spans the whole screen in normalized coordinates.
        m_background = new SimpleImage(m_backImage, new Vector2(0.0f, 0.0f), new Vector2(1.0f, 1.0f));
        
        // The play and upgrade menus get the play-menu atlas first, then their regular Init with
        // the frontend atlas.
        m_playMenu.InitPlayTable(m_playMenuAtlas);
        m_playMenu.Init(m_atlas);
        m_mainMenu.Init(m_atlas);
        m_achievementsMenu.Init(m_atlas);
        m_helpMenu.Init(m_atlas);
        m_optionsMenu.Init(m_atlas);
        m_changePlayerMenu.Init(m_atlas);
        m_createPlayer.Init(m_atlas);
		m_upgradeMenu.InitUpgradeMenu(m_playMenuAtlas);
        m_upgradeMenu.Init(m_atlas);
        m_languageMenu.Init(m_atlas);
        m_creditsMenu.Init(m_atlas);
        m_buyMenu.Init(m_atlas);

        // Re-shows the current panel after the rebuild, so CurrentPanel must already be set when
        // Reset runs.
        CurrentPanel.Show();
    }


    /// <summary>
    /// Tears down every panel's graphics and rebuilds them, keeping the same current panel.
    /// </summary>
    public void GraphicReset()
    {
        m_playMenu.DeInit();
        m_mainMenu.DeInit();
        m_achievementsMenu.DeInit();
        m_helpMenu.DeInit();
        m_optionsMenu.DeInit();
        m_changePlayerMenu.DeInit();
        m_createPlayer.DeInit();
		m_upgradeMenu.DeInit();
        m_languageMenu.DeInit();
        m_creditsMenu.DeInit();
        m_buyMenu.DeInit();

        Reset();
    }


    public void Load()
    {
        // IsLoaded reports true from here until Unload clears this texture.
        m_backImage = Resources.Load(m_backgroundPath) as Texture2D;

        // Panels are looked up by scene object name. GameObject.Find returns only active objects,
        // so each named object must exist and be active when Load runs.
        m_playMenu = GameObject.Find("PlayScreen").GetComponent<PlayMenu>();
        m_mainMenu = GameObject.Find("MainScreen").GetComponent<MainMenu>();
        m_achievementsMenu = GameObject.Find("AchieventScreen").GetComponent<AchievementMenu>();
        m_helpMenu = GameObject.Find("HelpScreen").GetComponent<HelpMenu>();
        m_buyMenu = GameObject.Find("BuyScreen").GetComponent<BuyScreenMenu>();
        m_optionsMenu = GameObject.Find("OptionsScreen").GetComponent<OptionsMenu>();
        m_changePlayerMenu = GameObject.Find("ChangePlayerScreen").GetComponent<ChangePlayerMenu>();
        m_createPlayer = GameObject.Find("CreatePlayerScreen").GetComponent<CreatePlayer>();
		m_upgradeMenu = GameObject.Find("UpgradeScreen").GetComponent<UpgradeMenu>();
        m_languageMenu = GameObject.Find("ChangeLanguage").GetComponent<ChooseLanguagePanel>();
        m_creditsMenu = GameObject.Find("Credits").GetComponent<CreditsScreen>();

        // A current player index of -1 means no player is chosen, so the player selection screen
        // opens first.
        if (Profile.Instance().Players().GetCurrentPlayer() != -1)
        {
            CurrentPanel = m_mainMenu;
        }
        else
        {
            CurrentPanel = m_changePlayerMenu;
        }

        Reset();

        m_mainTheme.Play();
    }


    /// <summary>
    /// Stays inactive while a system message is showing; closing that message reactivates the
    /// frontend through SetActive.
    /// </summary>
    public void LateActivate()
    {
        if (!SystemMessageManager.Instance().IsActive())
        {
            m_active = true;
        }
    }


    public void LateDeactivate()
    {
        m_active = false;
    }


    public void Unload()
    {
        // Every panel is de-initialized before its reference is dropped. Setting CurrentPanel to
        // null at the end sets the menu to None and raises OnChangeMenu.
        m_playMenu.DeInit();
        m_mainMenu.DeInit();
        m_achievementsMenu.DeInit();
        m_helpMenu.DeInit();
        m_optionsMenu.DeInit();
        m_changePlayerMenu.DeInit();
        m_createPlayer.DeInit();
        m_creditsMenu.DeInit();
        m_buyMenu.DeInit();

		m_upgradeMenu.DeInit();
        m_languageMenu.DeInit();

        m_playMenu = null;
        m_mainMenu = null;
        m_achievementsMenu = null;
        m_helpMenu = null;
        m_optionsMenu = null;
        m_changePlayerMenu = null;
        m_createPlayer = null;
        m_creditsMenu = null;
        m_buyMenu = null;
		m_upgradeMenu = null;
		m_languageMenu = null;

        Resources.UnloadAsset(m_backImage);
        m_backImage = null;
        m_background = null;

        m_mainTheme.Stop();
        CurrentPanel = null;

        m_active = false;
    }


    /// <summary>
    /// Handles the answer to the exit confirmation and unsubscribes itself first, so it answers
    /// only this one message. Choice 1 marks the manager as dying, which makes SetActive refuse to
    /// reactivate, and quits after a 0.2 delay.
    /// </summary>
    void OnQuit(int sel)
    {
        SystemMessageManager.Instance().OnSelected -= OnQuit;

        if (sel == 1)
        {
            m_needKill = true;
            Schedule.Action(delegate { Application.Quit(); }, 0.2f);            
        }        
    }


    void Update()
    {
        if (!m_active)
        {
            return;
        }

        // Escape sets m_needExit on its press frame; the hold flag is cleared on every frame where
        // GetKeyDown is false.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!m_exitButtonHold)
            {
                m_exitButtonHold = true;
                m_needExit = true;
            }
        }
        else
        {
            m_exitButtonHold = false;
        }

        // The exit request waits until no other system message is open. It then subscribes OnQuit
        // and shows the reallyExit dialog, which also deactivates this manager.
        if (m_needExit && !SystemMessageManager.Instance().IsActive())
        {
            SystemMessageManager.Instance().OnSelected += OnQuit;
            SystemMessageManager.Instance().ShowMessage(SystemMessageManager.Type.reallyExit);
            m_needExit = false;
        }

        // The panel returns Default to stay where it is, or another Action to switch.
        Action next = CurrentPanel.Tick(Time.deltaTime);

        if (next == Action.Default)
        {
            return;
        }

        // Actions with no case here, such as Pause, Ladles, Retry and Exit, keep the current panel
        // and show it again below.
        switch (next)
        {
            case Action.PlayMenu:
                CurrentPanel = m_playMenu;
                break;
            case Action.MainMenu:
                CurrentPanel = m_mainMenu;
                break;
            case Action.Achievements:
                CurrentPanel = m_achievementsMenu;
                break;
            case Action.Help:
                CurrentPanel = m_helpMenu;
                break;
            case Action.Options:
                CurrentPanel = m_optionsMenu;
                break;
            case Action.Credits:
                CurrentPanel = m_creditsMenu;
                break;
            case Action.ChangePlayer:
                // Going back from the create-player screen unloads the cutscene that the
                // CreatePlayer case loaded.
                if (CurrentPanel == m_createPlayer)
                {
                    Singleton<CutsceneManager>.Instance().UnloadCutscene(false);
                }
                CurrentPanel = m_changePlayerMenu;
                break;
            case Action.CreatePlayer:
                Singleton<CutsceneManager>.Instance().LoadScene(0);
                CurrentPanel = m_createPlayer;
                break;
            case Action.UpgradeScreen:
				CurrentPanel = m_upgradeMenu;
                break;
            case Action.Exit:
                Application.Quit();
                break;
            case Action.ChooseLang:
                CurrentPanel = m_languageMenu;
                break;
            case Action.Coins:
                CurrentPanel = m_buyMenu; 
                break;
            case Action.StartGame:
                // Unload sets CurrentPanel to null, so the Show below is skipped. The game is
                // loaded here only when CutsceneManager.OnGameStart returns false.
                Unload();

                if(!Singleton<CutsceneManager>.Instance().OnGameStart())
                {
                    MainManager.Instance().LoadGame();
                }
                break;
        }

        if (CurrentPanel != null)
        {
            CurrentPanel.Show();
        }
    }

    // We cant to stop music if be in background or lostfocus
    void OnApplicationPause(bool pauseStatus)
    {
        // Pauses and resumes the main theme with the application, but only while the frontend is
        // active and no GameManager exists.
        if (!m_active)
        {
            return;
        }

        // NOTE: if GameManager will be created, backGroundMusic will stole stopped automatically
        // We not need it in game
        if(GameManager.TryInstance() == null)
        {
            if (pauseStatus)
            {
                m_mainTheme.Pause();
            }
            else
            {
                m_mainTheme.Play();
            }
        }
    }


    void OnGUI()
    {
        if (CurrentPanel == null)
        {
            return;
        }

        // Depth 11 keeps the frontend under SystemMessageManager, which draws at depth 1 or 2;
        // lower depths draw on top.
        GUI.depth = 11;
        // The credits screen tints the background with m_creditsBackgroundColor, and GUI.color is
        // restored so the panel itself draws untinted.
        if (CurrentPanel == m_creditsMenu)
        {
            var savedColor = GUI.color;
            GUI.color = m_creditsBackgroundColor;
            m_background.Draw();
            GUI.color = savedColor;
        }
        else
        {
            m_background.Draw();
        }

        CurrentPanel.Draw();
    }

    /// <summary>
    /// Results of a panel's Tick.
    /// </summary>
    public enum Action
    {
        Default,
        MainMenu,
        PlayMenu,
        Options,
        Achievements,
        Help,
        Pause,
        Coins,
        Ladles,
        ChangePlayer,
        Credits,
        CreatePlayer,
        UpgradeScreen,
        Retry,
        StartGame,
		ChooseLang,
        Exit
    }


    /// <summary>
    /// Identifies the shown panel for CurrentMenu and PreviousMenu.
    /// </summary>
    public enum Menu
    {
        MainMenu,
        PlayMenu,
        Achievements,
        Help,
        Options,
        Credits,
        ChangePlayer,
        CreatePlayer,
        UpgradeScreen,
        ChooseLang,
        BuyMenu,    
        None,
    }

    public Menu CurrentMenu
    {
        get { return m_curMenu; }
    }


    Menu m_curMenu = Menu.None;
    Menu m_prevMenu = Menu.None;
    public Menu PreviousMenu
    {
        get { return m_prevMenu; }
    }

    /// <summary>
    /// The setter records the old menu as the previous one, maps the new panel object to its Menu
    /// value, then raises OnChangeMenu. An object that matches no known panel is only logged, so
    /// CurrentMenu keeps its old value and PreviousMenu equals it.
    /// </summary>
    private FrontendPanel CurrentPanel
    {
        get
        {
            return m_curPanel;
        }
        set
        {
            m_curPanel = value;

            m_prevMenu = m_curMenu;

            if (m_curPanel == null)
            {
                m_curMenu = Menu.None;
            }
            else if (m_curPanel == m_mainMenu)
            {
                m_curMenu = Menu.MainMenu;
            }
            else if (m_curPanel == m_playMenu)
            {
                m_curMenu = Menu.PlayMenu;
            }
            else if (m_curPanel == m_achievementsMenu)
            {
                m_curMenu = Menu.Achievements;
            }
            else if (m_curPanel == m_helpMenu)
            {
                m_curMenu = Menu.Help;
            }
            else if (m_curPanel == m_optionsMenu)
            {
                m_curMenu = Menu.Options;
            }
            else if (m_curPanel == m_creditsMenu)
            {
                m_curMenu = Menu.Credits;
            }
            else if (m_curPanel == m_changePlayerMenu)
            {
                m_curMenu = Menu.ChangePlayer;
            }
            else if (m_curPanel == m_createPlayer)
            {
                m_curMenu = Menu.CreatePlayer;
            }
            else if (m_curPanel == m_upgradeMenu)
            {
                m_curMenu = Menu.UpgradeScreen;
            }
            else if (m_curPanel == m_languageMenu)
            {
                m_curMenu = Menu.ChooseLang;
            }
            else if (m_curPanel == m_buyMenu)
            {
                m_curMenu = Menu.BuyMenu;
            }
            else
            {
                Debug.Log("unknown menu");
            }

            if (OnChangeMenu != null)
            {
                OnChangeMenu();
            }
        }

    }

    FrontendPanel m_curPanel;
    public bool IsFirstLounch() { return m_firstLounch; }
	public void SetFirstLounch(bool first) { m_firstLounch = first; }
    public bool IsActive() { return m_active; }
    public bool IsLoaded() { return m_backImage != null; }
	
	/// <summary>
	/// Starts true and changes only through SetFirstLounch.
	/// </summary>
	bool m_firstLounch = true;
    bool m_active;
    Texture2D m_backImage;
    bool m_exitButtonHold = false;
    bool m_needExit = false;
    bool m_needKill = false;

    /// <summary>
    /// Refused while a quit is pending, so nothing reactivates the frontend during the quit delay.
    /// With no current panel (before Load or after Unload) the call does nothing. If pauseMusic is
    /// false the theme keeps its state; if true, the theme pauses on deactivation and plays on
    /// activation.
    /// </summary>
    public void SetActive(bool active, bool pauseMusic)
    {
        if (m_needKill && active)
        {
            return;
        }

        if (CurrentPanel != null)
        {
            m_active = active;
            if (!active && pauseMusic)
            {
                m_mainTheme.Pause();
            }
            else if (active && pauseMusic)
            {
                m_mainTheme.Play();
            }
        }
    }

    /// <summary>
    /// All effect clips share one AudioSource, so a new clip replaces one that is still playing.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        m_soundEffects.clip = clip;
        m_soundEffects.Play();
    }
}
