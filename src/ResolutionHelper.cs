/*
 * Switches between full screen at the first recorded resolution and a 1024x768 window, and hides
 * the switch behind a black overlay. ChangeResolution calls PreRender, which pauses the cutscene
 * and, while the game is paused, slows time and disables the managers. It then sets the resolution
 * and schedules three follow-ups through Schedule: listeners at 0.7 s, PostRender at 4 s and
 * BlackScreenOff at 5 s. Update watches for full-screen flips made elsewhere and shows the overlay
 * for 5 s. All state is static, so it is shared across instances.
 */
using UnityEngine;

public class ResolutionHelper : MonoBehaviour
{
	public delegate void OnResolutionChangedDelegate();
	/// <summary>
	/// Raised by PostRenderRePosition 0.7 s after ChangeResolution; ClearInvocationList keeps only
	/// some of its subscribers.
	/// </summary>
	public static event OnResolutionChangedDelegate OnResolutionChanged;
	
	/// <summary>
	/// Captured on the first ChangeResolution call; every switch to full screen goes back to this
	/// width and height.
	/// </summary>
	private static UnityEngine.Resolution m_firstRes;
	private Texture2D m_blackFone;
	private Color m_guiColor;
	private static bool m_inited = false;

	private static bool sm_wasFullscreen = false;
	/// <summary>
	/// Set after this class changes the resolution so the next Update skips detection; Update
	/// clears it each frame.
	/// </summary>
	private static bool sm_manualChanged = false;
	/// <summary>
	/// True from PreRender disabling the managers until PostRender re-enables them, so PostRender
	/// undoes only what PreRender did.
	/// </summary>
	private static bool sm_pauseEnabled = false;
	private static bool m_showBlackScreen = false;
	private static bool m_tempWindowed = false;
	/// <summary>
	/// realtimeSinceStartup of the last flip that Update handled.
	/// </summary>
	private static float m_lastChange = 0;

	void Start()
	{
		Destroy(gameObject);
		m_guiColor = GUI.color;
		m_blackFone = new Texture2D(1,1, TextureFormat.ARGB32, false);
	}

	void Update()
	{
		// Detection runs only after ChangeResolution has set m_firstRes, and not in the frame
		// right after this class's own change.
		if (m_inited && !sm_manualChanged)
		{
			bool fullScr = Screen.fullScreen;
			float change = 7f; // Если изменилось разрешение в течении 7 сек, то это не пользователь его поменял.
			// A flip within 7 s of the last handled one is not acted on until the 7 s pass; for
			// example, last change at 3 s and a flip seen at 8 s is handled on the first frame
			// after 10 s.
			if (fullScr != sm_wasFullscreen && m_lastChange + change < Time.realtimeSinceStartup)
			{
				if (FrontendManager.Instance().IsActive() || GameManager.IsAlive())
				{
					m_showBlackScreen = true;
					// On this path only the overlay and its removal are scheduled; PreRender and
					// PostRender are not called.
					Schedule.Action(BlackScreenOff, 5f);
				}
				sm_wasFullscreen = fullScr;
				m_lastChange = Time.realtimeSinceStartup;
			}
		}

		sm_manualChanged = false;
	}

