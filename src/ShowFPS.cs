/*
 * Shows frame rate, frame time, screen size and mouse position in an IMGUI label. Update counts
 * frames and rebuilds the text about once a second from the frames counted since the last rebuild.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
	public Font m_font;

	private bool m_useGui = true;
	private int m_frames;
	private float m_updateInterval = 1.0f;
	private float m_lastInterval;
	private long m_framesFromStart = 0;
	/// <summary>
	/// Sized from the screen when the component is created and not resized afterwards.
	/// </summary>
	Rect m_rect = new Rect(0, 0, 0.2f * Screen.width, 0.2f * Screen.height);
	string m_text = string.Empty;
	
	void Start()
	{
		m_lastInterval = Time.realtimeSinceStartup;
		m_frames = 0;
        m_framesFromStart = 0;
	}

	void OnDisable()
	{
	}

    void Update()
    {
        float timeNow = Time.realtimeSinceStartup;
        ++m_frames;
        ++m_framesFromStart;

        if (timeNow > m_lastInterval + m_updateInterval)
        {
            // Example: 45 frames over 1.02 s gives 44.12 FPS and 1000 / 44.12 = 22.7 ms; Mathf.Max
            // keeps the divisor above zero.
            float fps = m_frames / (timeNow - m_lastInterval);
            float ms = 1000.0f / Mathf.Max(fps, 0.00001f);
            if (m_useGui)
            {
                m_text = string.Empty;
                m_text += "FPS: " + fps.ToString("f2") + " (" + ms.ToString("f1") + "ms)";
                m_text += "\n" + Screen.width.ToString() + ":" + Screen.height.ToString();
                m_text += "\n" + Input.mousePosition.x.ToString("0.0") + ":" + Input.mousePosition.y.ToString("0.0");
            }
            m_frames = 0;
            m_lastInterval = timeNow;
        }
    }

	void OnGUI()
	{
		// Depth 0 draws above ResolutionHelper's black overlay at depth 1.
		GUI.depth = 0;
		
		GUI.Label(m_rect, m_text);
	}
}
