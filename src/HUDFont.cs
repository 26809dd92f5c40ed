/*
 * Pairs a FontAsset with a colour that is white by default; GetFont returns null until Init
 * resolves the font, and stays null without an asset.
 */
using UnityEngine;

[System.Serializable]
public class HUDFont
{
    [SerializeField]
    FontAsset m_fontAsset;

    Font m_font;

    [SerializeField]
    Color m_color = Color.white;

    public HUDFont()
    {
    
    }

    public void Init()
    {
        if (m_fontAsset != null)
        {
            m_font = m_fontAsset.GetFont();
        }
    }

    public Font GetFont()
    {
        return m_font;
    }
    
    public Color GetColor()
    {
        return m_color;
    }
}
