using UnityEngine;

/// <summary>
/// The coins a customer leaves at its seat; a tap takes them.
/// </summary>
public class CoinsItem : KitchenItem
{
	private int m_amount;
	private int m_tips;
	private int m_place;

	public CoinsItem(Vector2 position, Vector2 size, string image, TextureAtlas atlas, int amount, int tips, int place)
	{
		m_id = "coins";
		m_position = position;
		m_size = size;
		m_image = image;
		m_amount = amount;
		m_tips = tips;
		m_place = place;
		Init(atlas);
	}

	public int GetAmount() { return m_amount; }
	public int GetTips() { return m_tips; }
	public int GetPlace() { return m_place; }

	public override void Touch()
	{
		GameManager.Instance().OnCoinsTake(this);
	}
}
