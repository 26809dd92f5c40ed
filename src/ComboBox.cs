/*
 * Toggles: on each tick the area reports Pressed, m_state flips, the click sound plays and Tick
 * returns true; a hidden or disabled box never toggles.
 */
using System;
using UnityEngine;

[Serializable]
public class ComboBox : ButtonWithText
{
    public ComboBox() : base()
    {
    }

    public override bool Tick(float delta)
    {
        if (m_visible && m_enabled)
        {
            m_buttonArea.Tick();

            if (m_buttonArea.GetState() == ButtonArea.State.Pressed)
            {
                m_state = !m_state;

                m_audioSource.clip = m_clickSound;
                m_audioSource.Play();

                return true;
            }
        }

        return false;
    }

    public bool GetState()
    {
        return m_state;
    }
}
