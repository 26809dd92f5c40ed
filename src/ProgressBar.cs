using System;
using UnityEngine;

/// <summary>
/// A background and a fill image over it; the fill shows from the left up to the progress.
/// </summary>
[Serializable]
public class ProgressBar
{
    [SerializeField]
    private SimpleImage m_background;

    [SerializeField]
    private SimpleImage m_bar;

    private float m_progress;

    public void Init(TextureAtlas atlas)
    {
        m_background.Init(atlas);
        m_bar.Init(atlas);
    }

    public void Draw()
    {
        m_background.Draw();

        // The group clips the full-size fill to the progress share of its width.
        Rect rect = m_bar.GetRect();
        rect.width *= m_progress;
        GUI.BeginGroup(rect);
        m_bar.Draw(new Rect(0, 0, m_bar.GetRect().width, m_bar.GetRect().height));
        GUI.EndGroup();
    }

    public float GetProgress()
    {
        return m_progress;
    }

    /// <summary>
    /// Clamped to 0..1.
    /// </summary>
    public void SetProgress(float progress)
    {
        m_progress = Mathf.Clamp01(progress);
    }
}
