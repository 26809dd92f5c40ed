using System;
using UnityEngine;

/// <summary>
/// Cooks the raw food of its id: after the cook time it becomes its prepared object; left on for
/// the spoil time more it spoils, unless kitchen upgrade 2 is bought.
/// </summary>
[Serializable]
public class Preparer : Holder
{
	[SerializeField] private float m_cookTime = 3f;
	[SerializeField] private float m_spoilTime = 6f;

	private float m_time;

	public override bool CanReceiveItem(ActiveItem item)
	{
		FoodItem food = item as FoodItem;
		return isEmpty && food != null && food.IsRaw() && food.GetObject().GetPreparer() == m_id;
	}

	public override void ReceiveItem(ActiveItem item)
	{
		m_time = 0;
		base.ReceiveItem(item);
	}

	public override void Tick(float delta)
	{
		if (m_food == null)
			return;

		m_time += delta;
		if (m_food.IsRaw())
		{
			if (m_time >= m_cookTime)
			{
				m_food.SetObject(m_food.GetObject().GetPrepared());
				m_time = 0;
				SingletonGameObject<TutorialManager>.Instance().OnPrepared();
			}
		}
		else if (!m_food.IsSpoiled() && m_time >= m_spoilTime &&
			!SingletonGameObject<UpgradesManager>.Instance().GetKitchenUpgrade(2))
		{
			m_food.Spoil();
			SingletonGameObject<TutorialManager>.Instance().OnSpoiled(m_position, m_food);
		}
	}
}
