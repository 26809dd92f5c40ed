/*
 * Shows a modal banner made of a background, a centred logo texture, two text lines and yes/no
 * buttons, driven by SystemMessageManager. Show stores the texture and text and builds the widgets
 * from the frontend atlas and effect sound source, and Draw and Tick do nothing until then.
 * Picking yes opens the stored link and picking no does not. Either way the banner tears itself
 * down and reports 1 or 0 through SystemMessageManager.OnBannerSelect.
 */
using System;
using UnityEngine;


[Serializable]
public class Banner
{
    [SerializeField] protected SimpleImage m_background;

    [SerializeField] DynamicButton m_yesButton;

    [SerializeField] DynamicButton m_noButton;

    [SerializeField] Label m_textLabel1;
    [SerializeField] Label m_textLabel2;

    [SerializeField] float m_vertLogoPosition;

    [SerializeField] float m_logoSize;

    private SimpleImage m_logo;

    public bool IsActive { get { return m_active; } }

    string m_link = String.Empty;

    string m_text = String.Empty;
    bool m_active;
    Texture2D m_tex;

    /// <summary>
    /// Rebuilds the widgets only while the banner is shown, so a graphics reset restores a visible
    /// banner and leaves a hidden one alone.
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
        var soundManager = FrontendManager.Instance().GetFrontendEffectSource();
        var atlas = FrontendManager.Instance().GetFrontendAtlas();
        m_background.Init(atlas);
        m_textLabel1.Init();
        string line1;
        string line2;
        // The stored text is divided into the two label lines.
        Util.SplitLines(m_text, out line1, out line2);
        m_textLabel1.SetText(line1);
        m_textLabel2.Init();
        m_textLabel2.SetText(line2);

        //Banner logo
        var size = new Vector2(m_logoSize / Util.GetDefaultRes().x, m_logoSize / Util.GetDefaultRes().y);
        var position = new Vector2((1f - size.x) / 2f, m_vertLogoPosition);
        m_logo = new SimpleImage(m_tex, position, size);

        m_yesButton.Init(atlas, soundManager);
        m_noButton.Init(atlas, soundManager);
    }

    public void Show(Texture2D image, string text, string link)
    {
        // A second Show while the banner is visible is ignored, so the first banner's texture,
        // text and link are kept.
        if (m_active)
        {
            return;
        }

        m_tex = image;
        m_text = text;
        Init();

        m_link = link;
        m_active = true;
    }


    public void DeInit()
    {
        m_active = false;

        m_logo.DeInit();
        m_logo = null;
    }


    public void Draw()
    {
        if (m_active)
        {
            m_background.Draw();
            m_logo.Draw();
            m_yesButton.Draw();
            m_noButton.Draw();
            m_textLabel1.Draw();
            m_textLabel2.Draw();
        }
    }


    public void Tick(float delta)
    {
        if (m_active)
        {
            if (m_yesButton.Tick(delta))
            {
                DeInit();
                Util.OpenURL(m_link);
                SystemMessageManager.Instance().OnBannerSelect(1);
            }
            else if (m_noButton.Tick(delta))
            {
                DeInit();
                SystemMessageManager.Instance().OnBannerSelect(0);
            }
        }
    }
}
