using System;
using UnityEngine;

/// <summary>
/// A row of buttons of which one is selected: the selected one shows its active image.
/// </summary>
[Serializable]
public class RadioButton
{
    [SerializeField]
    private SimpleButton[] m_buttons;

    private int m_currentState;

    public void Init(TextureAtlas atlas, AudioSource source)
    {
        foreach (SimpleButton button in m_buttons)
        {
            button.Init(atlas, source);
        }
    }

    public void Draw()
    {
        for (int i = 0; i < m_buttons.Length; i++)
        {
            m_buttons[i].SetState(i == m_currentState);
            m_buttons[i].Draw();
        }
    }

    /// <summary>
    /// True on the frame a tap selects another button; a tap on the selected one changes nothing.
    /// </summary>
    public bool Tick(float delta)
    {
        bool changed = false;

        for (int i = 0; i < m_buttons.Length; i++)
        {
            if (m_buttons[i].Tick(delta) && i != m_currentState)
            {
                m_currentState = i;
                changed = true;
            }
        }

        return changed;
    }

    public int GetCurrentState()
    {
        return m_currentState;
    }

    public void SetCurrentState(int state)
    {
        m_currentState = state;
    }
}