	void OnGUI()
	{
		if (m_showBlackScreen)
		{
			// Depth 1 is drawn under ShowFPS's label at depth 0.
			GUI.depth = 1;
			GUI.color = Color.black;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_blackFone);
			// Restores the saved colour so later IMGUI drawing is not tinted black.
			GUI.color = m_guiColor;
		}
	}

	private static void BlackScreenOff()
	{
        // Resumes the cutscene that PreRender paused.
        Singleton<CutsceneManager>.Instance().Resume();
        m_showBlackScreen = false;
        SingletonGameObject<MainManager>.Instance().GraphicReset();
	}

	private static void PostRenderRePosition()
	{
        if (OnResolutionChanged != null)
        {
            OnResolutionChanged();
        }
    }

	private void PostRenderRePositionCutscene()
	{
        Singleton<CutsceneManager>.Instance().ReCalcCutscene();
	}

	/// <summary>
	/// Re-enables the managers only if PreRender disabled them. Because PreRender left timeScale at
	/// 0.1 rather than 0, it freezes time again if the game or tutorial is still paused. It then
	/// unloads unused assets and forces a garbage collection.
	/// </summary>
	private static void PostRender()
	{
		if (sm_pauseEnabled)
		{
			if (CustomerManager.TryInstance() != null)
			{
				CustomerManager.Instance().SetEnabled(true);
			}
			if (HudManager.TryInstance() != null)
			{
				HudManager.Instance().SetEnabled(true);
			}
			if (TutorialManager.TryInstance() != null)
			{
				TutorialManager.Instance().SetEnabled(true);
			}
            Singleton<KitchenManager>.Instance().SetEnabled(true);
			Animation3dTo2d plate = Singleton<ProgressManager>.Instance().GetPlate();
			if (plate != null)
			{
				plate.SetEnabled(true);
			}
			sm_pauseEnabled = false;
		}

		if ((MainManager.TryInstance() != null && MainManager.Instance().IsPause()) || TutorialManager.Instance().IstutorialPause())
		{
			Time.timeScale = 0;
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Always pauses the cutscene. Only while the game or tutorial is paused does it set timeScale
	/// to 0.1 and disable the customer, HUD, tutorial and kitchen managers and the plate, recording
	/// this in sm_pauseEnabled.
	/// </summary>
	private static void PreRender()
	{
		// Пауза
        Singleton<CutsceneManager>.Instance().Pause();
        if ((MainManager.TryInstance() != null && MainManager.Instance().IsPause()) || TutorialManager.Instance().IstutorialPause())
        {
            Time.timeScale = 0.1f;
            if(CustomerManager.TryInstance() != null)
            {
                CustomerManager.Instance().SetEnabled(false);
            }
			if (HudManager.TryInstance() != null)
			{
				HudManager.Instance().SetEnabled(false);
			}
			if (TutorialManager.TryInstance() != null)
			{
				TutorialManager.Instance().SetEnabled(false);
			}
            Singleton<KitchenManager>.Instance().SetEnabled(false);
			Animation3dTo2d plate = Singleton<ProgressManager>.Instance().GetPlate();
			if (plate != null)
            {
				plate.SetEnabled(false);
            }
            sm_pauseEnabled = true;
        }
    }

	/// <summary>
	/// Switches like ChangeResolution but schedules no follow-ups; m_firstRes must already have
	/// been captured.
	/// </summary>
	private void ForceFull()
	{
		PreRender();
        
		Screen.SetResolution(m_firstRes.width, m_firstRes.height, true);
        
		sm_wasFullscreen = true;
		sm_manualChanged = true;
	}

	private void ForceWindow()
	{
		PreRender();

        Screen.SetResolution(1024, 768, false);

        sm_wasFullscreen = false;
		sm_manualChanged = true;
	}

	/// <summary>
	/// Runs PreRender, sets the resolution, then schedules the follow-ups. Example: a call at t =
	/// 10 s notifies listeners at 10.7, re-enables the managers at 14 and removes the overlay at
	/// 15. sm_wasFullscreen is updated so Update does not treat this switch as an external one.
	/// </summary>
	public static void ChangeResolution(bool fullscreen)
	{
		if (!m_inited)
		{
			// Captured only once, so later calls keep the first value.
			m_firstRes = Screen.currentResolution;
			m_inited = true;
		}
        
        if (FrontendManager.Instance().IsActive() || GameManager.IsAlive())
        {
            m_showBlackScreen = true;
        }
        PreRender();

		if (fullscreen)
		{
            Screen.SetResolution(m_firstRes.width, m_firstRes.height, true);
            sm_wasFullscreen = true;
		}
		else
		{
            Screen.SetResolution(1024, 768, false);
            sm_wasFullscreen = false;
		}
        Schedule.Action(PostRenderRePosition, 0.7f);
        Schedule.Action(PostRender, 4f);
        Schedule.Action(BlackScreenOff, 5f);
		sm_manualChanged = true;
	}

	/// <summary>
	/// Rebuilds the event and keeps a handler only if its target is a TutorialManager or a
	/// LoadingScreen, or a SimpleImage or HudAnimation with IsManualDestroy set. Every other
	/// handler is dropped, including static ones, whose Target is null.
	/// </summary>
	public static void ClearInvocationList()
	{
		if (OnResolutionChanged == null)
		{
			return;
		}
		System.Delegate[] invList = OnResolutionChanged.GetInvocationList();
		OnResolutionChanged = null;

		foreach (System.Delegate del in invList)
		{
			System.Object target = del.Target;


			bool shouldAdd = false;
			if (target is TutorialManager || target is LoadingScreen)
			{
				shouldAdd = true;
            }
			else if (target is SimpleImage)
			{
				SimpleImage img = target as SimpleImage;
				if (img.IsManualDestroy)
				{
					shouldAdd = true;
				}
			}
            else if(target is HudAnimation)
            {
                HudAnimation ha = target as HudAnimation;
                if(ha.IsManualDestroy)
                {
                    shouldAdd = true;
                }
            }
			if (shouldAdd)
			{
				OnResolutionChanged += del as OnResolutionChangedDelegate;
			}
		}
		invList = null;
	}
	/// <summary>
	/// Switches only when currently in full screen, and records that so UnSetTempWindowed knows to
	/// restore full screen.
	/// </summary>
	public static void SetTempWindowed()
	{
		if (Screen.fullScreen)
		{
			m_showBlackScreen = true;
			ChangeResolution(false);
			m_tempWindowed = true;
		}
	}

	public static void UnSetTempWindowed()
	{
		// Deferred 0.1 s through Schedule.
		Schedule.Action(UnSetTempWindowedCo, 0.1f);
	}

    private static void UnSetTempWindowedCo()
	{
		// Restores full screen only if still windowed and the window came from SetTempWindowed;
		// the flag is cleared either way.
		if (!Screen.fullScreen && m_tempWindowed)
		{
			m_showBlackScreen = true;
			ChangeResolution(true);
		}
		m_tempWindowed = false;
	}
}
