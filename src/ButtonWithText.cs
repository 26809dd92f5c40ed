/*
 * Adds two labels to a SimpleButton and draws the active one when the inherited m_state is true,
 * otherwise the normal one. The label is always drawn after the button itself, so the text sits on
 * top. Every setter updates both labels together, so GetText reads just the normal one.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonWithText : SimpleButton
{
    [SerializeField]
    protected Label m_normalText = new Label();

    [SerializeField]
    protected Label m_activeText = new Label();

    public ButtonWithText()
    {

    }

    public override void Init(TextureAtlas atlas, AudioSource source)
    {
        base.Init(atlas, source);

        m_normalText.Init();
        m_activeText.Init();

        // A zero width on the normal label counts as no rect set, and both labels are then centred
        // on the button area; otherwise their own rects stay.
        if (m_normalText.GetRect().width == 0)
        {
            m_normalText.SetAlignement(TextAnchor.MiddleCenter);
            m_activeText.SetAlignement(TextAnchor.MiddleCenter);

            m_normalText.SetRect(m_buttonArea.GetAreaRect());
            m_activeText.SetRect(m_buttonArea.GetAreaRect());
        }
    }

    public override void Init(AudioSource source)
    {
        base.Init(source);

        m_normalText.Init();
        m_activeText.Init();

        // This overload always re-centres both labels on the button area, replacing any rects they
        // had.
        m_normalText.SetAlignement(TextAnchor.MiddleCenter);
        m_activeText.SetAlignement(TextAnchor.MiddleCenter);

        m_normalText.SetRect(m_buttonArea.GetAreaRect());
        m_activeText.SetRect(m_buttonArea.GetAreaRect());
    }

    public void SetText(string text)
    {
        m_normalText.SetText(text);
        m_activeText.SetText(text);
    }

    public string GetText()
    {
        return m_normalText.GetText();
    }

    public void SetLabelRect(Rect rect)
    {
        m_normalText.SetRect(rect);
        m_activeText.SetRect(rect);
    }

    public void ReCalcLabelRect()
    {
        m_normalText.RecalcRect();
        m_activeText.RecalcRect();
    }
    
    public void SetDefaultText()
    {
        m_normalText.SetDefaultText();
        m_activeText.SetDefaultText();
    }

    public override void Draw()
    {
        if (!m_visible)
            return;

        base.Draw();

        if (!m_state)
        {
            m_normalText.Draw();
        }
        else
        {
            m_activeText.Draw();
        }
    }

    public void SetNormalLabel(Label label)
    {
        // Replaces the label outright; Init is not called on it here.
        m_normalText = label;
    }

    public void SetActiveLabel(Label label)
    {
        m_activeText = label;
    }
}
