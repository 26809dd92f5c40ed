using System;
using UnityEngine;

/// <summary>
/// A thing in the kitchen (spawner, preparer, holder, food, coins): placed by its centre and size
/// in screen fractions, registered with KitchenManager (and so ElementsManager) while it is in the
/// kitchen, and shown by a LevelItem, a copy of GameManager's proto.
/// </summary>
[Serializable]
public class KitchenItem : ActiveItem
{
	[SerializeField] protected string m_id;
	[SerializeField] protected Vector2 m_position;
	[SerializeField] protected Vector2 m_size;
	[SerializeField] protected string m_image;

	protected SimpleImage m_picture = new SimpleImage();
	private LevelItem m_view;
	private bool m_active;

	public ActiveItem activeItem
	{
		get { return this; }
	}

	/// <summary>
	/// True from Init until DeInit, while the item is in the kitchen.
	/// </summary>
	public bool IsActive()
	{
		return m_active;
	}

	public string GetId()
	{
		return m_id;
	}

	/// <summary>
	/// Enters the kitchen. The picture comes from the atlas entry m_image, or, with no atlas, is
	/// the one the item already holds.
	/// </summary>
	protected void Init(TextureAtlas atlas)
	{
		if (atlas != null)
		{
			m_picture.Init(atlas, m_image);
		}
		Reset();
		m_highLight = false;

		m_active = true;
		KitchenManager.Instance().RegisterItem(this);

		m_view = UnityEngine.Object.Instantiate(GameManager.Instance().GetProtoLevelItem()) as LevelItem;
		m_view.SetItem(this);
	}

	public virtual void Tick(float delta)
	{
	}

	/// <summary>
	/// Places the item again for the current screen size.
	/// </summary>
	public void Reset()
	{
		m_rect = new ScreenRect(m_position, m_size, false);
		m_rect.ConvertToScreen();
	}

	public void DeInit()
	{
		if (!m_active)
			return;

		KitchenManager.Instance().DeregisterItem(this);
		m_active = false;
		UnityEngine.Object.Destroy(m_view.gameObject);
		m_view = null;
	}

	/// <summary>
	/// The food that lay here was taken to another place.
	/// </summary>
	public virtual void OnFoodTaken()
	{
	}

	public Vector2 GetPosition()
	{
		return m_position;
	}

	public Vector2 GetSize()
	{
		return m_size;
	}

	public virtual void Draw()
	{
		DrawPicture(m_picture);
	}

	/// <summary>
	/// A highlighted item is drawn brighter for the frame it was highlighted in.
	/// </summary>
	protected void DrawPicture(SimpleImage picture)
	{
		Color color = GUI.color;
		if (m_highLight)
		{
			GUI.color = new Color(color.r * 1.3f, color.g * 1.3f, color.b * 1.3f, color.a);
		}
		picture.Draw(m_rect.resultRect);
		GUI.color = color;
		m_highLight = false;
	}
}
