/*
 * Shows modal system dialogs, banners and a loading spinner over the frontend or the in-game HUD.
 * ShowMessage picks the translated text and visible buttons for a Type, switches the frontend and
 * HUD off and marks the manager active. Update then ticks the buttons, reports the choice through
 * OnSelected and switches them back on. Banners share the same active flag and report through the
 * OnBanner...Select methods. StartWait and EndWait run the spinner separately from the active
 * flag.
 */
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class SystemMessageManager : SingletonGameObject<SystemMessageManager>
{
    public enum Type
    {
        deletePlayer,
        relaxedMode,
        nameAlreadyExist,
        failedConection,
        purchaseSucceeded,
        purchaseSucceededAmazon,
        purchaseFailed,
        notEnoughMoney,
        notEnoughLadles,
        gotCoins,
        rateUs,
        subscribe,
        buyUpgrades,
        reallyExit,
        thanksSubscription,
        thanksDownloading,
        thanksRateUs
    }

    /// <summary>
    /// Subscribers get 1 for a positive answer and 0 for a negative one. The ok button raises
    /// nothing, and banners pass their own values.
    /// </summary>
    public event Action<int> OnSelected;

    protected override void Init()
    {
        Reset();
    }

    /// <summary>
    /// Rebuilds every widget against FrontendManager's atlas and effect sound source. Each banner
    /// rebuilds only if it is currently shown.
    /// </summary>
    public void Reset()
    {
        AudioSource audioSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();
        TextureAtlas atlas = SingletonGameObject<FrontendManager>.Instance().GetFrontendAtlas();
        m_background.Init(atlas);
        m_yesButton.Init(atlas, audioSource);
        m_noButton.Init(atlas, audioSource);
        m_okButton.Init(atlas, audioSource);
        m_textLabel.Init();
        m_layout.Init(atlas);
        m_pixel.Init(atlas);
        m_yesRelaxedButton.Init(atlas, audioSource);
        m_noRelaxedButton.Init(atlas, audioSource);
        m_rateUsBut.Init(atlas, audioSource);
        m_buyBut.Init(atlas, audioSource);
        m_subscribeBut.Init(atlas, audioSource);
        m_NoButton.Init(atlas, audioSource);
        m_textLabelHidden1.Init();
        m_textLabelHidden2.Init();
        m_textLabelHidden3.Init();
        m_loadingCircle.Init();
        m_bannerBuyFull.Reset();
        m_banner.Reset();
        m_bannerBuyFullTrio.Reset();
    }

    public void ShowMessage(Type type, string param)
    {
        // The text key is "msg_" plus the enum name, for example "msg_reallyExit".
        string text = Util.Translate("msg_" + type);
        // The extra lines and all buttons are cleared first, so only the matching case below
        // decides what shows.
        m_textLabelHidden1.SetText(string.Empty);
        m_textLabelHidden2.SetText(string.Empty);
        m_textLabelHidden3.SetText(string.Empty);
        HideButtons();

        switch (type)
        {
            case Type.deletePlayer:
            case Type.reallyExit:
                m_yesButton.SetVisible(true);
                m_noButton.SetVisible(true);
                break;

            case Type.relaxedMode:
                m_yesRelaxedButton.SetDefaultText();
                m_noRelaxedButton.SetDefaultText();
                m_yesRelaxedButton.SetVisible(true);
                m_noRelaxedButton.SetVisible(true);
                break;

            case Type.nameAlreadyExist:
            case Type.failedConection:
            case Type.purchaseSucceeded:
            case Type.purchaseFailed:
            case Type.notEnoughMoney:
            case Type.notEnoughLadles:
            case Type.gotCoins:
                // "{n}" in the translated text is replaced by param, so the one-argument
                // overload's empty param removes the marker.
                text = text.Replace("{n}", param);
                m_okButton.SetVisible(true);
                break;

            case Type.rateUs:
                m_NoButton.SetText(Util.Translate("btn_no_thanks"));
                m_NoButton.SetVisible(true);
                m_rateUsBut.SetText(Util.Translate("btn_rate"));
                m_rateUsBut.SetVisible(true);
                break;

            case Type.purchaseSucceededAmazon:
                // For this type, param names the text key instead of filling a placeholder.
                text = Util.Translate("msg_" + param);
                m_okButton.SetVisible(true);
                break;

            case Type.subscribe:
                m_NoButton.SetText(Util.Translate("btn_no_thanks"));
                m_NoButton.SetVisible(true);
                m_subscribeBut.SetText(Util.Translate("btn_subscribe"));
                m_subscribeBut.SetVisible(true);

                // The subscribe text comes from three keys with suffixes _1 to _3, and the main
                // label is left empty.
                string string1 = Util.Translate("msg_" + type + "_1");
                string string2 = Util.Translate("msg_" + type + "_2");
                string string3 = Util.Translate("msg_" + type + "_3");

                m_textLabelHidden1.SetText(string1);
                m_textLabelHidden2.SetText(string2);
                m_textLabelHidden3.SetText(string3);

                text = string.Empty;
                break;

            case Type.buyUpgrades:
                m_okButton.SetVisible(true);
                break;

            case Type.thanksSubscription:
            case Type.thanksDownloading:
            case Type.thanksRateUs:
                m_okButton.SetVisible(true);
                break;
        }

        m_textLabel.SetText(text);

        // The frontend and HUD stop handling input until the dialog closes.
        DeactivateFrontend();
        m_active = true;
    }

    public void ShowMessage(Type type)
    {
        ShowMessage(type, string.Empty);
    }

    private void HideButtons()
    {
        m_okButton.SetVisible(false);
        m_yesButton.SetVisible(false);
        m_noButton.SetVisible(false);
        m_yesRelaxedButton.SetVisible(false);
        m_noRelaxedButton.SetVisible(false);
        m_rateUsBut.SetVisible(false);
        m_buyBut.SetVisible(false);
        m_subscribeBut.SetVisible(false);
        m_NoButton.SetVisible(false);
    }

    private void OnGUI()
    {
        // Depth 1 while waiting puts the spinner above dialogs drawn at depth 2. Both draw above
        // the frontend at depth 11.
        if (m_wating)
        {
            GUI.depth = 1;
        }
        else
        {
            GUI.depth = 2;
        }

        // A black pixel image with m_backOpacity alpha dims whatever is behind a dialog or the
        // spinner.
        if (m_active || m_wating)
        {
            Color c = GUI.color;
            Color newColor = Color.black;
            newColor.a = m_backOpacity;

            GUI.color = newColor;
            m_pixel.Draw();
            GUI.color = c;
        }

        if (m_active)
        {
            m_background.Draw();
            m_layout.Draw();

            m_yesButton.Draw();
            m_noButton.Draw();
            m_textLabel.Draw();
            m_textLabelHidden1.Draw();
            m_textLabelHidden2.Draw();
            m_textLabelHidden3.Draw();
            m_okButton.Draw();

            m_yesRelaxedButton.Draw();
            m_noRelaxedButton.Draw();

            m_rateUsBut.Draw();
            m_buyBut.Draw();
            m_subscribeBut.Draw();
            m_NoButton.Draw();

            m_banner.Draw();
            m_bannerBuyFull.Draw();

            m_bannerBuyFullTrio.Draw();
        }

        if (m_wating)
        {
            // The spinner is a square one tenth of the screen width, centred: on a 1000 by 600
            // screen it spans x 450 to 550 and y 250 to 350.
            Rect spinnerRect = new Rect(0.45f * Screen.width, Screen.height / 2 - 0.05f * Screen.width, 0.1f * Screen.width, 0.1f * Screen.width);
            m_loadingCircle.Draw(spinnerRect, m_loadingTimer * 170, 1.0f, new Vector2(Screen.width / 2, Screen.height / 2));
            // m_loadingTimer keeps growing across waits.
            m_loadingTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Music is left as it is; the HUD is toggled only while a GameManager is alive.
    /// </summary>
    public void ActivateFrontend()
    {
        SingletonGameObject<FrontendManager>.Instance().SetActive(true, false);

        if (SingletonGameObject<GameManager>.IsAlive())
        {
            HudManager.Instance().SetActive(true);
        }
    }

    public void DeactivateFrontend()
    {
        SingletonGameObject<FrontendManager>.Instance().SetActive(false, false);

        if (SingletonGameObject<GameManager>.IsAlive())
        {
            HudManager.Instance().SetActive(false);
        }
    }

    private void Update()
    {
        if (m_active)
        {
            float dt = Time.deltaTime;
            // Buttons are checked in order, and the first one that fires ends the chain, so later
            // buttons are not ticked that frame.
            if (m_yesButton.Tick(dt))
            {
                OnSelected(1);
                m_active = false;
                ActivateFrontend();
            }
            else if (m_noButton.Tick(dt))
            {
                OnSelected(0);
                ActivateFrontend();
                m_active = false;
            }
            else if (m_okButton.Tick(dt))
            {
                // OK reports no choice and restores the frontend after a 0.2 delay.
                Schedule.Action(ActivateFrontend, 0.2f);
                m_active = false;
            }
            else if (m_yesRelaxedButton.Tick(dt))
            {
                OnSelected(1);
                m_active = false;
                ActivateFrontend();
            }
            else if (m_noRelaxedButton.Tick(dt))
            {
                OnSelected(0);
                m_active = false;
                ActivateFrontend();
            }
            else if (m_rateUsBut.Tick(dt))
            {
                OnSelected(1);
                m_active = false;
                ActivateFrontend();
            }
            else if (m_buyBut.Tick(dt))
            {
                OnSelected(1);
                m_active = false;
                ActivateFrontend();
            }
            else if (m_subscribeBut.Tick(dt))
            {
                OnSelected(1);
                m_active = false;
                ActivateFrontend();
            }
            else if (m_NoButton.Tick(dt))
            {
                OnSelected(0);
                m_active = false;
                ActivateFrontend();
            }

            // Banners tick on every active frame, including the frame in which a button above
            // closed the dialog.
            m_banner.Tick(dt);
            m_bannerBuyFull.Tick(dt);
            m_bannerBuyFullTrio.Tick(dt);

            // m_wasActive stays true for 0.5 after the dialog closes. If a banner closed it this
            // frame, its select handler cleared the flag, but this line sets it again and the
            // delayed DisableWasActive clears it.
            m_wasActive = true;
            if (!m_active)
            {
                Schedule.Action(DisableWasActive, 0.5f);
            }
        }
    }

    /// <summary>
    /// A plain banner choice closes the dialog, restores the frontend at once and forwards the
    /// choice when anyone listens.
    /// </summary>
    public void OnBannerSelect(int sel)
    {
        m_active = false;
        m_wasActive = false;
        ActivateFrontend();

        if (OnSelected != null)
        {
            OnSelected(sel);
        }
    }

    /// <summary>
    /// With a listener and choice 1, the frontend is left off and the listener decides when to
    /// reactivate it. In every other case it returns after 0.4.
    /// </summary>
    public void OnBannerBuyFullSelect(int sel)
    {
        m_active = false;
        m_wasActive = false;

        if (OnSelected == null || sel != 1)
        {
            Schedule.Action(ActivateFrontend, 0.4f);
        }

        if (OnSelected != null)
        {
            OnSelected(sel);
        }
    }

    /// <summary>
    /// The frontend returns after 0.4 only for choice 0 or when there is no listener. Any other
    /// choice with a listener leaves it off.
    /// </summary>
    public void OnBannerBuyFullTrioSelect(int sel)
    {
        m_active = false;
        m_wasActive = false;

        if (OnSelected == null || sel == 0)
        {
            Schedule.Action(ActivateFrontend, 0.4f);
        }

        if (OnSelected != null)
        {
            OnSelected(sel);
        }
    }

    /// <summary>
    /// The spinner rectangle's height is set to its width. Then the frontend or the HUD is
    /// disabled, depending on whether a GameManager is alive, and EndWait is scheduled after 60 as
    /// a timeout.
    /// </summary>
    public void StartWait()
    {
        m_wating = true;

        m_loadingRect = m_loadingCircle.GetRect();
        m_loadingRect.height = m_loadingRect.width;
        m_loadingCircle.SetRect(m_loadingRect);

        if (!SingletonGameObject<GameManager>.IsAlive())
        {
            SingletonGameObject<FrontendManager>.Instance().SetActive(false, false);
        }
        else
        {
            HudManager.Instance().SetActive(false);
        }

        Schedule.Action(EndWait, 60);
    }

    /// <summary>
    /// A second call only logs. Removing the scheduled EndWait stops the timeout from firing after
    /// a manual end.
    /// </summary>
    public void EndWait()
    {
        if (!m_wating)
        {
            Debug.Log("SystemMessageManager::EndWait m_waiting already false");
            return;
        }

        m_wating = false;
        Schedule.RemoveAction(EndWait);

        if (!SingletonGameObject<GameManager>.IsAlive())
        {
            SingletonGameObject<FrontendManager>.Instance().SetActive(true, false);
        }
        else
        {
            HudManager.Instance().SetActive(true);
        }
    }

    public void ShowBanner(Texture2D image, string text, string link)
    {
        // With the dialog buttons hidden, the banner's own buttons are the only input, and
        // m_active lets Update tick the banner.
        HideButtons();
        DeactivateFrontend();
        m_active = true;
        m_banner.Show(image, text, link);
    }

    public void ShowBannerBuyFull()
    {
        HideButtons();
        DeactivateFrontend();
        m_active = true;
        m_bannerBuyFull.Show();
    }

    public void ShowBannerBuyFullTrio()
    {
        HideButtons();
        DeactivateFrontend();
        m_active = true;
        m_bannerBuyFullTrio.Show();
    }

    public bool IsActive()
    {
        return m_active;
    }

    /// <summary>
    /// True while a dialog is open and for 0.5 after Update saw it close.
    /// </summary>
    public bool WasActive()
    {
        return m_wasActive;
    }

    private void DisableWasActive()
    {
        m_wasActive = false;
    }

    /// <summary>
    /// Returns the mini logo for the current language. The PNG is copied once from the application
    /// package into the temporary cache, then read from there into a texture that is cached per
    /// language.
    /// </summary>
    public Texture2D GetLogo()
    {
        string path = Application.dataPath;
        string lang = Singleton<TextHelper>.Instance().GetLanguage();
        if (m_langForLogo == lang && m_cachedMiniLogo != null)
        {
            return m_cachedMiniLogo;
        }

        string storageDir = Application.temporaryCachePath + "/";

        if (!File.Exists(storageDir + "HC2_mini_" + lang + ".png"))
        {
            WWW www = new WWW("jar:file://" + path + "!/assets/Logos/HC2_mini_" + lang + ".png");
            // The loop spins until the request finishes, so this call blocks. A failed request
            // writes nothing.
            while (!www.isDone)
            {
            }
            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes(storageDir + "HC2_mini_" + lang + ".png", www.bytes);
            }
        }

        path = storageDir + "HC2_mini_" + lang;

        // The language is stored and the cache cleared before loading, so a missing file returns
        // null and the next call tries again.
        m_langForLogo = lang;
        m_cachedMiniLogo = null;
        FileStream fileStream = null;

        if (File.Exists(path + ".png"))
        {
            fileStream = File.OpenRead(path + ".png");
        }
        else
        {
            return m_cachedMiniLogo;
        }

        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, bytes.Length);
        fileStream.Close();

        // LoadImage resizes the 4x4 texture to the PNG's own size.
        Texture2D tex = new Texture2D(4, 4);
        tex.LoadImage(bytes);

        m_cachedMiniLogo = tex;
        return tex;
    }

    [SerializeField]
    private SimpleImage m_pixel;
    [SerializeField]
    private SimpleImage m_background;
    [SerializeField]
    private SimpleImage m_layout;
    [SerializeField]
    private DynamicButton m_yesButton;
    [SerializeField]
    private DynamicButton m_okButton;
    [SerializeField]
    private DynamicButton m_noButton;
    [SerializeField]
    private DynamicButton m_yesRelaxedButton;
    [SerializeField]
    private DynamicButton m_noRelaxedButton;
    [SerializeField]
    private DynamicButton m_rateUsBut;
    [SerializeField]
    private DynamicButton m_buyBut;
    [SerializeField]
    private DynamicButton m_subscribeBut;
    [SerializeField]
    private DynamicButton m_NoButton;
    [SerializeField]
    private Banner m_banner;
    [SerializeField]
    private BannerBuyFull m_bannerBuyFull;
    [SerializeField]
    private BannerBuyFullTrio m_bannerBuyFullTrio;
    [SerializeField]
    private Label m_textLabel;
    [SerializeField]
    private Label m_textLabelHidden1;
    [SerializeField]
    private Label m_textLabelHidden2;
    [SerializeField]
    private Label m_textLabelHidden3;
    [SerializeField]
    private SimpleImage m_loadingCircle;

    /// <summary>
    /// Alpha of the black dimming overlay.
    /// </summary>
    [SerializeField]
    private float m_backOpacity = 0.1f;

    private bool m_active;
    /// <summary>
    /// True between StartWait and EndWait; it shows the spinner and lowers GUI.depth to 1.
    /// </summary>
    private bool m_wating;
    private bool m_wasActive;

    private Rect m_loadingRect;
    private float m_loadingTimer;

    private Texture2D m_cachedMiniLogo;
    private string m_langForLogo = string.Empty;
}
