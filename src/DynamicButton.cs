/*
 * Adds a hover pulse to a text button. Tick catches the tick the area goes from Normal to Hover,
 * plays the hover sound and runs a state machine that grows m_curScale over m_forwardTime and
 * shrinks it over m_backTime. Draw scales the GUI around the area's centre by that value, draws
 * the button, then scales back. With m_type true the button stays enlarged until the touch leaves;
 * with false it grows and shrinks at once. m_state, which picks the active label, is raised on
 * hover and lowered as the cycle ends.
 */
using System;
using UnityEngine;

[Serializable]
public class DynamicButton : ButtonWithText
{
    private enum State
    {
        Normal,
        Forward,
        Active,
        Back
    }

    private float m_forwardTime = 0.05f;
    private float m_backTime = 0.1f;

    private float m_curTime;


    [SerializeField]
    private float m_maxScale = 0.08f;

    private float m_curScale = 1.0f;

    private State m_curState = State.Normal;
    /// <summary>
    /// Area state from the previous tick, used to detect the Normal-to-Hover edge.
    /// </summary>
    private ButtonArea.State m_curButtonState = ButtonArea.State.Normal;

    [SerializeField]
    private AudioClip m_onHoverSound;
    

    private bool m_type;

    private Vector2 m_scale = new Vector2();
    private Vector2 m_pivotPoint = new Vector2();

    public DynamicButton() : base()
    {

    }

    public override bool Tick(float delta)
    {
        if (m_visible && m_enabled)
        {
            m_buttonArea.Tick();

            // Only the first hovered tick starts the animation; a hover that begins mid-shrink
            // restarts Forward from zero time.
            if (m_curButtonState == ButtonArea.State.Normal)
                if (m_buttonArea.GetState() == ButtonArea.State.Hover)
                {
                    m_curTime = 0.0f;
                    m_curState = State.Forward;
                    m_state = true;

                    if (m_audioSource != null)
                    {
                        m_audioSource.clip = m_onHoverSound;
                        m_audioSource.Play();
                    }
                }

            switch(m_curState)
            {
                case State.Normal:
                {

                    break;

                }
                case State.Forward:
                {
                    m_curTime += delta;
    
                    // The ratio is clamped: with the defaults 0.05 s and 0.08, after 0.025 s the
                    // scale is 1 + 0.08 × 0.5 = 1.04, and it stops at 1.08.
                    m_curScale = 1.0f + m_maxScale*Mathf.Clamp01(m_curTime / m_forwardTime);

                    if (m_curTime >= m_forwardTime)
                    {
                        if (m_type)
                            m_curState = State.Active;
                        else
                            m_curState = State.Back;

                        m_curTime = 0;
                    }
    
                    break;
                }
                case State.Active:
                {
                    // Leaving the area ends Active: with m_type true it shrinks through Back, with
                    // false it drops straight to Normal.
                    if (m_buttonArea.GetState() == ButtonArea.State.Normal)
                    {
                        if (m_type)
                            m_curState = State.Back;
                        else
                            m_curState = State.Normal;
                        
                        m_state = false;
                    }

                    break;
                }
                case State.Back:
                {
                    m_state = true;

                    m_curTime += delta;

                    // The scale runs from 1 + m_maxScale down towards 1 over m_backTime; with 0.1
                    // s, after 0.05 s the scale is 1.04. The ratio is not clamped, so a tick that
                    // passes m_backTime yields a value just under 1.
                    m_curScale = 1.0f + m_maxScale * ( 1 - m_curTime / m_backTime);

                    if (m_curTime >= m_backTime)
                    {
                        // At the end of the shrink, a button that is still hovered settles in
                        // Active; otherwise it returns to Normal.
                        if (m_buttonArea.GetState() == ButtonArea.State.Hover)
                            m_curState = State.Active;
                        else
                        {
                            m_curState = State.Normal;
                            m_state = false;
                        }
                    }

                    break;
                }
            }

            // Stored after the switch, so the next tick's edge test compares against this tick;
            // Tick returns true only on the Pressed tick.
            m_curButtonState = m_buttonArea.GetState();

            bool res = m_curButtonState == ButtonArea.State.Pressed;

            if (res && m_audioSource != null)
            {
                m_audioSource.clip = m_clickSound;
                m_audioSource.Play();
            }

            return res;
        }

        return false;
    }

    public override void Draw()
    {
        if (!m_visible)
            return;

        if (m_curState == State.Forward || m_curState == State.Back || m_curState == State.Active)
        {
            Rect rect = m_buttonArea.GetAreaRect();

            m_pivotPoint.Set(rect.x + rect.width / 2, rect.y + rect.height / 2);

            m_scale.Set(m_curScale, m_curScale);

            GUIUtility.ScaleAroundPivot(m_scale, m_pivotPoint);
        }

        base.Draw();

        if (m_curState == State.Forward || m_curState == State.Back || m_curState == State.Active) 
        {
            Rect rect = m_buttonArea.GetAreaRect();

            m_pivotPoint.Set(rect.x + rect.width / 2, rect.y + rect.height / 2);

            // Scaling by the reciprocal around the same pivot undoes the first call, so later GUI
            // drawing is not enlarged.
            m_scale.Set(1 / m_curScale, 1 / m_curScale);

            GUIUtility.ScaleAroundPivot(m_scale, m_pivotPoint);
        }

    }

    public override void SetState(bool state)
    {
        m_state = state;

        if (!state)
        {
        }
    }

    public void SetSettings(float f, float b, float scale)
    {
        m_forwardTime = f;
        m_backTime = b;
    }

    public void SetType(bool type)
    {
        m_type = type;
    }

    public float GetCurrentScale()
    {
        return m_curScale;
    }

    public Vector2 GetCentralPoint()
    {
        return m_pivotPoint;
    }

    public void SetSounds(AudioClip hover, AudioClip click, AudioSource source)
    {
        m_onHoverSound = hover;
        m_clickSound = click;
        m_audioSource = source;
    }
}
