using System;
using UnityEngine;

/// <summary>
/// One kind of food of a location, as CommonSettings lists it: its picture, its price and how the
/// kitchen makes it. Raw food (with a preparer) turns into its prepared object on a preparer of
/// that id; ready food is kept on holders of its holder id and served to customers.
/// </summary>
[Serializable]
public class BaseObject
{
	[SerializeField] private string m_id;
	[SerializeField] private string m_image;
	// The object whose picture stands for this one in the order bubbles; empty for itself.
	[SerializeField] private string m_base;
	[SerializeField] private float m_hudScale = 1f;
	// Counted under this key when served.
	[SerializeField] private Statistics.Key m_key;
	[SerializeField] private int m_price;
	[SerializeField] private string m_preparer;
	[SerializeField] private string m_prepared;
	[SerializeField] private string m_holder;

	private SimpleImage m_picture;
	private BaseObject m_baseObject;
	private BaseObject m_preparedObject;

	public void Init(TextureAtlas atlas, CommonSettings settings)
	{
		m_picture = new SimpleImage();
		m_picture.Init(atlas, m_image);
		m_baseObject = string.IsNullOrEmpty(m_base) ? this : settings.GetObject(m_base);
		m_preparedObject = string.IsNullOrEmpty(m_prepared) ? null : settings.GetObject(m_prepared);
	}

	public string GetId() { return m_id; }
	public BaseObject GetBase() { return m_baseObject; }
	public SimpleImage GetImage() { return m_picture; }
	public float GetHudScale() { return m_hudScale; }
	public Statistics.Key GetKey() { return m_key; }
	public int GetPrice() { return m_price; }
	public string GetPreparer() { return m_preparer; }
	public string GetHolder() { return m_holder; }

	/// <summary>
	/// What a preparer makes of it; null when it is ready.
	/// </summary>
	public BaseObject GetPrepared()
	{
		return m_preparedObject;
	}
}
