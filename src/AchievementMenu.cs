/*
 * Shows the achievement list as a scrolling list with a back button and up and down arrows. Init
 * builds one FrontendAchivement per achievement. Every item is handed the same description label,
 * progress label and bar images, whose x positions are first rescaled to the list frame width.
 * Show fills each item with its achievement's description, current and goal counts, and one of two
 * scoop images. Draw and Tick check whether the list is at its first or last item, so an arrow is
 * drawn and ticked only when scrolling that way is possible. Init must run before Show, which
 * indexes m_scrollItems by achievement position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementMenu : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_backButton;
    [SerializeField]
    private DynamicButton m_arrowDown;
    [SerializeField]
    private DynamicButton m_arrowUp;
    [SerializeField]
    private ScrollList    m_list;
    [SerializeField]
    private Label         m_descLabel;
    [SerializeField]
    private Label         m_progressLabel;
    [SerializeField]
    private SimpleImage   m_scoop;
    [SerializeField]
    private SimpleImage   m_scoopAchieved;
    [SerializeField]
    private SimpleImage   m_barBackground;
    [SerializeField]
    private SimpleImage   m_barLine;

    /// <summary>
    /// Holds one item per achievement, in the same order as AchievementManager's list; Show casts
    /// each entry back to FrontendAchivement.
    /// </summary>
    private List<IScrollListItem> m_scrollItems;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);
        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_backButton.Init(atlas, source);

        // The achievement count read here sets both the list's page count and the number of items
        // built below.
        int pageCount = SingletonGameObject<AchievementManager>.Instance().GetAchievements().Count;

        m_list.Init(pageCount, atlas);

        m_scrollItems = new List<IScrollListItem>(pageCount);

        m_scoop.Init(atlas);
        Rect pos = m_scoop.GetRect();
        // The stored x is read as a fraction of the list frame width, so 0.25 with an 800-wide
        // frame gives x = 200. The same conversion is repeated for each shared widget below.
        pos.x = m_scoop.GetPosition().x * m_list.GetFrame().width;
        m_scoop.SetRect(pos);

        m_scoopAchieved.Init(atlas);
        pos = m_scoopAchieved.GetRect();
        pos.x = m_scoopAchieved.GetPosition().x * m_list.GetFrame().width;
        m_scoopAchieved.SetRect(pos);

        m_barBackground.Init(atlas);
        pos = m_barBackground.GetRect();
        pos.x = m_barBackground.GetPosition().x * m_list.GetFrame().width;
        m_barBackground.SetRect(pos);

        m_barLine.Init(atlas);
        pos = m_barLine.GetRect();
        pos.x = m_barLine.GetPosition().x * m_list.GetFrame().width;
        m_barLine.SetRect(pos);

        m_descLabel.Init();
        pos = m_descLabel.GetRect();
        pos.x = m_descLabel.GetPosition().x * m_list.GetFrame().width;
        m_descLabel.SetRect(pos);

        m_progressLabel.Init();
        pos = m_progressLabel.GetRect();
        pos.x = m_progressLabel.GetPosition().x * m_list.GetFrame().width;
        m_progressLabel.SetRect(pos);

        for (int i = 0; i < pageCount; ++i)
        {
            // The same four widget fields are passed to every item.
            FrontendAchivement   item = new FrontendAchivement(m_descLabel, m_progressLabel, m_barLine, m_barBackground);
            m_scrollItems.Add(item);
        }

        m_arrowDown.Init(atlas, source);
        m_arrowDown.SetType(true);

        m_arrowUp.Init(atlas, source);
        m_arrowUp.SetType(true);
    }
    public void DeInit()
    {

    }

    public override void Show()
    {
        List<Achievement> achievements = SingletonGameObject<AchievementManager>.Instance().GetAchievements();
        for (int i = 0; i < achievements.Count; ++i)
        {
            FrontendAchivement   item = (FrontendAchivement)m_scrollItems[i];

            int goal    = achievements[i].GetGoal();
            int current = achievements[i].GetCurrent();
            // Counts go to the item unchanged; for example, current 3 and goal 10 are passed as 3
            // and 10.
            item.SetText(achievements[i].GetDesc(), current, goal);
            item.SetImage(achievements[i].IsAchieved() ? m_scoopAchieved : m_scoop);
        }

        // Resets the back button each time the menu opens.
        m_backButton.SetState(false);
    }
    public override void Draw()
    {        
        base.Draw();
        m_backButton.Draw();

        m_list.Draw(m_scrollItems);

        // The up arrow is hidden at the first item and the down arrow at the last, matching the
        // checks in Tick.
        if (!m_list.IsTheFirst())
        {
            m_arrowUp.Draw();
        }

        if (!m_list.IsTheLast())
        {
            m_arrowDown.Draw();
        }
    }
    public override FrontendManager.Action Tick(float delta)
    {
        m_list.Tick(delta);

        // The arrow is ticked only when the list is not already at that end, because of
        // short-circuit evaluation. So an arrow never moves the current item past the first or
        // last item.
        if (!m_list.IsTheFirst() && m_arrowUp.Tick(delta))
        {
            m_list.SetCurItem(m_list.GetCurItem() - 1);
        }

        if (!m_list.IsTheLast() && m_arrowDown.Tick(delta))
        {
            m_list.SetCurItem(m_list.GetCurItem() + 1);
        }

        // Back leads to the main menu; any other frame returns Default.
        if (m_backButton.Tick(delta))
        {
            return FrontendManager.Action.MainMenu;
        }

        return FrontendManager.Action.Default;
    }
}
