/*
 * Shows a banner with a background, a logo, seven translated text lines and three buttons, each
 * labelled from a translation key. Show runs Init once and sets m_active; Reset runs Init again
 * only while the banner is active; Draw and Tick do nothing while it is inactive. Tick polls the
 * buttons in order. The first button that reports true closes the banner through DeInit and passes
 * a choice code to SystemMessageManager: 1 for m_butBuyFullGame, 0 for m_butNoThaks, 2 for
 * m_butFreelevel.
 */
using System;
using UnityEngine;

[Serializable]
public class BannerBuyFullTrio
{
    [SerializeField] protected SimpleImage m_background;

    [SerializeField] private SimpleImage m_pixel;

    [SerializeField] private DynamicButton m_butBuyFullGame;
    [SerializeField] private DynamicButton m_butNoThaks;
    [SerializeField] private DynamicButton m_butFreelevel;

    [SerializeField] Label m_textLine1;
    [SerializeField] Label m_textLine2;
    [SerializeField] Label m_textLine3;
    [SerializeField] Label m_textLine4;
    [SerializeField] Label m_textLine5;
    [SerializeField] Label m_textLine6;
    [SerializeField] Label m_textLine7;

    [SerializeField] private Vector2 m_LogoPos;

    [SerializeField] private Vector2 m_logoSize;

    [SerializeField] private SimpleImage m_logo;

    /// <summary>
    /// Set only by Show and cleared only by DeInit; Reset, Draw and Tick all check it.
    /// </summary>
    bool m_active;

    public bool IsActive { get { return m_active; } }

    public void Reset()
    {
        // A hidden banner is not rebuilt, so no logo is loaded while nothing shows it.
        if (!m_active)
        {
            return;
        }

        Init();
    }

    void Init()
    {
        var audioSource = FrontendManager.Instance().GetFrontendEffectSource();
        var atlas = FrontendManager.Instance().GetFrontendAtlas();
        m_background.Init(atlas);
        m_textLine1.Init();
        m_textLine2.Init();
        m_textLine3.Init();
        m_textLine4.Init();
        m_textLine5.Init();
        m_textLine6.Init();
        m_textLine7.Init();
        m_textLine1.SetText(Util.Translate("msg_buyFullLine1"));
        m_textLine2.SetText(Util.Translate("msg_buyFullLine2"));
        m_textLine3.SetText(Util.Translate("msg_buyFullLine3"));
        m_textLine4.SetText(Util.Translate("msg_buyFullLine4"));
        m_textLine5.SetText(Util.Translate("msg_buyFullLine5"));
        m_textLine6.SetText(Util.Translate("msg_buyFullLine6"));
        m_textLine7.SetText(Util.Translate("msg_buyFullLine7"));

        //Game Logo
        Texture2D image = SystemMessageManager.Instance().GetLogo();
        // With no logo available, a blank 1x1 texture is created, so SetImage and Init always
        // receive a texture.
        if (image == null)
        {
            image = new Texture2D(1, 1);
        }

        // The earlier image is released before it is replaced, since Reset can run Init again on a
        // banner that already has one.
        if (m_logo.HasImage())
        {
            m_logo.DeInit();
        }

        m_logo.SetImage(image);
        m_logo.Init();

        var rect = m_logo.GetRect();
        // Makes the logo square on its width, e.g. a 200x120 rect becomes 200x200.
        rect.height = rect.width;
        m_logo.SetRect(rect);

        m_butBuyFullGame.Init(atlas, audioSource);
        m_butNoThaks.Init(atlas, audioSource);
        m_butFreelevel.Init(atlas, audioSource);

        m_butBuyFullGame.SetText(Util.Translate("btn_buy_full_short"));
        m_butNoThaks.SetText(Util.Translate("btn_no_thanks"));
        m_butFreelevel.SetText(Util.Translate("btn_free_level"));

    }

    public void Show()
    {
        if (m_active)
        {
            return;
        }

        Init();
        // Set after Init; a second Show returns early, so Init is not repeated.
        m_active = true;
    }


    public void DeInit()
    {
        m_active = false;
        m_logo.DeInit();
        // Clearing the image makes HasImage false, so the next Init does not call DeInit on the
        // logo again.
        m_logo.SetImage(null);        
    }


    public void Draw()
    {
        if (m_active)
        {
            m_background.Draw();
            m_logo.Draw();
            m_butBuyFullGame.Draw();
            m_butNoThaks.Draw();
            m_butFreelevel.Draw();
            m_textLine1.Draw();
            m_textLine2.Draw();
            m_textLine3.Draw();
            m_textLine4.Draw();
            m_textLine5.Draw();
            m_textLine6.Draw();
            m_textLine7.Draw();
        }
    }


    public void Tick(float delta)
    {
        if (m_active)
        {
            // The else-if chain handles at most one button per tick; buttons after the one that
            // fired are not ticked that frame.
            if (m_butBuyFullGame.Tick(delta))
            {
                // DeInit runs before the callback, so m_active is already false when
                // SystemMessageManager handles the choice.
                DeInit();
                SystemMessageManager.Instance().OnBannerBuyFullTrioSelect(1);
            }
            else if (m_butNoThaks.Tick(delta))
            {
                DeInit();
                SystemMessageManager.Instance().OnBannerBuyFullTrioSelect(0);
            }else if (m_butFreelevel.Tick(delta))
            {
                DeInit();
                SystemMessageManager.Instance().OnBannerBuyFullTrioSelect(2);
            }
        }
    }
}
