using System;

/// <summary>
/// Keeps one piece of ready food of its id until it is served. Preparer keeps raw food the same
/// way.
/// </summary>
[Serializable]
public class Holder : KitchenItem
{
	protected FoodItem m_food;

	public bool isEmpty
	{
		get { return m_food == null; }
	}

	public void Init(CommonSettings settings)
	{
		m_food = null;
		Init(settings.GetAtlas());
	}

	public override bool CanReceiveItem(ActiveItem item)
	{
		FoodItem food = item as FoodItem;
		return isEmpty && food != null && !food.IsRaw() && !food.IsSpoiled() && food.GetObject().GetHolder() == m_id;
	}

	public override void ReceiveItem(ActiveItem item)
	{
		m_food = item as FoodItem;
		m_food.MoveTo(this);
		SingletonGameObject<TutorialManager>.Instance().OnDropItem();
	}

	public override void OnFoodTaken()
	{
		m_food = null;
	}
}
