/*
 * Base for every frontend screen. Init prepares the shared background, title backing, layout image
 * and title label, and Draw paints them in that order. Subclasses call both first, so their own
 * widgets sit on top, and Tick returns the next screen action.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class FrontendPanel : MonoBehaviour
{
    [SerializeField]
    protected SimpleImage m_background;

    [SerializeField]
    protected SimpleImage m_titleBackground;

    [SerializeField]
    protected SimpleImage m_laouot;

    [SerializeField]
    protected Label m_title;

    protected FrontendManager.Action m_prevPanel;

    public virtual void Init(TextureAtlas atlas)
    {
        m_background.Init(atlas);
        m_titleBackground.Init(atlas);
        m_laouot.Init(atlas);
        m_title.Init();
    }

    /// <summary>
    /// Unity calls OnDestroy, which forwards to the overridable Destroy hook.
    /// </summary>
    void OnDestroy()
    {
        Destroy();
    }
    protected virtual void Destroy()
    {
    }

    public void SetPrevPanel(FrontendManager.Action prevPanel)
    {
        m_prevPanel = prevPanel;
    }

    public virtual void Show()
    {
    }

    public virtual void Draw()
    {
        m_background.Draw();
        m_titleBackground.Draw();
        m_laouot.Draw();
        m_title.Draw();
    }

    public abstract FrontendManager.Action Tick(float delta);
}
