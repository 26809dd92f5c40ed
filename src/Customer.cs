using System;
using UnityEngine;

/// <summary>
/// A customer of a level: comes m_delay seconds after the one before, waits for a seat, walks to
/// it, shows its orders and waits up to its patience for them. Served in full it pays the bill
/// plus a tip that falls with the patience used; partly served when its patience runs out it pays
/// for what it got; otherwise it leaves unserved.
/// </summary>
[Serializable]
public class Customer : ActiveItem
{
	public enum State
	{
		Away,
		Queue,
		Waiting,
		Coming,
		Leaving
	}

	[SerializeField] private float m_delay;
	[SerializeField] private float m_patience = 20f;
	[SerializeField] private Order[] m_orders;
	[SerializeField] private string m_image;
	// Share of the bill given as a tip when served at once.
	[SerializeField] private float m_tipRate = 0.5f;

	private SimpleImage m_picture = new SimpleImage();
	private HudAnimation m_servedEffect;
	private State m_state;
	private float m_appearTime;
	private float m_timeBonus;
	private float m_time;
	private int m_place;
	private int m_number;
	private bool m_coinsTaken;

	public void Init(TextureAtlas customerAtlas, TextureAtlas foodAtlas, float prevAppearTime, float timeBonus, bool first)
	{
		// The location's atlas holds the customers when no atlas of their own is given.
		m_picture.Init(customerAtlas != null ? customerAtlas : foodAtlas, m_image);
		foreach (Order order in m_orders)
		{
			order.Init();
		}
		m_appearTime = prevAppearTime + m_delay;
		m_timeBonus = timeBonus;
		m_state = State.Away;
		m_time = 0;
		m_place = -1;
		m_coinsTaken = false;
		m_servedEffect = null;
	}

	public void Reset()
	{
		m_picture.RecalcRect();
	}

	/// <summary>
	/// Takes the seat: walks there, then waits for its orders.
	/// </summary>
	public void Start(int place, int number, TextureAtlas effectAtlas, HudAnimation servedEffect)
	{
		m_place = place;
		m_number = number;
		m_servedEffect = new HudAnimation(servedEffect);
		m_servedEffect.Init(effectAtlas);
		m_state = State.Coming;
		m_time = 0;
	}

	/// <summary>
	/// The seat's rect, where dishes are dropped for this customer.
	/// </summary>
	public void SetSeat(ScreenRect seat)
	{
		m_rect = seat;
	}

	public void Tick(float delta)
	{
		m_time += delta;
		switch (m_state)
		{
			case State.Queue:
				// Leaves without a seat when it has waited in the queue past its patience.
				if (m_time >= GetPatience())
					m_state = State.Away;
				break;

			case State.Coming:
				if (m_time >= GetWalkTime())
				{
					m_state = State.Waiting;
					m_time = 0;
					ElementsManager.Instance().RegisterItem(this);
					CustomerManager.Instance().OnCustomerCame(this);
				}
				break;

			case State.Waiting:
				if (m_time >= GetPatience())
					Leave();
				break;

			case State.Leaving:
				if (m_time >= GetWalkTime())
					m_state = State.Away;
				break;
		}

		if (m_servedEffect != null)
			m_servedEffect.Tick(delta);
	}

	public void Draw(Rect rect)
	{
		if (m_state == State.Away)
			return;

		// Fades in while coming and out while leaving; brighter while it can take the carried food.
		Color color = GUI.color;
		float alpha = 1f;
		if (m_state == State.Coming)
			alpha = m_time / GetWalkTime();
		else if (m_state == State.Leaving)
			alpha = 1f - m_time / GetWalkTime();
		float light = m_highLight ? 1.3f : 1f;
		GUI.color = new Color(color.r * light, color.g * light, color.b * light, color.a * Mathf.Clamp01(alpha));
		m_picture.Draw(rect);
		GUI.color = color;

		if (m_servedEffect != null)
			m_servedEffect.Draw(rect);
		if (Event.current.type == EventType.Repaint)
			m_highLight = false;
	}

	public override bool CanReceiveItem(ActiveItem item)
	{
		FoodItem food = item as FoodItem;
		return m_state == State.Waiting && food != null && !food.IsSpoiled() && FindOrder(food.GetObject()) != null;
	}

	public override void ReceiveItem(ActiveItem item)
	{
		FoodItem food = item as FoodItem;
		Order order = FindOrder(food.GetObject());
		order.Satisfy();
		food.Remove();
		SingletonGameObject<TutorialManager>.Instance().OnDropItem();

		CustomerManager.Instance().OnDishServed(order.GetObject().GetKey(), IsSatisfied());
		if (IsSatisfied())
		{
			m_servedEffect.Play();
			Leave();
		}
	}

	private Order FindOrder(BaseObject dish)
	{
		foreach (Order order in m_orders)
		{
			if (!order.IsSatisfied() && order.GetObject() == dish)
				return order;
		}
		return null;
	}

	/// <summary>
	/// Leaves the seat, paying at it for what was served.
	/// </summary>
	private void Leave()
	{
		ElementsManager.Instance().DeregisterItem(this);
		CustomerManager.Instance().CustomerLeave(IsSatisfied());

		if (IsHalfSatisfied())
		{
			int bill = 0;
			foreach (Order order in m_orders)
			{
				if (order.IsSatisfied())
					bill += order.GetObject().GetPrice();
			}
			int tips = IsSatisfied() ? Mathf.FloorToInt(bill * m_tipRate * GetProgress()) : 0;
			CustomerManager.Instance().GiveCoins(m_place, bill, tips);
		}

		m_state = State.Leaving;
		m_time = 0;
	}

	private float GetPatience()
	{
		return m_patience + m_timeBonus;
	}

	private float GetWalkTime()
	{
		return 1f / CustomerManager.Instance().GetMovingSpeed();
	}

	public State GetState() { return m_state; }
	public void SetState(State state) { m_state = state; m_time = 0; }
	public float GetAppearTime() { return m_appearTime; }

	/// <summary>
	/// Seconds from its coming until it has left at the latest.
	/// </summary>
	public float GetExitTime()
	{
		return GetWalkTime() + GetPatience() + GetWalkTime();
	}

	public int GetPlace() { return m_place; }
	public int GetNumber() { return m_number; }
	public Order[] GetOrders() { return m_orders; }

	public bool IsSatisfied()
	{
		foreach (Order order in m_orders)
		{
			if (!order.IsSatisfied())
				return false;
		}
		return true;
	}

	/// <summary>
	/// At least one order served.
	/// </summary>
	public bool IsHalfSatisfied()
	{
		foreach (Order order in m_orders)
		{
			if (order.IsSatisfied())
				return true;
		}
		return false;
	}

	public bool CoinsTaken() { return m_coinsTaken; }
	public void TakeMoney() { m_coinsTaken = true; }

	/// <summary>
	/// Patience left while waiting, 1 to 0.
	/// </summary>
	public float GetProgress()
	{
		return m_state == State.Waiting ? Mathf.Clamp01(1f - m_time / GetPatience()) : 0f;
	}
}
