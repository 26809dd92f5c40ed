using System;
using UnityEngine;

/// <summary>
/// One picture on screen: an atlas entry (by name) or a whole texture, placed by a position and
/// size in screen fractions. A zero size takes the picture's own size at the 1920x1080 reference.
/// </summary>
[Serializable]
public class SimpleImage
{
    [SerializeField]
    private string m_name = string.Empty;

    [SerializeField]
    private Texture2D m_image;

    [SerializeField]
    private Vector2 m_position;

    [SerializeField]
    private Vector2 m_size;

    private TextureAtlas.Entry m_entry;

    private Rect m_rect = new Rect();

    public SimpleImage()
    {

    }

    public SimpleImage(Texture2D image, Vector2 position, Vector2 size)
    {
        m_image = image;
        m_position = position;
        m_size = size;
        Init();
    }

    public bool IsManualDestroy { get; set; }

    public void Init()
    {
        RecalcRect();
    }

    /// <summary>
    /// An entry missing from the atlas leaves nothing to draw and, with no configured size, a
    /// zero rect.
    /// </summary>
    public void Init(TextureAtlas atlas)
    {
        m_entry = atlas.GetEntry(m_name);
        RecalcRect();
    }

    public void Init(TextureAtlas atlas, string entryName)
    {
        m_name = entryName;
        Init(atlas);
    }

    /// <summary>
    /// Called after SetImage or SetSize.
    /// </summary>
    public void ReInit()
    {
        Init();
    }

    /// <summary>
    /// Unloads the texture; atlas entries belong to their atlas and are only dropped.
    /// </summary>
    public void DeInit()
    {
        if (m_image != null)
        {
            Resources.UnloadAsset(m_image);
        }

        m_entry = null;
    }

    public void RecalcRect()
    {
        Vector2 size = m_size;

        if (size == Vector2.zero)
        {
            size = GetOriginalSize();
            size.x /= Util.GetDefaultRes().x;
            size.y /= Util.GetDefaultRes().y;
        }

        m_rect = Util.ConvertToScreen(m_position, size);
    }

    public void Draw()
    {
        Draw(m_rect);
    }

    public void Draw(Rect rect)
    {
        if (m_entry != null)
        {
            GUI.DrawTextureWithTexCoords(rect, m_entry.m_texture, m_entry.m_textCoords);
        }
        else if (m_image != null)
        {
            GUI.DrawTexture(rect, m_image);
        }
    }

    public void Draw(float opacity)
    {
        Color color = GUI.color;
        GUI.color = new Color(color.r, color.g, color.b, opacity);
        Draw();
        GUI.color = color;
    }

    /// <summary>
    /// Rotates by angle degrees and scales about pivot (screen pixels); the GUI matrix is restored
    /// afterwards.
    /// </summary>
    public void Draw(Rect rect, float angle, float scale, Vector2 pivot)
    {
        Matrix4x4 matrix = GUI.matrix;
        GUIUtility.RotateAroundPivot(angle, pivot);
        GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), pivot);
        Draw(rect);
        GUI.matrix = matrix;
    }

    public void Draw(Rect rect, float angle, float scale, Vector2 pivot, float alpha)
    {
        Color color = GUI.color;
        GUI.color = new Color(color.r, color.g, color.b, alpha);
        Draw(rect, angle, scale, pivot);
        GUI.color = color;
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
    public Vector2 GetPosition()
    {
        return m_position;
    }

    /// <summary>
    /// The configured size, in screen fractions.
    /// </summary>
    public Vector2 GetSize()
    {
        return m_size;
    }

    public void SetSize(Vector2 size)
    {
        m_size = size;
    }

    /// <summary>
    /// The picture's size in pixels: the atlas sprite's, else the texture's, else zero.
    /// </summary>
    public Vector2 GetOriginalSize()
    {
        if (m_entry != null)
        {
            return m_entry.m_originalSize;
        }

        if (m_image != null)
        {
            return new Vector2(m_image.width, m_image.height);
        }

        return Vector2.zero;
    }

    /// <summary>
    /// The texture replaces any atlas entry.
    /// </summary>
    public void SetImage(Texture2D image)
    {
        m_image = image;
        m_entry = null;
    }

    public bool HasImage()
    {
        return m_image != null;
    }
}
