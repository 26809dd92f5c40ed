using System;
using UnityEngine;

/// <summary>
/// One dish a customer asks for, by its BaseObject id.
/// </summary>
[Serializable]
public class Order
{
	[SerializeField] private string m_object;

	private BaseObject m_dish;
	private bool m_satisfied;

	public void Init()
	{
		m_dish = SceneHelper.Instance().GetObject(m_object);
		m_satisfied = false;
	}

	public bool IsSatisfied()
	{
		return m_satisfied;
	}

	public void Satisfy()
	{
		m_satisfied = true;
	}

	public BaseObject GetObject()
	{
		return m_dish;
	}

	/// <summary>
	/// Draws the dish's picture at its HUD scale, centred on center.
	/// </summary>
	public void Draw(Vector2 center)
	{
		SimpleImage image = m_dish.GetBase().GetImage();
		Rect rect = image.GetRect();
		float scale = m_dish.GetHudScale();
		image.Draw(new Rect(center.x - rect.width * scale / 2, center.y - rect.height * scale / 2, rect.width * scale, rect.height * scale));
	}
}
