/*
 * Three serialisable widgets for the frontend panels. PlayTable wraps a button that is ticked only
 * when active. It is drawn at full colour when current, and otherwise tinted by a configured grey
 * level; its other images, labels and minigame buttons are exposed to callers. Tooltip fades a
 * titled text box in after a delay while its area is not in the Active state, and fades it out
 * twice as fast when it is. UpgradeTableItem draws one upgrade slot for the current location: a
 * price background or an alternate background, a star image chosen by grade, and the upgrade's
 * icon, all positioned relative to a frame.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayTable
{
    [SerializeField]
    private SimpleButton    m_button;
    [SerializeField]
    private SimpleImage     m_inactiveButton;
    [SerializeField]
    private SimpleImage     m_enabledButton;
    [SerializeField]
    private Label           m_inactiveText;
    [SerializeField]
    private Label           m_activeText;
    [SerializeField]
    private DynamicButton   m_minigameButton;
    [SerializeField]
    private DynamicButton   m_activeMinigameButton;
    [SerializeField]
    private float           m_inactiveBlackout;
    /// <summary>
    /// Grey levels written into GUI.color before drawing: 1 leaves the button unchanged, and 0.5
    /// halves each colour channel.
    /// </summary>
    [SerializeField]
    private float           m_activeBlackout;

    public void Init(TextureAtlas atlas)
    {
        AudioSource audioSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_button.Init(atlas, audioSource);
        m_inactiveText.Init();
        m_activeText.Init();

        m_inactiveButton.Init(atlas);
        m_enabledButton.Init(atlas);

        m_minigameButton.Init(atlas, audioSource);
        m_activeMinigameButton.Init(atlas, audioSource);
        m_activeMinigameButton.SetType(true);
    }
    public bool Tick(float delta, bool active)
    {
        // An inactive table never reports a press.
        if (active)
        {
            return m_button.Tick(delta);
        }

        return false;
    }
    public void Draw(bool active, bool current)
    {
        // current takes priority over active. After a tinted draw, the previous GUI.color is
        // restored so later widgets are not affected.
        if (current)
        {
            m_button.Draw();
        }
        else
        if (active)
        {
            Color color = GUI.color;
            GUI.color = new Color(m_activeBlackout, m_activeBlackout, m_activeBlackout, 1.0f);
            m_button.Draw();
            GUI.color = color;
        }
        else
        {
            Color color = GUI.color;
            GUI.color = new Color(m_inactiveBlackout, m_inactiveBlackout, m_inactiveBlackout, 1.0f);
            m_button.Draw();
            GUI.color = color;
        }
    }

    public SimpleImage      GetInactiveImage()      { return m_inactiveButton; }
    public SimpleImage      GetButtonImage()        { return m_enabledButton; }

    public Label GetInactiveLabel() { return m_inactiveText; }
    public Label GetActiveLabel()   { return m_activeText; }

    public DynamicButton    GetMinigameButton()         { return m_minigameButton; }
    public DynamicButton    GetActiveMinigameButton()   { return m_activeMinigameButton; }

    public Rect GetButtonPosition() { return m_button.GetRect(); }

 
}

[System.Serializable]
public class Tooltip
{
    [SerializeField]
    private SimpleImage m_background;
    [SerializeField]
    private Label       m_title;
    [SerializeField]
    private Label       m_text;
    [SerializeField]
    private ButtonArea  m_activeArea;

    /// <summary>
    /// Seconds to wait before fading in. Opacity then rises by m_appearSpeed per second, so 3.0
    /// reaches full opacity in about a third of a second.
    /// </summary>
    [SerializeField]
    private float m_appearDelay = 1.0f;
    [SerializeField]
    private float m_appearSpeed = 3.0f;

    private bool m_active;

    private float m_curOpacity;
    private float m_curTime;
    private bool  m_appearing;
    private bool  m_hiding;
    
    public void Init(TextureAtlas atlas)
    {
        m_title.Init();
        m_text.Init();
        m_background.Init(atlas);

        // The background is the text rect extended by 1% of screen width on each side and made 1%
        // of screen height taller. On a 1000-wide screen, x moves left by 10 and the width grows
        // by 20.
        Rect position = m_text.GetRect();
        position.x -= 0.01f * Screen.width;
        position.width += 0.02f * Screen.width;
        position.height += 0.01f * Screen.height;
        m_background.SetRect(position);

        m_activeArea.Init();
    }
    public void Tick(float delta)
    {
        m_activeArea.Tick();

        // The Active area state hides the tooltip and any other state shows it. Only a change of
        // state starts a fade, so staying in one state does not restart the delay.
        if (m_activeArea.GetState() == ButtonArea.State.Active)
        {
            if (m_active)
            {
                m_hiding    = true;
                m_appearing = false;
            }

            m_active = false;
        }
        else
        {
            if (!m_active)
            {
                m_appearing     = true;
                m_hiding        = false;
                // Each new appearance restarts the delay, but opacity continues from its current
                // value.
                m_curTime       = m_appearDelay;
            }

            m_active = true;
        }

        if (m_appearing)
        {
            if (m_curTime > 0.0f)
            {
                m_curTime -= delta;
            }
            else
            {
                // The fade-in starts only after the delay runs out. The delay is reduced by whole
                // deltas, so it can drop below zero for one frame.
                m_curOpacity += m_appearSpeed * delta;

                if (m_curOpacity >= 1.0f)
                {
                    m_curOpacity = 1.0f;
                    m_appearing = false;
                }
            }
        }
        else
        if (m_hiding)
        {
            // Hiding runs at twice m_appearSpeed, so with 3.0 opacity goes from 1 to 0 in about
            // 0.17 seconds.
            m_curOpacity -= m_appearSpeed * delta * 2.0f;

            if (m_curOpacity <= 0.0f)
            {
                m_curOpacity = 0.0f;
                m_hiding     = false;
            }
        }
    }
    public void Draw()
    {
        // Drawn while shown or still fading out; only the alpha of GUI.color is changed, then
        // restored.
        if (m_active || m_hiding)
        {
            Color color = GUI.color;
            float a = color.a;
            color.a = m_curOpacity;
            GUI.color = color;

            m_background.Draw();
            m_title.Draw();
            m_text.Draw();            

            color.a = a;
            GUI.color = color;
        }
    }
}


[System.Serializable]
public class UpgradeTableItem
{
    [SerializeField]
    private SimpleImage     m_background;
    [SerializeField]
    private Vector2         m_iconOffset;
    [SerializeField]
    private SimpleImage     m_background2;
    [SerializeField]
    private Label           m_price;
    [SerializeField]
    private SimpleImage[]   m_stars = new SimpleImage[4];

    /// <summary>
    /// Icon offset in pixels, computed in Init from the fractional m_iconOffset.
    /// </summary>
    private Vector2 m_realIconOffset;

    public void Init(TextureAtlas atlas, Rect frame)
    {
        m_background.Init(atlas);
        Rect rect = m_background.GetRect();
        // Stored positions are fractions of the frame, so x 0.5 in a 400-wide frame becomes 200.
        // These are relative to the group that Draw opens.
        rect.x = m_background.GetPosition().x * frame.width;
        rect.y = m_background.GetPosition().y * frame.height;
        m_background.SetRect(rect);

        m_background2.Init(atlas);
        rect = m_background2.GetRect();
        rect.x = m_background2.GetPosition().x * frame.width;
        rect.y = m_background2.GetPosition().y * frame.height;
        m_background2.SetRect(rect);

        foreach (SimpleImage image in m_stars)
        {
            image.Init(atlas);
            rect = image.GetRect();
            rect.x = image.GetPosition().x * frame.width;
            rect.y = image.GetPosition().y * frame.height;
            image.SetRect(rect);
        }

        m_price.Init();
        rect = m_price.GetRect();
        rect.x = m_price.GetPosition().x * frame.width;
        rect.y = m_price.GetPosition().y * frame.height;
        m_price.SetRect(rect);

        m_realIconOffset.x = m_iconOffset.x * frame.width;
        m_realIconOffset.y = m_iconOffset.y * frame.height;
    }
    public void Tick(float delta)
    {
    }
    public void Draw(Rect position, int n)
    {
        UpgradesManager manager = SingletonGameObject<UpgradesManager>.Instance();
        int currentLoc = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
        int grade = manager.GetGrade(currentLoc, n);

        // The icon comes from the manager, and its position is rewritten to this item's offset
        // before each draw.
        SimpleImage icon = manager.GetIcon(currentLoc, n);
        Rect iconPos = icon.GetRect();
        iconPos.x = m_realIconOffset.x;
        iconPos.y = m_realIconOffset.y;
        icon.SetRect(iconPos);

        // Inside the group, coordinates are relative to position, which matches the frame-relative
        // offsets set in Init.
        GUI.BeginGroup(position);
        {            
            // Grades below 3 show the price background and cost; grade 3 or higher shows
            // m_background2. m_stars is indexed by grade, so the grade must stay within its four
            // default entries (0 to 3).
            if (grade < 3)
            {
                int price = manager.GetUpgradeCost(currentLoc, n);
                
                m_background.Draw();

                m_price.SetText(price.ToString());
                m_price.Draw();
            }
            else
            {
                m_background2.Draw();
            }

            m_stars[grade].Draw();

            icon.Draw();
        }
        GUI.EndGroup();
    }
}
