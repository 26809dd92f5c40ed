using UnityEngine;

/// <summary>
/// A piece of food in the kitchen: made by a spawner, carried to a preparer, a holder or a
/// customer. Its home is the preparer or holder it lies on, where it goes back when released over
/// nothing.
/// </summary>
public class FoodItem : KitchenItem
{
	private BaseObject m_object;
	private KitchenItem m_home;
	private bool m_spoiled;

	public FoodItem(BaseObject food, KitchenItem spawner)
	{
		m_position = spawner.GetPosition();
		m_size = spawner.GetSize();
		SetObject(food);
		Init(null);
	}

	public override bool isDraggable
	{
		get { return true; }
	}

	/// <summary>
	/// Food cooking on a preparer can't be taken.
	/// </summary>
	public override bool IsRegisterInput()
	{
		return !(m_home is Preparer && IsRaw());
	}

	public BaseObject GetObject()
	{
		return m_object;
	}

	public void SetObject(BaseObject food)
	{
		m_object = food;
		m_id = food.GetId();
		m_picture = food.GetImage();
	}

	public bool IsRaw()
	{
		return m_object.GetPrepared() != null;
	}

	public bool IsSpoiled()
	{
		return m_spoiled;
	}

	public void Spoil()
	{
		m_spoiled = true;
	}

	public override void Touch()
	{
		SingletonGameObject<TutorialManager>.Instance().OnTakeItem();
	}

	/// <summary>
	/// Spoiled food is thrown away; other food goes back home. New food with no home goes to a
	/// free preparer (raw) or holder (ready) of its kind, or is thrown away when there is none.
	/// </summary>
	public override void Return()
	{
		SingletonGameObject<TutorialManager>.Instance().OnReturnItem();

		if (m_spoiled)
		{
			Remove();
		}
		else if (m_home != null)
		{
			Reset();
		}
		else
		{
			KitchenItem place;
			if (IsRaw())
				place = KitchenManager.Instance().FindEmptyPreparerWithId(m_object.GetPreparer());
			else
				place = KitchenManager.Instance().FindEmptyHolderWithId(m_object.GetHolder());

			if (place != null)
				place.ReceiveItem(this);
			else
				Remove();
		}
	}

	/// <summary>
	/// Lays the food on a preparer or holder, freeing the one it lay on.
	/// </summary>
	public void MoveTo(KitchenItem home)
	{
		if (m_home != null && m_home != home)
		{
			m_home.OnFoodTaken();
		}
		m_home = home;
		m_position = home.GetPosition();
		Reset();
	}

	/// <summary>
	/// Eaten or thrown away: leaves its place and the kitchen.
	/// </summary>
	public void Remove()
	{
		if (m_home != null)
		{
			m_home.OnFoodTaken();
			m_home = null;
		}
		DeInit();
	}

	public override void Draw()
	{
		Color color = GUI.color;
		if (m_spoiled)
		{
			GUI.color = new Color(color.r * 0.4f, color.g * 0.4f, color.b * 0.4f, color.a);
		}
		DrawPicture(m_picture);
		GUI.color = color;
	}
}
