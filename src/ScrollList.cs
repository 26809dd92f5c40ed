using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows m_itemsPerPage rows of a list in a frame, from the current item down. The owner moves
/// the current item; the rows slide to it over a few frames.
/// </summary>
[Serializable]
public class ScrollList
{
    // Rows per second of the slide.
    const float sm_scrollSpeed = 8.0f;

    [SerializeField]
    private Rect m_position;

    [SerializeField]
    private int m_itemsPerPage = 1;

    private Rect m_frame;
    private int m_itemCount;
    private int m_curItem;

    /// <summary>
    /// The first shown row, fractional while sliding.
    /// </summary>
    private float m_scroll;

    /// <summary>
    /// The atlas is not used: the owner draws the arrows that page the list.
    /// </summary>
    public void Init(int itemCount, TextureAtlas atlas)
    {
        m_frame = Util.ConvertToScreen(new Vector2(m_position.x, m_position.y), new Vector2(m_position.width, m_position.height));
        m_itemCount = itemCount;
        m_curItem = 0;
        m_scroll = 0;
    }

    public void Tick(float delta)
    {
        float step = sm_scrollSpeed * delta;

        if (m_scroll < m_curItem)
        {
            m_scroll = Mathf.Min(m_scroll + step, m_curItem);
        }
        else
        {
            m_scroll = Mathf.Max(m_scroll - step, m_curItem);
        }
    }

    /// <summary>
    /// Each visible row draws in a group on its slot, inside a group on the frame that clips rows
    /// sliding in or out.
    /// </summary>
    public void Draw(List<IScrollListItem> items)
    {
        float height = m_frame.height / m_itemsPerPage;
        int first = Mathf.FloorToInt(m_scroll);

        GUI.BeginGroup(m_frame);

        for (int i = first; i < m_scroll + m_itemsPerPage && i < items.Count; i++)
        {
            GUI.BeginGroup(new Rect(0, (i - m_scroll) * height, m_frame.width, height));
            items[i].Draw(new Rect(0, 0, m_frame.width, height));
            GUI.EndGroup();
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// The frame in screen pixels.
    /// </summary>
    public Rect GetFrame()
    {
        return m_frame;
    }

    public bool IsTheFirst()
    {
        return m_curItem <= 0;
    }

    public bool IsTheLast()
    {
        return m_curItem + m_itemsPerPage >= m_itemCount;
    }

    public int GetCurItem()
    {
        return m_curItem;
    }

    public void SetCurItem(int item)
    {
        m_curItem = item;
    }
}
