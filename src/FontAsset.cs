/*
 * Holds one font per target resolution and picks one from Screen.height alone, recomputing on
 * every call. The first threshold that the height does not exceed wins, heights above 1600 get
 * m_2560x2048, and an unassigned slot yields null.
 */
using UnityEngine;

[System.Serializable]
public class FontAsset : ScriptableObject
{
    [SerializeField]
    Font m_1920x1080;

    [SerializeField]
    Font m_2560x2048;

    [SerializeField]
    Font m_2048x1536;

    [SerializeField]
    Font m_1920x1200;

    [SerializeField]
    Font m_1280x960;

    [SerializeField]
    Font m_1280x854;

    [SerializeField]
    Font m_1024x768;

    [SerializeField]
    Font m_960x640;

    [SerializeField]
    Font m_640x480;

    [SerializeField]
    Font m_480x320;

    Font m_fontForThisDevice;

	public Font GetFont()
	{	
        // Thresholds sit between the heights in the names: 900 fails ≤ 854, passes ≤ 960 and gets
        // m_1280x960, while 1536 falls under ≤ 1600.
        if (Screen.height <= 320)
            m_fontForThisDevice = m_480x320;
        else if (Screen.height <= 480)
            m_fontForThisDevice = m_640x480;
        else if (Screen.height <= 640)
            m_fontForThisDevice = m_960x640;
        else if (Screen.height <= 800)
            m_fontForThisDevice = m_1024x768;
        else if (Screen.height <= 854)
            m_fontForThisDevice = m_1280x854;
        else if (Screen.height <= 960)
            m_fontForThisDevice = m_1280x960;
        else if (Screen.height <= 1080)
            m_fontForThisDevice = m_1920x1080;
        else if (Screen.height <= 1200)
            m_fontForThisDevice = m_1920x1200;
        else if (Screen.height <= 1600)
            m_fontForThisDevice = m_2048x1536;
        else
            m_fontForThisDevice = m_2560x2048;

        return m_fontForThisDevice;
	}
}
