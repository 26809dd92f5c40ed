/*
 * Runs the level-selection panel: one PlayTable page per location, a 3-by-5 grid of level slots
 * for the shown location, and back, upgrade, play and minigame buttons. Show picks the starting
 * location and level, then ResetTable lays out the grid, builds clickable buttons for unlocked
 * slots and collects locked areas for the rest. Draw renders from that layout each frame. Tick
 * polls input, switching location (which reruns ResetTable) or returning an action to
 * FrontendManager. The selected location and level live in MainManager, and progress is read from
 * Profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayMenu : FrontendPanel
{
    [SerializeField]
    private SimpleImage m_layout;

    [SerializeField]
    private DynamicButton m_backButton;

    [SerializeField]
    private DynamicButton m_playButton;

    [SerializeField]
    private DynamicButton m_upgradeButton;

    [SerializeField]
    private SimpleImage m_currentLevelFrame;

    [SerializeField]
    private SimpleImage m_starIcon;

    [SerializeField]
    private SimpleImage m_relaxedIcon;

    /// <summary>
    /// One PlayTable per location. m_curTable indexes it, and location i starts at absolute level i
    /// * CLevel.LevelCount.
    /// </summary>
    [SerializeField]
    private PlayTable[] m_table;

    /// <summary>
    /// Area holding the level grid, converted to screen pixels in ResetTable.
    /// </summary>
    [SerializeField]
    private Rect m_tablePosition;

    /// <summary>
    /// Gap on each side of every cell, as a fraction of screen width (x) and screen height (y).
    /// </summary>
    [SerializeField]
    private Vector2 m_distance;

    [SerializeField]
    private AudioClip m_hoverSound;

    [SerializeField]
    private AudioClip m_clickSound;

    [SerializeField]
    private AudioClip m_lockedSound;

    /// <summary>
    /// A single button reused to draw every locked slot; Draw resets its rect and text for each
    /// cell.
    /// </summary>
    private ButtonWithText m_inactiveButton = new ButtonWithText();

    /// <summary>
    /// Screen rects of the grid cells, filled row by row in ResetTable. The index is the slot
    /// within the shown location.
    /// </summary>
    private Rect[] m_tableGrid = new Rect[CLevel.LevelCount];

    /// <summary>
    /// Clickable areas for unlocked slots only, in slot order; ResetTable rebuilds it.
    /// </summary>
    private List<ButtonArea> m_grid = new List<ButtonArea>(CLevel.LevelCount);

    /// <summary>
    /// Buttons for unlocked slots, in slot order. Draw indexes it by slot, so it needs an entry for
    /// every slot Draw treats as unlocked.
    /// </summary>
    private List<DynamicButton> m_activeButtons;

    private int m_curTable;

    /// <summary>
    /// Areas for locked slots and locked location tabs; pressing one only plays the locked sound.
    /// </summary>
    private List<ButtonArea> m_inactiveGrid;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);
        AudioSource frontendEffectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();
        m_backButton.Init(atlas, frontendEffectSource);
        m_upgradeButton.Init(atlas, frontendEffectSource);
        m_playButton.Init(atlas, frontendEffectSource);
        // The locked-slot label is taken from whichever page m_curTable names when Init runs.
        m_inactiveButton.SetNormalLabel(m_table[m_curTable].GetInactiveLabel());
    }

    public void DeInit()
    {
    }

    protected override void Destroy()
    {
        base.Destroy();
        m_layout.DeInit();
    }

    public override void Show()
    {
        // On first launch the start position is derived from saved progress; otherwise the
        // location already held by MainManager is reused.
        if (SingletonGameObject<FrontendManager>.Instance().IsFirstLounch())
        {
            SingletonGameObject<FrontendManager>.Instance().SetFirstLounch(false);
            int currentLevel = SingletonGameObject<Profile>.Instance().Progress().GetCurrentLevel(false);
            // A level that is not an exact multiple of LevelCount lies inside a page: the quotient
            // is the page and the remainder is the slot. Level 0 also lands here, as page 0, slot
            // 0.
            if (currentLevel % CLevel.LevelCount != 0 || currentLevel == 0)
            {
                m_curTable = currentLevel / CLevel.LevelCount;
                SingletonGameObject<MainManager>.Instance().SetCurrentLocation(m_curTable);
                SingletonGameObject<MainManager>.Instance().SetCurrentLevel(currentLevel % CLevel.LevelCount);
            }
            else
            {
                // An exact nonzero multiple means the previous page was just finished. The
                // statistic is read as a bitmask with one bit per location, so for location 2 the
                // test keeps bit value 4.
                int mask = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played];
                int location = currentLevel / CLevel.LevelCount - 1;
                mask &= 1 << location;
                // If the finished page's minigame has not been played, the menu stays on that page
                // and selects level 15, which Draw and Tick treat as the minigame rather than as a
                // grid slot.
                if (mask == 0)
                {
                    m_curTable = location;
                    SingletonGameObject<MainManager>.Instance().SetCurrentLocation(location);
                    SingletonGameObject<MainManager>.Instance().SetCurrentLevel(15);
                }
                else
                {
                    // If the minigame was played, the menu moves on to the new page at slot 0,
                    // since the remainder is zero.
                    m_curTable = currentLevel / CLevel.LevelCount;
                    SingletonGameObject<MainManager>.Instance().SetCurrentLocation(m_curTable);
                    SingletonGameObject<MainManager>.Instance().SetCurrentLevel(currentLevel % CLevel.LevelCount);
                }
            }
        }
        else
        {
            m_curTable = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
        }
        // ResetTable must run after m_curTable is set, because it builds the grid for that page.
        ResetTable();
        SingletonGameObject<TutorialManager>.Instance().OnShowPlayMenu();
        SingletonGameObject<CrossPromoHelper>.Instance().OnCheckRateUs();
    }

    private void ResetTable()
    {
        int lastUnlockedSlot = 0;
        m_inactiveGrid = new List<ButtonArea>(18);
        int currentLevel = SingletonGameObject<Profile>.Instance().Progress().GetCurrentLevel(false);
        // lastUnlockedSlot is the highest unlocked slot on this page: the current level's slot on its own page,
        // all 15 slots (0..14) on earlier pages, and only slot 0 on later pages.
        if (m_curTable == currentLevel / CLevel.LevelCount)
        {
            lastUnlockedSlot = currentLevel % CLevel.LevelCount;
        }
        else if (m_curTable < currentLevel / CLevel.LevelCount)
        {
            lastUnlockedSlot = 14;
        }
        // Each cell is the grid area split into 5 columns and 3 rows, less a gap on each side.
        Rect rect = Util.ConvertToScreen(new Vector2(m_tablePosition.x, m_tablePosition.y), new Vector2(m_tablePosition.width, m_tablePosition.height));
        float width = rect.width / 5f - m_distance.x * 2f * Screen.width;
        float height = rect.height / 3f - m_distance.y * 2f * Screen.height;
        int slot = 0;
        m_grid = new List<ButtonArea>(CLevel.LevelCount);
        Rect areaRect = new Rect(0f, 0f, width, height);
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Column 2 starts at rect.x + 2*width + 5*gap (gap = m_distance.x * Screen.width):
                // two full cells with both their gaps, plus this cell's leading gap.
                areaRect.x = rect.x + j * width + (j * m_distance.x * 2f + m_distance.x) * Screen.width;
                areaRect.y = rect.y + i * height + (i * m_distance.y * 2f + m_distance.y) * Screen.height;
                m_tableGrid[slot] = areaRect;
                // Post-increment compares the slot index before advancing, so slots 0..lastUnlockedSlot get a
                // clickable area.
                if (slot++ <= lastUnlockedSlot)
                {
                    ButtonArea buttonArea = new ButtonArea();
                    buttonArea.SetAreaRect(areaRect);
                    m_grid.Add(buttonArea);
                }
            }
        }
        // Old buttons are reused only when more than four exist; otherwise fresh ones are built.
        // Either path leaves m_activeButtons with one button per slot from 0 to lastUnlockedSlot,
        // and every other slot goes to m_inactiveGrid.
        bool reuseButtons = m_activeButtons != null;
        if (reuseButtons)
        {
            reuseButtons &= m_activeButtons.Count > 4;
        }
        if (reuseButtons)
        {
            int nextOldButton = 0;
            // The old buttons are copied out before Clear so they can be handed back in order. Any
            // shortfall gets new instances, and surplus old buttons are dropped.
            DynamicButton[] oldButtons = m_activeButtons.ToArray();
            m_activeButtons.Clear();
            for (int k = 0; k < m_tableGrid.Length; k++)
            {
                if (k <= lastUnlockedSlot)
                {
                    DynamicButton dynamicButton;
                    if (nextOldButton < oldButtons.Length)
                    {
                        dynamicButton = oldButtons[nextOldButton];
                        nextOldButton++;
                    }
                    else
                    {
                        dynamicButton = new DynamicButton();
                    }
                    dynamicButton.SetRect(m_tableGrid[k]);
                    dynamicButton.SetNormalLabel(m_table[m_curTable].GetActiveLabel());
                    dynamicButton.SetActiveLabel(m_table[m_curTable].GetActiveLabel());
                    dynamicButton.SetType(true);
                    dynamicButton.SetSounds(m_hoverSound, m_clickSound, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
                    m_activeButtons.Add(dynamicButton);
                }
                else
                {
                    ButtonArea buttonArea = new ButtonArea();
                    buttonArea.SetAreaRect(m_tableGrid[k]);
                    m_inactiveGrid.Add(buttonArea);
                }
            }
        }
        else
        {
            if (m_activeButtons != null)
            {
                m_activeButtons.Clear();
            }
            else
            {
                m_activeButtons = new List<DynamicButton>(lastUnlockedSlot + 1);
            }
            for (int l = 0; l < m_tableGrid.Length; l++)
            {
                if (l <= lastUnlockedSlot)
                {
                    DynamicButton dynamicButton = new DynamicButton();
                    dynamicButton.SetRect(m_tableGrid[l]);
                    dynamicButton.SetNormalLabel(m_table[m_curTable].GetActiveLabel());
                    dynamicButton.SetActiveLabel(m_table[m_curTable].GetActiveLabel());
                    dynamicButton.SetType(true);
                    dynamicButton.SetSounds(m_hoverSound, m_clickSound, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
                    m_activeButtons.Add(dynamicButton);
                }
                else
                {
                    ButtonArea buttonArea = new ButtonArea();
                    buttonArea.SetAreaRect(m_tableGrid[l]);
                    m_inactiveGrid.Add(buttonArea);
                }
            }
        }
        // Tabs of locations whose first level lies beyond the current level are added as locked
        // areas. This is the complement of Tick's unlock test, i * LevelCount <= reachedLevel.
        for (int m = 0; m < m_table.Length; m++)
        {
            if (m * CLevel.LevelCount > currentLevel)
            {
                ButtonArea buttonArea = new ButtonArea();
                buttonArea.SetAreaRect(m_table[m].GetButtonPosition());
                m_inactiveGrid.Add(buttonArea);
            }
        }
        // The minigame button gets the normal click sound only when Tick would start it: progress
        // is past this page or all levels are completed. Otherwise it gets the locked sound.
        if (SingletonGameObject<Profile>.Instance().Progress().GetCurrentLevel(true) / CLevel.LevelCount > m_curTable || SingletonGameObject<Profile>.Instance().Progress().IsLevelsCompleted())
        {
            m_table[m_curTable].GetMinigameButton().SetSounds(m_hoverSound, m_clickSound, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
        }
        else
        {
            m_table[m_curTable].GetMinigameButton().SetSounds(m_hoverSound, m_lockedSound, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
        }
        Singleton<CutsceneManager>.Instance().OnShowPlayMenu();
    }

    public void InitPlayTable(TextureAtlas atlas)
    {
        // Sets up the layout, the icons and every page. This runs separately from Init, and
        // Destroy later calls m_layout.DeInit.
        m_layout.Init();
        m_currentLevelFrame.Init(atlas);
        m_starIcon.Init(atlas);
        m_relaxedIcon.Init(atlas);
        foreach (PlayTable playTable in m_table)
        {
            playTable.Init(atlas);
        }
    }

    public override void Draw()
    {
        base.Draw();
        m_layout.Draw();
        int currentLevel = SingletonGameObject<Profile>.Instance().Progress().GetCurrentLevel(true);
        // Other pages are drawn first, in reverse order, and flagged unlocked once their first
        // level is reached. The current page is drawn last so it sits on top.
        for (int location = m_table.Length - 1; location >= 0; location--)
        {
            if (m_curTable != location)
            {
                m_table[location].Draw(location * CLevel.LevelCount <= currentLevel, false);
            }
        }
        m_table[m_curTable].Draw(true, true);
        m_backButton.Draw();
        m_upgradeButton.Draw();
        m_playButton.Draw();
        int currentLocation = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
        int selectedLevel = SingletonGameObject<MainManager>.Instance().GetCurrentLevel();
        SimpleImage simpleImage = null;
        // A slot is unlocked when its absolute level (slot + page * LevelCount) is at most the
        // current level. For example, page 1, slot 3 is level LevelCount + 3.
        for (int i = 0; i < m_tableGrid.Length; i++)
        {
            if (i + m_curTable * CLevel.LevelCount <= currentLevel)
            {
                // Levels below the current one use the normal button image. The current level
                // itself shows the inactive image until all levels are completed.
                if (currentLevel != i + m_curTable * CLevel.LevelCount || SingletonGameObject<Profile>.Instance().Progress().IsLevelsCompleted())
                {
                    simpleImage = m_table[m_curTable].GetButtonImage();
                }
                else
                {
                    simpleImage = m_table[m_curTable].GetInactiveImage();
                }
                // One image object serves every cell, so its rect is set just before each draw.
                simpleImage.SetRect(m_tableGrid[i]);
                m_activeButtons[i].SetLabelRect(m_tableGrid[i]);
                m_activeButtons[i].SetNormalImage(simpleImage);
                m_activeButtons[i].SetActiveImage(simpleImage);
                m_activeButtons[i].SetText((i + 1).ToString());
                m_activeButtons[i].Draw();
                // The frame marks the selected level only on the location MainManager has
                // selected.
                if (i == selectedLevel && m_curTable == currentLocation)
                {
                    m_currentLevelFrame.Draw(m_tableGrid[i], 0f, m_activeButtons[i].GetCurrentScale(), m_activeButtons[i].GetCentralPoint(), 1f);
                }
                // The star takes precedence, so a level completed both with a star and in relaxed
                // mode shows only the star.
                if (SingletonGameObject<Profile>.Instance().Progress().IsComplitedWithStar(i + m_curTable * CLevel.LevelCount))
                {
                    m_starIcon.Draw(m_tableGrid[i], 0f, m_activeButtons[i].GetCurrentScale(), m_activeButtons[i].GetCentralPoint(), 1f);
                }
                else if (SingletonGameObject<Profile>.Instance().Progress().IsComplitedInRelaxedMode(i + m_curTable * CLevel.LevelCount))
                {
                    m_relaxedIcon.Draw(m_tableGrid[i], 0f, m_activeButtons[i].GetCurrentScale(), m_activeButtons[i].GetCentralPoint(), 1f);
                }
            }
            else
            {
                // Locked cells all draw through m_inactiveButton and have no entry in
                // m_activeButtons.
                simpleImage = m_table[m_curTable].GetInactiveImage();
                simpleImage.SetRect(m_tableGrid[i]);
                m_inactiveButton.SetLabelRect(m_tableGrid[i]);
                m_inactiveButton.SetNormalImage(simpleImage);
                m_inactiveButton.SetActiveImage(simpleImage);
                m_inactiveButton.SetText((i + 1).ToString());
                m_inactiveButton.Draw();
            }
        }
        // A selected level of 15 on this location means the minigame is selected, so its
        // highlighted button variant is drawn.
        if (currentLocation == m_curTable && selectedLevel == 15)
        {
            m_table[m_curTable].GetActiveMinigameButton().Draw();
        }
        else
        {
            m_table[m_curTable].GetMinigameButton().Draw();
        }
    }

    public override FrontendManager.Action Tick(float delta)
    {
        // Clamps the step to 0.1 so one long frame cannot advance button animations further.
        if (delta > 0.1f)
        {
            delta = 0.1f;
        }
        // While a system message is open, no input is processed.
        if (SingletonGameObject<SystemMessageManager>.Instance().IsActive())
        {
            return FrontendManager.Action.Default;
        }
        // These are read before the tab loop, so a location switch in this tick does not affect
        // the minigame check below until the next tick.
        int currentLocation = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
        int currentLevel = SingletonGameObject<MainManager>.Instance().GetCurrentLevel();
        foreach (DynamicButton activeButton in m_activeButtons)
        {
            activeButton.Tick(delta);
        }
        int reachedLevel = SingletonGameObject<Profile>.Instance().Progress().GetCurrentLevel(false);
        for (int i = 0; i < m_table.Length; i++)
        {
            // Only unlocked tabs are passed true, and a press on the page already shown is
            // ignored.
            if (m_table[i].Tick(delta, i * CLevel.LevelCount <= reachedLevel) && i != m_curTable)
            {
                m_curTable = i;
                SingletonGameObject<MainManager>.Instance().SetCurrentLocation(i);
                // On a fully passed page the last grid slot (14) is selected; otherwise the
                // reached level's slot is. For example, a reached level at slot 4 of this page
                // selects 4.
                if (reachedLevel >= (i + 1) * CLevel.LevelCount)
                {
                    SingletonGameObject<MainManager>.Instance().SetCurrentLevel(14);
                }
                else
                {
                    SingletonGameObject<MainManager>.Instance().SetCurrentLevel(reachedLevel % CLevel.LevelCount);
                }
                // ResetTable replaces m_grid and m_inactiveGrid, so the loops below already see
                // the new page's areas.
                ResetTable();
            }
        }
        // Locked areas only play the locked sound and never return an action.
        foreach (ButtonArea item in m_inactiveGrid)
        {
            item.Tick();
            if (item.GetState() == ButtonArea.State.Pressed)
            {
                SingletonGameObject<FrontendManager>.Instance().PlaySound(m_lockedSound);
            }
        }
        // Grid presses are checked before the minigame and the other buttons, and the first
        // pressed slot ends the tick.
        for (int j = 0; j < m_grid.Count; j++)
        {
            m_grid[j].Tick();
            if (m_grid[j].GetState() == ButtonArea.State.Pressed)
            {
                // The grid index equals the level slot within the current location, since m_grid
                // holds slots 0..lastUnlockedSlot in order.
                SingletonGameObject<MainManager>.Instance().SetCurrentLevel(j);
                // The game starts only if CrossPromoHelper's check passes. The selected level
                // stays set either way.
                if (SingletonGameObject<CrossPromoHelper>.Instance().CheckLevelAvailable())
                {
                    return FrontendManager.Action.StartGame;
                }
                return FrontendManager.Action.Default;
            }
        }
        // When the minigame is already selected, its highlighted button starts it without another
        // unlock check.
        if (currentLocation == m_curTable && currentLevel == 15)
        {
            if (m_table[m_curTable].GetActiveMinigameButton().Tick(delta))
            {
                SingletonGameObject<MainManager>.Instance().SetCurrentLevel(15);
                return FrontendManager.Action.StartGame;
            }
        }
        else if (m_table[m_curTable].GetMinigameButton().Tick(delta))
        {
            // Otherwise the minigame starts only when progress is past this page or all levels are
            // done, the same test ResetTable uses to pick the button's sound.
            int realLevel = SingletonGameObject<Profile>.Instance().Progress().GetCurrentLevel(true);
            if (realLevel / CLevel.LevelCount > m_curTable || SingletonGameObject<Profile>.Instance().Progress().IsLevelsCompleted())
            {
                SingletonGameObject<MainManager>.Instance().SetCurrentLevel(15);
                return FrontendManager.Action.StartGame;
            }
        }
        // Back unloads the cutscene before returning to the main menu.
        if (m_backButton.Tick(delta))
        {
            Singleton<CutsceneManager>.Instance().UnloadCutscene(false);
            return FrontendManager.Action.MainMenu;
        }
        if (m_upgradeButton.Tick(delta))
        {
            return FrontendManager.Action.UpgradeScreen;
        }
        // Play starts whatever level MainManager already holds, subject to the same availability
        // check as a grid press.
        if (m_playButton.Tick(delta))
        {
            if (SingletonGameObject<CrossPromoHelper>.Instance().CheckLevelAvailable())
            {
                return FrontendManager.Action.StartGame;
            }
            return FrontendManager.Action.Default;
        }
        return FrontendManager.Action.Default;
    }
}
