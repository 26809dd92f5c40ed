using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flip-book from atlas entries m_name + "0", m_name + "1", ... for as many as the atlas holds,
/// drawn at their own size at m_position (screen fractions). Draws only while playing.
/// </summary>
[Serializable]
public class HudAnimation
{
    [SerializeField]
    private string m_name = string.Empty;

    [SerializeField]
    private Vector2 m_position;

    [SerializeField]
    private float m_fps = 25.0f;

    [SerializeField]
    private bool m_loop;

    private List<SimpleImage> m_frames = new List<SimpleImage>();
    private Rect m_rect = new Rect();
    private float m_curTime;
    private bool m_playing;

    public HudAnimation()
    {

    }

    /// <summary>
    /// Copies the settings; the copy needs its own Init.
    /// </summary>
    public HudAnimation(HudAnimation prototype)
    {
        m_name = prototype.m_name;
        m_position = prototype.m_position;
        m_fps = prototype.m_fps;
        m_loop = prototype.m_loop;
    }

    public bool IsManualDestroy { get; set; }

    public void Init(TextureAtlas atlas)
    {
        m_frames.Clear();
        while (atlas.GetEntry(m_name + m_frames.Count) != null)
        {
            SimpleImage frame = new SimpleImage();
            frame.Init(atlas, m_name + m_frames.Count);
            m_frames.Add(frame);
        }

        // The first frame sets the size; an atlas without the frames gives a zero rect.
        Vector2 size = Vector2.zero;
        if (m_frames.Count > 0)
        {
            size = m_frames[0].GetOriginalSize();
            size.Set(size.x / Util.GetDefaultRes().x, size.y / Util.GetDefaultRes().y);
        }
        m_rect = Util.ConvertToScreen(m_position, size);

        m_curTime = 0;
        m_playing = false;
    }

    public void Play()
    {
        m_curTime = 0;
        m_playing = true;
    }

    public bool IsPlaying()
    {
        return m_playing;
    }

    /// <summary>
    /// A looped animation wraps round; one that is not stops after its last frame.
    /// </summary>
    public void Tick(float delta)
    {
        if (!m_playing)
            return;

        m_curTime += delta;

        float length = m_frames.Count / m_fps;
        if (m_curTime >= length)
        {
            if (m_loop && length > 0)
            {
                m_curTime %= length;
            }
            else
            {
                m_playing = false;
            }
        }
    }

    public void Draw()
    {
        Draw(m_rect);
    }

    public void Draw(Rect rect)
    {
        if (!m_playing || m_frames.Count == 0)
            return;

        int frame = Mathf.Min(Mathf.FloorToInt(m_curTime * m_fps), m_frames.Count - 1);
        m_frames[frame].Draw(rect);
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
    /// The configured position, in screen fractions.
    /// </summary>
    public Vector2 GetPos()
    {
        return m_position;
    }
}
