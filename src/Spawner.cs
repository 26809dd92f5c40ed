using System;
using UnityEngine;

/// <summary>
/// A tap gives a new piece of its food, carried by the finger at once.
/// </summary>
[Serializable]
public class Spawner : KitchenItem
{
	// The BaseObject id of the food it gives.
	[SerializeField] private string m_object;

	private BaseObject m_food;

	public void Init(CommonSettings settings)
	{
		m_food = settings.GetObject(m_object);
		Init(settings.GetAtlas());
	}

	public override void Touch()
	{
		FoodItem food = new FoodItem(m_food, this);
		ElementsManager.Instance().SetCarryingItem(food.activeItem);
		SingletonGameObject<TutorialManager>.Instance().OnSpawn();
	}
}
