/*
 * Owns the in-game HUD widgets and the menu panels shown over gameplay. Init looks up each panel
 * by scene object name, Reset binds widgets and panels to their texture atlases, and GraphicReset
 * tears them down and binds them again. Each frame, Tick advances the widgets when no panel is
 * open and turns Escape into pause or exit. Tick also lets the open panel return a FrontendManager
 * action, which the switch maps to the next panel, a level restart or the main menu. OnGUI draws
 * either the widgets or the open panel over a dimmed layout image.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class HudManager : SingletonGameObject<HudManager>
{
	static HudManager()
	{
		sm_dontDestoyOnLoad = false;
	}

	static public HudManager Instance()
	{
	    return SingletonGameObject<HudManager>.Instance();
	}

	protected override void Init()
	{
        base.Init();
		// Each of these scene objects must exist under these exact names when the HUD initializes.
		// The mini game result screen is looked up later, in StartGame.
		m_resultScreen = GameObject.Find("ResultScreen").GetComponent<ResultMenu>();
		m_upgradeScreen = GameObject.Find("UpgradeScreen").GetComponent<UpgradeMenu>();
		m_playScreen = GameObject.Find("PlayScreen").GetComponent<PlayMenu>();
		m_pauseMenu = GameObject.Find("PauseMenu").GetComponent<PauseMenu>();
		m_helpMenu = GameObject.Find("HelpScreen").GetComponent<HelpMenu>();
		m_optionsMenu = GameObject.Find("OptionsScreen").GetComponent<OptionsMenu>();
		m_changeLanguage = GameObject.Find("ChangeLanguage").GetComponent<ChooseLanguagePanel>();
		m_buyMenu = GameObject.Find("BuyScreen").GetComponent<BuyScreenMenu>();

		SoundManager.Instance().RegisterSound(m_soundEffects, false);

		m_hudAtlas.Init();

		// Reset needs the panels found above, since it initializes them with the frontend atlas.
		Reset();

		m_enabled = true;
		m_active = true;
        // Unsubscribed in DeInit. On a resolution change, ReCalc resets the kitchen items.
        ResolutionHelper.OnResolutionChanged += ReCalc;

		m_leftBlackBar.Init();
		m_rightBlackBar.Init();
	}

    void ReCalc()
    {
        KitchenManager.Instance().Reset();
    }

	public void Reset()
	{
		m_customerCounter.Init(m_hudAtlas);
		m_progressBar.Init(m_hudAtlas);
		m_clock.Init(m_hudAtlas);
		m_flyingScore.Init();

		TextureAtlas frontendAtlas = FrontendManager.Instance().GetFrontendAtlas();

		m_upgradeScreen.InitUpgradeMenu(FrontendManager.Instance().GetPlayMenuAtlas());
		m_upgradeScreen.Init(frontendAtlas);
		m_playScreen.InitPlayTable(FrontendManager.Instance().GetPlayMenuAtlas());
		m_playScreen.Init(frontendAtlas);

		m_resultScreen.Init(frontendAtlas);
		m_pauseMenu.Init(frontendAtlas);
		m_helpMenu.Init(frontendAtlas);
		m_optionsMenu.Init(frontendAtlas);
		
		m_layout.Init(frontendAtlas);

        m_changeLanguage.Init(frontendAtlas);

		m_buyMenu.Init(frontendAtlas);
	}
	/// <summary>
	/// Used after a graphics change. Every widget and panel is de-initialized and rebuilt, then the
	/// mode-specific HUD is rebuilt, and the open panel is shown again so it stays open through the
	/// reset.
	/// </summary>
	public void GraphicReset()
	{
		DeInitAll();

		Reset();

		if (MainManager.Instance().IsMiniGame())
		{
			m_miniGame.Init(m_hudAtlas);
			m_minigameResultScreen.Init(FrontendManager.Instance().GetFrontendAtlas());
		}
		else if (GameManager.TryInstance() != null && GameManager.Instance().GetCurrentSession() != null)
		{
			// The customer indicator is rebuilt only while a regular level has an active session.
			CustomerManager.Instance().GetIndicator().Init();
		}

		if (m_curPanel != null)
		{
			m_curPanel.Show();
		}
	}

	private void DeInitAll()
	{
		m_customerCounter.DeInit();
		m_progressBar.DeInit();
		m_clock.DeInit();
		m_flyingScore.DeInit();

		m_resultScreen.DeInit();
		m_upgradeScreen.DeInit();
		m_playScreen.DeInit();
		m_pauseMenu.DeInit();
		m_optionsMenu.DeInit();
		m_helpMenu.DeInit();

        m_changeLanguage.DeInit();

		m_buyMenu.DeInit();
	}

	protected override void DeInit()
	{
		DeInitAll();

        ResolutionHelper.OnResolutionChanged -= ReCalc;

		SoundManager.Instance().DeregisterSound(m_soundEffects, false);

		m_active = false;
	}

	/// <summary>
	/// Plays the start sound and prepares the mode's HUD. The mini game result screen is found, and
	/// its HUD initialized, only the first time a mini game starts; GraphicReset handles later
	/// rebuilds.
	/// </summary>
	public void StartGame()
	{
		m_clock.Reset();

		m_soundEffects.clip = m_startGame;
		m_soundEffects.Play();

		if (MainManager.Instance().IsMiniGame())
		{
			if (m_minigameResultScreen == null)
			{
				m_minigameResultScreen = GameObject.Find("MiniGameResultMenu").GetComponent<MiniGameResultScreen>();
				m_miniGame.Init(m_hudAtlas);
				m_minigameResultScreen.Init(FrontendManager.Instance().GetFrontendAtlas());
			}
		}
		else
		{
			CustomerManager.Instance().GetIndicator().Init();
		}
	}

	public void Tick()
	{
		// m_enabled is cleared on Retry and StartGame until GameManager re-enables it, and
		// m_active is cleared in DeInit.
		if (!m_enabled || !m_active)
			return;
		if (CutsceneManager.Instance().IsActive())
			return;

		// Real time is used so panels keep running while Time.timeScale is 0 during a pause. Any
		// gap above 0.1 s becomes 0, so a 0.25 s hitch, or the first call with m_prevTime at 0,
		// advances nothing.
		float delta = Time.realtimeSinceStartup - m_prevTime;
		if (delta > 0.1f) delta = 0; // 100 ms
		m_prevTime = Time.realtimeSinceStartup;

		if (MainManager.Instance().IsMiniGame())
		{
			// Widgets advance only with no panel open, so an open panel freezes the clock and the
			// progress bar.
			if (m_curPanel == null)
			{
				m_miniGame.Tick(delta);
			}
		}
		else
		{
            if (m_curPanel == null)
            {
                m_customerCounter.Tick();
                m_progressBar.Tick( delta );
                m_clock.Tick( delta );
                m_flyingScore.Tick( delta );
            }
        }

		// m_exitButtonHold makes each press act once. With no panel open, Escape pauses; with a
		// panel open, it sets m_needExit, which is handled further down in this same call.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if( !m_exitButtonHold ) 
			{
				m_exitButtonHold = true;
                if ( m_curPanel == null )
					PauseButtonPressed(true);
				else
					m_needExit = true;
			}
		} else m_exitButtonHold = false;

		FrontendManager.Action action = FrontendManager.Action.Default;

		if (m_needExit)
		{
		    // These panels belong to the level-end or menu flow, so leaving from them does not end
		    // the game. From the pause, help, options or language panel, the game is unpaused and
		    // ended first.
		    if ( m_curPanel != m_resultScreen 
				&& m_curPanel != m_upgradeScreen 
				&& m_curPanel != m_playScreen 
				&& m_curPanel != m_minigameResultScreen
				&& m_curPanel != m_buyMenu)
		    {
				Instance().PauseButtonPressed(false);
				SingletonGameObject<GameManager>.Instance().OnGameEnd();
		    }

            if ( SingletonGameObject<TutorialManager>.Instance().Active() )
                SingletonGameObject<TutorialManager>.Instance().StopCurrentTutorial();

            // From the result screen, its continue step runs before the main menu loads.
            if ( m_curPanel == m_resultScreen )
                (m_curPanel as ResultMenu).ResultMenuImitateContinue();

			action = FrontendManager.Action.MainMenu;
			m_needExit = false;
		}
		else if (m_curPanel != null)
		{
			action = m_curPanel.Tick(delta);
			if (action == FrontendManager.Action.Default) 
			{
				// A panel returning Default stays open and the switch below is skipped.
				return;
			}
		}

		// A null panel with no exit request leaves the action at Default, which no case matches,
		// so nothing changes.
		switch (action)
		{
			case FrontendManager.Action.UpgradeScreen:
				m_curPanel = m_upgradeScreen;
				m_curPanel.Show();
				break;

			case FrontendManager.Action.Options:
				m_curPanel = m_optionsMenu;
				m_curPanel.Show();
				break;

			case FrontendManager.Action.Help:
				m_curPanel = m_helpMenu;
				m_curPanel.Show();
				break;

			case FrontendManager.Action.Pause:
				m_curPanel = m_pauseMenu;
				break;

			case FrontendManager.Action.PlayMenu:
				m_curPanel = m_playScreen;
				m_curPanel.Show();
				break;

			// Retry and StartGame disable the HUD and schedule a new level 0.01 s later.
			// GameManager.LoadGame re-enables the HUD afterwards.
			case FrontendManager.Action.Retry:
				m_curPanel = null;
				LoadingScreen.Instance().ImitateLoading();
				MainManager.Instance().StartGame(0.01f);
				m_enabled = false;
				break;

			case FrontendManager.Action.ChooseLang:
                m_curPanel = m_changeLanguage;
                m_curPanel.Show();
            break;

            case FrontendManager.Action.MainMenu:
				m_curPanel = null;
                MainManager.Instance().LoadMenu();
				break;

			case FrontendManager.Action.StartGame:
				m_curPanel = null;
				// When the cutscene manager's OnGameStart returns true, no level is started here
				// and the HUD stays enabled.
				if (!CutsceneManager.Instance().OnGameStart())
				{
					LoadingScreen.Instance().ImitateLoading();
					MainManager.Instance().StartGame(0.01f);
					m_enabled = false;
				}
				break;

			case FrontendManager.Action.Coins:
				m_curPanel = m_buyMenu;
				m_curPanel.Show();
				break;
		}
	}

	/// <summary>
	/// Scheduled by GameManager after a level loads. It leaves the HUD disabled while a system
	/// message is active.
	/// </summary>
	public void SetEnabled()
	{
		if (!SingletonGameObject<SystemMessageManager>.Instance().IsActive())
		{
			m_enabled = true;
		}
	}

	public void SetEnabled(bool enabled)
	{
		m_enabled = enabled;
	}

	public void SetActive(bool active)
	{
		m_active = active;
	}

	public void OnGUI()
	{
		// The black bars are drawn on every event, even when the HUD is disabled. Everything below
		// is drawn only on Layout and Repaint.
		m_leftBlackBar.Draw();
		m_rightBlackBar.Draw();

		if (!m_enabled)
			return;

        if (Event.current.type == EventType.Repaint || Event.current.type == EventType.Layout)
        {
		    GUI.depth = (int)(GUIDepth.Hud);
			
			// While paused or with a panel open, the regular widgets are not drawn, and a mini
			// game shows its paused view instead.
			if (!MainManager.Instance().IsPause())
			{
				if (m_curPanel == null)
				{
					if (MainManager.Instance().IsMiniGame())
					{
						m_miniGame.Draw();
					}
					else
					{
						m_customerCounter.Draw();
						m_progressBar.Draw();
						m_clock.Draw();
						m_flyingScore.Draw();
					}
				}
				else
				{
					if (MainManager.Instance().IsMiniGame())
					{
						m_miniGame.DrawPaused();
					}
				}
			}
			else
			{
				if (MainManager.Instance().IsMiniGame())
				{
					m_miniGame.DrawPaused();
				}
			}

			if (m_curPanel != null)
			{
				// Overlay panels draw at the dark-window depth, and the other panels keep the HUD
				// depth.
				if (m_curPanel == m_pauseMenu || m_curPanel == m_helpMenu || m_curPanel == m_optionsMenu || m_curPanel == m_changeLanguage)
				{
					GUI.depth = (int)(GUIDepth.DarkWindow );
				}
				// The layout image is drawn at m_layoutOpacity, then alpha is restored to 1 so the
				// panel itself draws opaque.
				var color = GUI.color;
				color.a = m_layoutOpacity;
				GUI.color = color;
				m_layout.Draw();
				color.a = 1.0f;
				GUI.color = color;

				m_curPanel.Draw();
			}
		}

	}

	/// <summary>
	/// Pausing first drops any item the player carries, then freezes time through MainManager and
	/// opens the pause menu. Unpausing closes whatever panel is open.
	/// </summary>
	public void PauseButtonPressed(bool pause)
	{
		if (pause)
		{
			if (ElementsManager.IsAlive() && ElementsManager.Instance().IsCarryingItem())
			{
				ElementsManager.Instance().DropCurrentItem();
			}

			MainManager.Instance().SetPause(true);

			m_curPanel = m_pauseMenu;
		}
		else
		{
			MainManager.Instance().SetPause(false);
			m_curPanel = null;
		}
	}

	public void PlaySound(AudioClip clip)
	{
		m_soundEffects.clip = clip;
		m_soundEffects.Play();
	}

	public TextureAtlas GetHudAtlas()
	{
		return m_hudAtlas;
	}

    public IngameProgressBar ProgressBar()
    {
        return m_progressBar;
    }
    public FlyingScore MoneyEffect()
    {
        return m_flyingScore;
    }
    public MiniGameHud GetMiniGameHud()
    {
        return m_miniGame;
    }

	public bool IsPlayMenu()
	{
		return m_curPanel == m_playScreen;
	}

	public FrontendPanel GetCurrentPanel()
	{
		return m_curPanel;
	}

	/// <summary>
	/// Picks the result panel by mode. The mini game panel is null until a mini game has started
	/// once.
	/// </summary>
	public void ShowResultScreen()
	{
		if (MainManager.Instance().IsMiniGame())
		{
			m_curPanel = m_minigameResultScreen;
		}
		else
		{
			m_curPanel = m_resultScreen;
		}
		m_curPanel.Show();
	}

	public void OnGameEnd(bool win)
	{
        if ( win ) 
		    m_soundEffects.clip = m_winSound;
        else
		    m_soundEffects.clip = m_loseSound;
    
        m_soundEffects.Play();
	}

	[SerializeField]
	private CustomerCounter m_customerCounter;
	[SerializeField]
	private IngameProgressBar m_progressBar;
	[SerializeField]
	private Clock m_clock;
	[SerializeField]
	private FlyingScore m_flyingScore;
	[SerializeField]
	private MiniGameHud m_miniGame;
	[SerializeField]    
	private SimpleImage m_layout;
    [SerializeField]
    private SimpleImage m_leftBlackBar;
    [SerializeField]
    private SimpleImage m_rightBlackBar;
	[SerializeField]
	private TextureAtlas m_hudAtlas;
	[SerializeField]
	private float m_layoutOpacity;
	[SerializeField]
	private AudioSource m_soundEffects;
	[SerializeField]
	private AudioClip m_winSound;
	[SerializeField]
	private AudioClip m_loseSound;
	[SerializeField]
	private AudioClip m_startGame;

	private ResultMenu m_resultScreen;
	private UpgradeMenu m_upgradeScreen;
	private PlayMenu m_playScreen;
	private PauseMenu m_pauseMenu;
	private OptionsMenu m_optionsMenu;
	private HelpMenu m_helpMenu;
	private ChooseLanguagePanel m_changeLanguage;
	private MiniGameResultScreen m_minigameResultScreen;
	private BuyScreenMenu m_buyMenu;

	private float m_prevTime;
	private bool m_enabled;
	/// <summary>
	/// The single open panel; null means plain gameplay with the HUD widgets visible.
	/// </summary>
	private FrontendPanel m_curPanel;
	private bool m_needExit;
	private bool m_active;
	private bool m_exitButtonHold=false;

	/// <summary>
	/// When the application is suspended during a session that is not already paused, the pause
	/// menu opens 0.05 s later through LatePause.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus 
			&& !MainManager.Instance().IsPause()
			&& SingletonGameObject<GameManager>.Instance().GetCurrentSession() != null)
		{
			Schedule.Action( LatePause, 0.05f );
		}
	}

	private void LatePause()
	{
		PauseButtonPressed(true);
	}
}
