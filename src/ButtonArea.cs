/*
 * Turns the first touch into a per-frame button state for one rectangle: Tick reports Hover while
 * the touch is inside, Pressed on the frame a touch ends after a Hover frame, and Normal
 * otherwise. Init or ReCalcAreaRect must run first to build the screen rect, and Draw only
 * outlines that rect.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonArea
{
    public enum State
    {
        Normal,
        Hover,
        Active,
        Pressed
    };

    [SerializeField]
    private Rect m_position;

    [SerializeField]
    private bool m_config = false;

    private State m_curState;

    private Rect m_area = new Rect();

    public ButtonArea()
    {
    
    }

    public void Init()
    {
        m_area = Util.ConvertToScreen(new Vector2(m_position.x, m_position.y), new Vector2(m_position.width, m_position.height));
    }

    public void Tick()
    {
        // With m_config set, the rect is rebuilt on every tick, so edits to m_position apply at
        // once.
        if (m_config == true)
            Init();

        if (Input.touchCount != 0)
        {
            Touch curTouch = Input.touches[0];

            if (curTouch.phase == TouchPhase.Ended && m_curState == State.Hover)
            {
                m_curState = State.Pressed;
            }
            else
            {
                // Touch positions start at the bottom-left and GUI rects at the top-left, so y is
                // flipped before the test.
                Vector2 pos = new Vector2(curTouch.position.x, Screen.height - curTouch.position.y);

                if(m_area.Contains(pos))
                {
                    m_curState = State.Hover;
                }
                else
                {
                    m_curState = State.Normal;
                }
            }
        }
        else
        {
            m_curState = State.Normal;
        }
    }

    public void Draw()
    {
        GUI.Box(m_area, string.Empty);
    }

    public void ReCalcAreaRect()
    {
        m_area = Util.ConvertToScreen(new Vector2(m_position.x, m_position.y), new Vector2(m_position.width, m_position.height));
    }

    public Rect GetAreaRect()
    {
        return m_area;
    }

    public void SetAreaRect(Rect rect)
    {
        m_area = rect;
    }
    
    public State GetState()
    {
        return m_curState;
    }

    public bool IsConfig()
    {
        return m_config;
    }
}
