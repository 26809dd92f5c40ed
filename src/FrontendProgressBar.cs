/*
 * Pairs a ProgressBar with a ButtonArea, so hovering over the area sets the progress from the
 * pointer's horizontal position. The area itself is drawn only when it is configured.
 */
using System;
using UnityEngine;

[Serializable]
public class FrontendProgressBar
{
    [SerializeField] private ProgressBar m_bar;
    [SerializeField] private ButtonArea m_area;
               
    public void Init(TextureAtlas atlas)
    {
        m_bar.Init(atlas);
        m_area.Init();
    }

    public void Tick()
    {
        m_area.Tick();
        Vector2 mousePos = Vector2.zero;

        if (m_area.GetState() == ButtonArea.State.Hover)
        {
            // Unity's mouse y counts from the bottom and GUI y from the top, hence the flip.
            mousePos =
               new Vector2(
                   Input.mousePosition.x,
                   Screen.height - Input.mousePosition.y);
        }

        if (mousePos != Vector2.zero)
        {
            // The progress is the pointer's offset across the area: with area x 100 and width 200,
            // a pointer at x 150 gives 0.25.
            float f = (mousePos.x - m_area.GetAreaRect().x) /
                      m_area.GetAreaRect().width;
            m_bar.SetProgress(f);
        }
    }

    public void Draw()
    {
        m_bar.Draw();
        if (m_area.IsConfig())
        {
           m_area.Draw();
        }
    }

    public float GetProgress()
    {
        return m_bar.GetProgress();
    }

    public void SetProgress(float progress)
    {
        m_bar.SetProgress(progress);
    }
};
