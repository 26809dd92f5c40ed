using System;
using UnityEngine;

/// <summary>
/// A tappable area with a normal and an active image: Tick reports the frame the area is pressed
/// and plays the click sound.
/// </summary>
[Serializable]
public class SimpleButton
{
    [SerializeField]
    private SimpleImage m_normalImage = new SimpleImage();

    [SerializeField]
    private SimpleImage m_activeImage = new SimpleImage();

    [SerializeField]
    protected ButtonArea m_buttonArea = new ButtonArea();

    [SerializeField]
    protected AudioClip m_clickSound;

    protected AudioSource m_audioSource;

    protected bool m_visible = true;
    protected bool m_enabled = true;

    /// <summary>
    /// True while the active image is shown.
    /// </summary>
    protected bool m_state;

    public virtual void Init(TextureAtlas atlas, AudioSource source)
    {
        m_normalImage.Init(atlas);
        m_activeImage.Init(atlas);
        m_buttonArea.Init();
        m_audioSource = source;
    }

    /// <summary>
    /// For images given as textures rather than atlas entries.
    /// </summary>
    public virtual void Init(AudioSource source)
    {
        m_normalImage.Init();
        m_activeImage.Init();
        m_buttonArea.Init();
        m_audioSource = source;
    }

    public virtual void Draw()
    {
        if (!m_visible)
            return;

        if (m_state)
        {
            m_activeImage.Draw();
        }
        else
        {
            m_normalImage.Draw();
        }
    }

    /// <summary>
    /// The active image shows while a touch is on the area.
    /// </summary>
    public virtual bool Tick(float delta)
    {
        if (m_visible && m_enabled)
        {
            m_buttonArea.Tick();

            m_state = m_buttonArea.GetState() != ButtonArea.State.Normal;

            if (m_buttonArea.GetState() == ButtonArea.State.Pressed)
            {
                if (m_audioSource != null)
                {
                    m_audioSource.clip = m_clickSound;
                    m_audioSource.Play();
                }

                return true;
            }
        }

        return false;
    }

    public virtual void SetState(bool state)
    {
        m_state = state;
    }

    public void SetVisible(bool visible)
    {
        m_visible = visible;
    }

    /// <summary>
    /// The tappable area in screen pixels; the images keep their own rects.
    /// </summary>
    public Rect GetRect()
    {
        return m_buttonArea.GetAreaRect();
    }

    public void SetRect(Rect rect)
    {
        m_buttonArea.SetAreaRect(rect);
    }

    public SimpleImage GetActiveImage()
    {
        return m_activeImage;
    }

    public SimpleImage GetNormalImage()
    {
        return m_normalImage;
    }

    public void SetActiveImage(SimpleImage image)
    {
        m_activeImage = image;
    }

    public void SetNormalImage(SimpleImage image)
    {
        m_normalImage = image;
    }
}
