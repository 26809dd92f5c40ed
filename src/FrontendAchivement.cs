/*
 * One achievement row for a scroll list. SetText and SetImage store the description, the progress
 * counts and the icon, and Draw renders them with labels and bar images passed in from outside,
 * rewriting those labels' text on each call.
 */
using UnityEngine;

public class FrontendAchivement : IScrollListItem
{
    private Label m_descLabel;
    private Label m_progressLabel;
    private SimpleImage m_icon;
    private SimpleImage m_bar;
    private SimpleImage m_barBack;
    private Rect m_frame;

    private string m_desc;
    private int m_goal;
    private int m_current;

    public FrontendAchivement(Label descLabel, Label progressLabel, SimpleImage bar, SimpleImage barBack)
    {
        m_descLabel = descLabel;
        m_progressLabel = progressLabel;
        m_bar = bar;
        m_barBack = barBack;
    }


    public void SetText(string desc, int current, int goal)
    {
        m_desc = desc;       
        m_current = current;        
        m_goal = goal;
    }


    public void SetImage(SimpleImage icon)
    {
        m_icon = icon;
    }
    
    /// <summary>
    /// SetImage must have run before this, because the icon is drawn without a null check.
    /// </summary>
    public void Draw(Rect rect)
    {               
        m_descLabel.SetText(m_desc);
        m_descLabel.Draw();

        m_barBack.Draw();

        var barRect = m_bar.GetRect();
        // Fill is current over goal clamped to 0..1: 4 of 10 on a 200-pixel bar gives an 80-wide
        // group.
        float f = Mathf.Clamp01(m_current / (float)m_goal);
        m_frame = new Rect(barRect.x, barRect.y, barRect.width * f, barRect.height);

        // The group clips to the fill width while the bar draws at full size from the group
        // origin, so only its left part shows.
        GUI.BeginGroup(m_frame);
        barRect.x = 0.0f;
        barRect.y = 0.0f;
        m_bar.Draw(barRect);
        GUI.EndGroup();

        m_progressLabel.SetText(m_current + "/" + m_goal);
        m_progressLabel.Draw();
        m_icon.Draw();
    }
}
