/*
 * Picks and caches a font for a requested size: the size is scaled by the screen height against
 * the default resolution, the largest configured size not above it is chosen, and that font is
 * loaded from Resources once and reused afterwards; DeInit unloads every cached font.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class FontManager : SingletonGameObject<FontManager>
{
	#region Const
    const string            sm_font_name = "SM_HC2_Font_n_";
    #endregion
	
	#region Attributes
    [SerializeField]        int[]               m_fontArray;
    List<Font>              m_fonts;
	#endregion
	
	#region Singleton overload methods
    protected override void Init()
    {
        base.Init();
        m_fonts = new List<Font>(m_fontArray.Length);
    
        // GetFont scans backwards for the largest size not above the request, which needs this
        // ascending order.
        Array.Sort(m_fontArray);
    }
    
    protected override void DeInit()
    {
        m_fontArray = null;
        foreach (Font font in m_fonts)
        {
            Resources.UnloadAsset(font);
        }
        m_fonts.Clear();
        m_fonts = null;
        
        base.DeInit();
    }
    #endregion
	
	#region Methods
    public Font GetFont(int size)
    {
        int resHeight = Screen.height;
    
        if (resHeight != Util.GetDefaultRes().y)
        {
            size = Mathf.FloorToInt(size * (Screen.height / Util.GetDefaultRes().y));
        }

        // For example with sizes 12, 16 and 24, a default height of 768 and a screen of 1536, size
        // 10 scales to 20 and picks 16; size 5 scales to 10 and falls back to 9.
        int bestSize = 9;    // default fonts has min size == 9
        for (int i = m_fontArray.Length-1; i >=0; --i)
        {
            if (m_fontArray[i] <= size)
            {
                bestSize = m_fontArray[i];
                break;
            }
        }
        
        // search for a font with the given size
        string fontName = sm_font_name + bestSize;
        foreach (Font f in m_fonts)
        {
            if (f.name == fontName)
            {
                return f;
            }
        }
        
        // if no font is found, load it and add to internal fonts list
        Font font = Resources.Load("Graphics/Fonts/"+sm_font_name + bestSize) as Font;
        m_fonts.Add(font);
        
        return font;
    }
    #endregion
}
