using System;
using UnityEngine;

/// <summary>
/// A line of text in a screen rect (fractions of the screen), showing the translation of its
/// text key until SetText gives it other text. Font and colour come from m_font.
/// </summary>
[Serializable]
public class Label
{
    [SerializeField]
    private Rect m_position;

    [SerializeField]
    private string m_textID = string.Empty;

    [SerializeField]
    private HUDFont m_font = new HUDFont();

    private string m_text = string.Empty;

    private Rect m_rect = new Rect();

    private GUIStyle m_style = new GUIStyle();

    public void Init()
    {
        m_font.Init();
        m_style.font = m_font.GetFont();
        m_style.normal.textColor = m_font.GetColor();

        RecalcRect();
        SetDefaultText();
    }

    public void Draw()
    {
        Draw(m_rect);
    }

    public void Draw(Rect rect)
    {
        GUI.Label(rect, m_text, m_style);
    }

    public void SetText(string text)
    {
        m_text = text;
    }

    public string GetText()
    {
        return m_text;
    }

    /// <summary>
    /// Back to the key's translation; a label without a key is empty.
    /// </summary>
    public void SetDefaultText()
    {
        m_text = string.IsNullOrEmpty(m_textID) ? string.Empty : m_textID.Translate();
    }

    /// <summary>
    /// After a language change: the key's translation in the new language.
    /// </summary>
    public void Retranslate()
    {
        SetDefaultText();
    }

    public string GetID()
    {
        return m_textID;
    }

    public Rect GetRect()
    {
        return m_rect;
    }

    public void SetRect(Rect rect)
    {
        m_rect = rect;
    }

    /// <summary>
    /// The configured rect, in screen fractions.
    /// </summary>
    public Rect GetPosition()
    {
        return m_position;
    }

    public void RecalcRect()
    {
        m_rect = Util.ConvertToScreen(m_position);
    }

    public void SetAlignement(TextAnchor anchor)
    {
        m_style.alignment = anchor;
    }

    public Font GetFont()
    {
        return m_font.GetFont();
    }

    public Color GetTextColor()
    {
        return m_font.GetColor();
    }

    /// <summary>
    /// The size of the current text in this label's style; content is filled with the text.
    /// </summary>
    public Vector2 CalcSize(GUIContent content)
    {
        content.text = m_text;
        return m_style.CalcSize(content);
    }
}
