/*
 * A modal banner made of a background, a logo, two buttons and seven translated text lines. Show
 * initialises it from the frontend's atlas and effect source, then marks it active. Draw and Tick
 * do nothing until then. When a button is pressed, Tick hides the banner with DeInit, which also
 * releases the logo. It then reports yes as 1 or no as 0 to SystemMessageManager.
 */
using System;
using UnityEngine;


[Serializable]
public class BannerBuyFull
{
    [SerializeField] protected SimpleImage m_background;

    [SerializeField] private SimpleImage m_pixel;

    [SerializeField] private DynamicButton m_butYes;

    [SerializeField] private DynamicButton m_butNo;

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

    bool m_active;

    public bool IsActive { get { return m_active; } }

    /// <summary>
    /// This re-initialises an open banner only; a hidden one is initialised on its next Show.
    /// </summary>
    public void Reset()
    {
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
        // With no logo from SystemMessageManager, a blank 1x1 texture is shown in its place.
        if (image == null)
        {
            image = new Texture2D(1, 1);
        }

        // Init can run again through Reset, so the previous image is released before the new one
        // is set.
        if(m_logo.HasImage())
        {
            m_logo.DeInit();
        }

        m_logo.SetImage(image);
        m_logo.Init();

        // The height is copied from the width so the logo draws square; for example, a 200x120
        // rect becomes 200x200.
        var rect = m_logo.GetRect();
        rect.height = rect.width;
        m_logo.SetRect(rect);

        m_butYes.Init(atlas, audioSource);
        m_butNo.Init(atlas, audioSource);
    }

    public void Show()
    {
        // A second Show while the banner is open doesn't re-initialise it.
        if (m_active)
        {
            return;
        }

        Init();
        m_active = true;
    }


    public void DeInit()
    {
        m_active = false;
        m_logo.DeInit();
        m_logo.SetImage(null);
    }


    public void Draw()
    {
        if (m_active)
        {
            m_background.Draw();
            m_logo.Draw();
            m_butYes.Draw();
            m_butNo.Draw();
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
            // Yes is checked first, and the else-if handles at most one press per tick. DeInit
            // runs before the callback, so the banner is already inactive when
            // SystemMessageManager is told.
            if (m_butYes.Tick(delta))
            {
                DeInit();
                SystemMessageManager.Instance().OnBannerBuyFullSelect(1);
            }
            else if (m_butNo.Tick(delta))
            {
                DeInit();
                SystemMessageManager.Instance().OnBannerBuyFullSelect(0);
            }
        }
    }
}
