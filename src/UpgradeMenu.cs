/*
 * Runs an upgrade screen with two tabs chosen by the switch button: state 0 shows an eight-slot
 * grid of location upgrades bought with money, and any other state shows three kitchen upgrades
 * whose costs sit by the scoop icon. Init sets up the parts common to both tabs, InitUpgradeMenu
 * sets up the table, upgrade buttons and kitchen backgrounds, and Show refreshes the labels and
 * returns to the first tab each time the panel opens. Tick handles input and purchases, plays
 * effects and a buy sound on a throwaway AudioSource per purchase, and returns an action for
 * FrontendManager; Draw follows the same tab choice. Progress is saved only when Continue is
 * pressed after a purchase.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class UpgradeMenu : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_continueButton;

    [SerializeField]
    private RadioButton m_switchButton;

    [SerializeField]
    private Rect m_tablePosition;
    private Rect m_realTablePosition;

    [SerializeField]
    private UpgradeTableItem m_tableItem;

    [SerializeField]
    private SimpleImage m_background1;

    [SerializeField]
    private SimpleImage m_background2;

    [SerializeField]
    private SimpleImage m_background3;

    /// <summary>
    /// This array, m_scoopsPosition, m_scoopsCostLabel and m_upgradeKitchenButtons are indexed
    /// together by kitchen upgrade number 0–2; this one marks an upgrade already bought.
    /// </summary>
    [SerializeField]
    private SimpleImage[] m_greenCheck = new SimpleImage[3];

    [SerializeField]
    private SimpleImage m_scoop;

    [SerializeField]
    private Label m_moneyLabel;

    [SerializeField]
    private Label m_scoopLabel;

    /// <summary>
    /// Button i buys location upgrade i. Draw indexes this array with m_tableGrid's length, so both
    /// hold eight entries.
    /// </summary>
    [SerializeField]
    private DynamicButton[] m_upgradeButtons = new DynamicButton[8];

    [SerializeField]
    private AudioClip m_buySound;

    [SerializeField]
    private HudAnimation m_starEffect;

    [SerializeField]
    private TextureAtlas m_effectAtlas;

    [SerializeField]
    private HudAnimation m_secondEffect;

    [SerializeField]
    private TextureAtlas m_secondEffectAtlas;

    /// <summary>
    /// Vertical step, as a fraction of screen height, by which the star effect rises per upgrade
    /// grade.
    /// </summary>
    [SerializeField]
    private float m_effectOffset;

    [SerializeField]
    private Vector2 m_coinsPosition;

    [SerializeField]
    private Vector2 m_coinsSize;

    [SerializeField]
    private Rect[] m_scoopsPosition = new Rect[3];
    /// <summary>
    /// Screen rects built in Init from m_scoopsPosition, where the scoop icon is drawn for each
    /// unbought kitchen upgrade.
    /// </summary>
    private Rect[] m_scoopsRect = new Rect[3];

    [SerializeField]
    private Label[] m_scoopsCostLabel = new Label[3];

    [SerializeField]
    private DynamicButton[] m_upgradeKitchenButtons = new DynamicButton[3];

    [SerializeField]
    private Tooltip[] m_commonTooltips;

    [SerializeField]
    private Tooltip[] m_kitchenTooltips;

    [SerializeField]
    private Vector2 m_kitchenEffectPos;

    [SerializeField]
    private DynamicButton m_getCoinsButton;

    [SerializeField]
    private DynamicButton m_getLadlesButton;

    /// <summary>
    /// One-shot AudioSources created per purchase; Tick destroys the oldest once it stops, and
    /// DeInit destroys all of them.
    /// </summary>
    private List<AudioSource> m_audioSources = new List<AudioSource>(9);
    private Rect[] m_tableGrid = new Rect[8];

    /// <summary>
    /// The size comes from the animation in Init; the position is set on each purchase.
    /// </summary>
    private Rect m_effectRect = new Rect();
    private Rect m_secondEffectRect = new Rect();

    private CoinsEffect m_coins;
    private Rect m_coinsRect;

    public bool m_config = false;

    /// <summary>
    /// Raised by any successful purchase and cleared once Continue saves.
    /// </summary>
    private bool m_changed = false;

    public UpgradeMenu()
    {
    
    }

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        // All buttons share the front-end effect source for their click and hover sounds.
        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_continueButton.Init(atlas, source);
        SetTablePosition();

        m_switchButton.Init(atlas, source);

        m_coinsRect = Util.ConvertToScreen(m_coinsPosition, m_coinsSize);
        // Needs a scene object named Coins carrying CoinsEffect; GameObject.Find returns null
        // otherwise, and GetComponent then throws.
        m_coins = GameObject.Find("Coins").GetComponent<CoinsEffect>();

        m_scoop.Init(atlas);

        m_moneyLabel.Init();
        m_scoopLabel.Init();

        m_effectAtlas.Init();

        m_secondEffectAtlas.Init();

        m_starEffect.Init(m_effectAtlas);

        m_secondEffect.Init(m_secondEffectAtlas);

        m_effectRect.width = m_starEffect.GetRect().width;
        m_effectRect.height = m_starEffect.GetRect().height;

        m_secondEffectRect.width = m_secondEffect.GetRect().width;
        m_secondEffectRect.height = m_secondEffect.GetRect().height;


        for (int i = 0; i < m_scoopsRect.Length; i++)
        {
            m_scoopsRect[i] = Util.ConvertToScreen(new Vector2(m_scoopsPosition[i].x, m_scoopsPosition[i].y), new Vector2(m_scoopsPosition[i].width, m_scoopsPosition[i].height));

            m_scoopsCostLabel[i].Init();
            // Cost labels are set once here, e.g. "x 5" for a cost of 5, and are not refreshed by
            // Show.
            m_scoopsCostLabel[i].SetText("x " + SingletonGameObject<UpgradesManager>.Instance().GetUpgradeCost(i).ToString());
        }

        foreach (Tooltip tip in m_commonTooltips)
        {
            tip.Init(atlas);
        }

        foreach (Tooltip tip in m_kitchenTooltips)
        {
            tip.Init(atlas);
        }

        // The store buttons are initialised only when a store is present; Draw and Tick check the
        // same condition before using them.
        if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
        {
            m_getCoinsButton.Init(atlas, source);
            m_getLadlesButton.Init(atlas, source);
        }
    }

    public void DeInit()
    {
        // Deregisters and destroys every pending buy sound, including ones still playing; the null
        // check skips sources whose object is already gone.
        if (m_audioSources.Count > 0)
        {
            foreach (AudioSource source in m_audioSources)
            {
                Singleton<SoundManager>.Instance().DeregisterSound(source, false);

                if (source != null && source.gameObject != null)
                    GameObject.Destroy(source.gameObject);
            }
        }

        m_audioSources.Clear();
    }

    public void InitUpgradeMenu(TextureAtlas atlas)
    {
        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        // The table rect is converted once here, and Draw clips the grid items to it with
        // GUI.BeginGroup.
        m_realTablePosition = Util.ConvertToScreen(new Vector2(m_tablePosition.x, m_tablePosition.y), new Vector2(m_tablePosition.width, m_tablePosition.height));

        m_tableItem.Init(atlas, m_realTablePosition);

        foreach (DynamicButton button in m_upgradeButtons)
        {
            button.Init(atlas, source);
        }

        m_background1.Init(atlas);
        m_background2.Init(atlas);
        m_background3.Init(atlas);

        foreach(DynamicButton button in m_upgradeKitchenButtons)
        {
            button.Init(atlas, source);
        }

        foreach (SimpleImage img in m_greenCheck)
        {
            img.Init(atlas);
        }

        SingletonGameObject<UpgradesManager>.Instance().ResetIcons();
    }

    public override void Show()
    {
        SingletonGameObject<UpgradesManager>.Instance().LoadAtlas(SingletonGameObject<MainManager>.Instance().GetCurrentLocation());

        m_moneyLabel.SetText("$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney().ToString());
        m_scoopLabel.SetText("x " + SingletonGameObject<Profile>.Instance().Players().GetScoops().ToString());

        // Each opening starts on the location tab.
        m_switchButton.SetCurrentState(0);

        SingletonGameObject<TutorialManager>.Instance().OnShowUpgradeMenu();

        SingletonGameObject<CrossPromoHelper>.Instance().OnCheckBuyFull();

        // Clears the store buttons' state so they open showing the normal label.
        m_getCoinsButton.SetState(false);
        m_getLadlesButton.SetState(false);
    }

    /// <summary>
    /// Splits the table into four columns and two rows of equal cells, filled row by row.
    /// Coordinates are relative to the table, as Draw uses them inside GUI.BeginGroup. For an
    /// 800×400 table each cell is 200×200, and index 5 sits at (200, 200). It reads
    /// m_realTablePosition as it stands when called.
    /// </summary>
    private void SetTablePosition()
    {
        float width = m_realTablePosition.width / 4;
        float height = m_realTablePosition.height / 2;

        int index = 0;

        Rect curPosition = new Rect(0, 0, width, height);

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                curPosition.x = j * width;
                curPosition.y = i * height;

                m_tableGrid[index] = curPosition;

                index++;
            }
        }
    }

    public override void Draw()
    {
        base.Draw();

        m_continueButton.Draw();
        m_switchButton.Draw();

        if (m_switchButton.GetCurrentState() == 0)
        {
            if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
                m_getCoinsButton.Draw();

            GUI.BeginGroup(m_realTablePosition);

            for (int i = 0; i < m_tableGrid.Length; i++)
            {
                m_tableItem.Draw(m_tableGrid[i], i);
            }

            GUI.EndGroup();

            for (int i = 0; i < m_tableGrid.Length; i++)
            {
                // A location upgrade at grade 3 hides its button, so the top grade cannot be
                // bought again.
                if (SingletonGameObject<UpgradesManager>.Instance().GetGrade(SingletonGameObject<MainManager>.Instance().GetCurrentLocation(), i) < 3)
                    m_upgradeButtons[i].Draw();
            }

            // Tooltips are hidden while a system message is showing, matching Tick, which ignores
            // input then.
            if (!SingletonGameObject<SystemMessageManager>.Instance().IsActive())
            {
                foreach (Tooltip tip in m_commonTooltips)
                {
                    tip.Draw();
                }
            }
        }
        else
        {
            if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
                m_getLadlesButton.Draw();

            m_background1.Draw();
            m_background2.Draw();
            m_background3.Draw();

            for (int i = 0; i < m_upgradeKitchenButtons.Length; i++)
            {
                // An unbought kitchen upgrade shows its button, scoop icon and cost; a bought one
                // shows the green check instead.
                if (!SingletonGameObject<UpgradesManager>.Instance().GetKitchenUpgrade(i))
                {
                    m_upgradeKitchenButtons[i].Draw();

                    m_scoop.Draw(m_scoopsRect[i]);
                    m_scoopsCostLabel[i].Draw();
                }
                else
                {
                    m_greenCheck[i].Draw();
                }

            }

            if (!SingletonGameObject<SystemMessageManager>.Instance().IsActive())
            {
                foreach (Tooltip tip in m_kitchenTooltips)
                {
                    tip.Draw();
                }
            }

        }

        // Drawn on both tabs after the tab content; the two effects come last, so they appear over
        // everything.
        m_coins.Draw(m_coinsRect);

        m_scoop.Draw();

        m_moneyLabel.Draw();
        m_scoopLabel.Draw();

        m_starEffect.Draw(m_effectRect);
        m_secondEffect.Draw(m_secondEffectRect);
    }

    public override FrontendManager.Action Tick(float delta)
    {
        // The tutorial can block all input. While it or a system message does, nothing below runs,
        // so effects, sound cleanup and labels also pause.
        if (!SingletonGameObject<TutorialManager>.Instance().HandleInput())
            return FrontendManager.Action.Default;

        if (SingletonGameObject<SystemMessageManager>.Instance().IsActive())
        {
            return FrontendManager.Action.Default;
        }

        // The switch ticks first, so a tab change takes effect in this same tick's branch.
        if (m_switchButton.Tick(delta))
            SingletonGameObject<TutorialManager>.Instance().OnButtonPressed();

        // At most one finished sound is removed per tick, and only the oldest is checked, so a
        // finished later sound waits behind a playing earlier one.
        if (m_audioSources.Count > 0)
        {
            if (!m_audioSources[0].isPlaying)
            {
                Singleton<SoundManager>.Instance().DeregisterSound(m_audioSources[0], false);

                GameObject.Destroy(m_audioSources[0].gameObject);

                m_audioSources.RemoveAt(0);
            }
        }

        if (m_switchButton.GetCurrentState() == 0)
        {
            // Coins returns at once and skips the rest of this tick, including the Continue
            // button.
            if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
                if (m_getCoinsButton.Tick(delta))
                    return FrontendManager.Action.Coins;

            int currentLocation = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();

            for (int i = 0; i < m_upgradeButtons.Length; i++)
            {
                int grade = SingletonGameObject<UpgradesManager>.Instance().GetGrade(currentLocation, i);

                if (grade < 3)
                    if (m_upgradeButtons[i].Tick(delta))
                    {
                        // ++grade asks for the next grade and leaves grade holding it for the
                        // effect offset below.
                        if (SingletonGameObject<UpgradesManager>.Instance().BuyLocationUpgrade(currentLocation, i, ++grade))
                        {
                            m_starEffect.Play();
                            m_secondEffect.Play();

                            // The effect's x is the button's x plus the animation's own x scaled
                            // by screen width.
                            m_effectRect.x = m_upgradeButtons[i].GetRect().x + m_starEffect.GetPos().x * Screen.width;
                            m_effectRect.y = m_upgradeButtons[i].GetRect().y + m_starEffect.GetRect().y;

                            // Higher grades lift the star further: with m_effectOffset 0.02,
                            // Screen.height 1000 and the new grade 2, it moves up 40 pixels.
                            m_effectRect.y -= m_effectOffset * Screen.height * grade;

                            m_secondEffectRect.x = m_upgradeButtons[i].GetRect().x + m_secondEffect.GetPos().x * Screen.width;
                            m_secondEffectRect.y = m_upgradeButtons[i].GetRect().y + m_secondEffect.GetRect().y;


                            // Each purchase gets its own GameObject and AudioSource, so sounds
                            // from quick purchases can overlap. The source is registered with
                            // SoundManager and kept in m_audioSources until destroyed.
                            GameObject audioObject = new GameObject();
                            audioObject.AddComponent<AudioSource>();

                            audioObject.audio.clip = m_buySound;
                            audioObject.audio.Play();

                            Singleton<SoundManager>.Instance().RegisterSound(audioObject.audio, false);

                            m_audioSources.Add(audioObject.audio);

                            m_moneyLabel.SetText("$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney().ToString());

                            m_changed = true;

                            SingletonGameObject<TutorialManager>.Instance().OnButtonPressed();
                        }
                        else
                        {
                            // Any failed purchase here is reported as not enough money.
                            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.notEnoughMoney);
                        }
                    }
            }

            foreach (Tooltip tip in m_commonTooltips)
            {
                tip.Tick(delta);
            }
        }
        else
        {
            if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
                if (m_getLadlesButton.Tick(delta))
                {
                    // Starts the wait message and requests store product 2; the result is not
                    // handled in this method.
                    SingletonGameObject<SystemMessageManager>.Instance().StartWait();

                    Singleton<StoreManager>.Instance().BuyProduct(2);
                }

            for (int i = 0; i < m_upgradeKitchenButtons.Length; i++)
            {
                if (!SingletonGameObject<UpgradesManager>.Instance().GetKitchenUpgrade(i))
                    if (m_upgradeKitchenButtons[i].Tick(delta))
                    {
                        // SetKitchenUpgrade returning false is reported as not enough ladles. On
                        // success only the star effect plays, placed by m_kitchenEffectPos as
                        // fractions of screen width and height.
                        if(SingletonGameObject<UpgradesManager>.Instance().SetKitchenUpgrade(i))
                        {
                            m_starEffect.Play();

                            m_effectRect.x = m_upgradeKitchenButtons[i].GetRect().x + m_kitchenEffectPos.x * Screen.width;
                            m_effectRect.y = m_upgradeKitchenButtons[i].GetRect().y + m_kitchenEffectPos.y * Screen.height;

                            m_scoopLabel.SetText("x " + SingletonGameObject<Profile>.Instance().Players().GetScoops().ToString());

                            m_changed = true;

                            GameObject audioObject = new GameObject();
                            audioObject.AddComponent<AudioSource>();

                            audioObject.audio.clip = m_buySound;
                            audioObject.audio.Play();

                            Singleton<SoundManager>.Instance().RegisterSound(audioObject.audio, false);

                            m_audioSources.Add(audioObject.audio);
                        }
                        else
                        {
                            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.notEnoughLadles);
                        }
                    }
            }


            foreach (Tooltip tip in m_kitchenTooltips)
            {
                tip.Tick(delta);
            }
        }
        
        // The scoop label is compared with the profile on every tick and reset only when they
        // differ, so counts changed outside this menu still show.
        string currentSCoopsText = "x " + SingletonGameObject<Profile>.Instance().Players().GetScoops().ToString();

        if (m_scoopLabel.GetText() != currentSCoopsText)
        {
            m_scoopLabel.SetText(currentSCoopsText);
        }

        m_starEffect.Tick(delta);

        m_secondEffect.Tick(delta);

        // Continue saves the upgrades and the profile only if something was bought since the last
        // save, then leaves for the play menu.
        if (m_continueButton.Tick(delta))
        {
            if (m_changed)
            {
                SingletonGameObject<UpgradesManager>.Instance().Save();
                SingletonGameObject<Profile>.Instance().Save();

                m_changed = false;
            }

            return FrontendManager.Action.PlayMenu;
        }

        return FrontendManager.Action.Default;
    }
}
