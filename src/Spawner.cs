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

	/// <summary>
	/// While every preparer and holder its food goes to stands empty, the spawner glows to show
	/// where to start.
	/// </summary>
	public override void Tick(float delta)
	{
		BaseObject ready = m_food.GetPrepared() != null ? m_food.GetPrepared() : m_food;
		if (KitchenManager.Instance().TereAreEmtyPreparersWithId(m_food.GetPreparer()) &&
			KitchenManager.Instance().TereAreEmtyHoldersWithId(ready.GetHolder()))
		{
			HighLight();
		}
	}
}
