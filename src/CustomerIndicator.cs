using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws order bubbles and colour-graded patience bars above waiting customers.
/// </summary>
[Serializable]
public class CustomerIndicator
{
	public void Init()
	{
		TextureAtlas hudAtlas = HudManager.Instance().GetHudAtlas();
		this.m_cloud.Init(hudAtlas);
		this.m_progressBar.Init(hudAtlas);
		this.m_progressBarShadow.Init(hudAtlas);
		this.CalcPositions();
	}

	public void Tick(float delta)
	{
	}

	private void CalcPositions()
	{
		// Five customer places are assumed; m_positions is sized to match.
		for (int i = 0; i < 5; i++)
		{
			Rect customerPosition = CustomerManager.Instance().GetCustomerPosition(i);
			// The cloud position is an anchor fraction of the customer rect, and the cloud keeps
			// its own image size.
			customerPosition.Set(customerPosition.x - this.m_cloud.GetPosition().x * customerPosition.width, customerPosition.y - this.m_cloud.GetPosition().y * customerPosition.height, this.m_cloud.GetRect().width, this.m_cloud.GetRect().height);
			this.m_positions[i] = customerPosition;
		}
	}

	private void ReCalcOrders()
	{
		List<Customer> activeCustomers = CustomerManager.Instance().GetActiveCustomers();
		foreach (Customer customer in activeCustomers)
		{
			if (customer.GetState() != Customer.State.Waiting)
			{
				continue;
			}
			foreach (Order order in customer.GetOrders())
			{
				if (!order.IsSatisfied())
				{
					BaseObject @object = order.GetObject();
					@object.GetBase().GetImage().RecalcRect();
				}
			}
		}
	}

	public void Draw()
	{
		List<Customer> activeCustomers = CustomerManager.Instance().GetActiveCustomers();
		Rect rect = default(Rect);
		Vector2 vector = default(Vector2);
		Color white = Color.white;
		foreach (Customer customer in activeCustomers)
		{
			if (customer.GetState() == Customer.State.Waiting)
			{
				// GetPlace must be in 0-4 to index m_positions.
				Rect rect2 = this.m_positions[customer.GetPlace()];
				this.m_cloud.Draw(rect2);
				float num = this.m_maxWidth * rect2.width;
				Order[] orders = customer.GetOrders();
				vector.Set(rect2.x + this.m_centralPont.x * rect2.width, rect2.y + this.m_centralPont.y * rect2.height);
				float num2 = orders[0].GetObject().GetBase().GetImage().GetRect().width * orders[0].GetObject().GetHudScale();
				float num3 = num2;
				float num4 = this.m_offset;
				for (int i = 1; i < orders.Length; i++)
				{
					num3 += orders[i].GetObject().GetBase().GetImage().GetRect().width * orders[i].GetObject().GetHudScale();
				}
				// When the scaled order images plus gaps are wider than m_maxWidth of the cloud,
				// the gap becomes negative so the images overlap to fit. One order has no gap to
				// shrink.
				if (orders.Length > 1 && num3 + this.m_offset * rect2.width * (float)(orders.Length - 1) > num)
				{
					num4 = -(num3 - num) / (float)(orders.Length - 1);
					num3 = num;
				}
				else
				{
					num4 *= rect2.width;
					num3 += this.m_offset * rect2.width * (float)(orders.Length - 1);
				}
				// Each step moves by half the previous width plus half the current width, so the
				// images sit side by side starting from the left edge of the centred row.
				vector.x -= (num2 + num4 + num3) / 2f;
				for (int j = 0; j < orders.Length; j++)
				{
					vector.x += num2 / 2f;
					num2 = orders[j].GetObject().GetBase().GetImage().GetRect().width * orders[j].GetObject().GetHudScale() + num4;
					vector.x += num2 / 2f;
					if (!orders[j].IsSatisfied())
					{
						orders[j].Draw(vector);
					}
				}
				float progress = customer.GetProgress();
				GUI.BeginGroup(rect2);
				// The group clips the full-size bar image to the progress fraction instead of
				// stretching it.
				rect.Set(this.m_progressBarShadow.GetPosition().x * rect2.width, this.m_progressBarShadow.GetPosition().y * rect2.height, this.m_progressBarShadow.GetSize().x * rect2.width * customer.GetProgress(), this.m_progressBarShadow.GetSize().y * rect2.height);
				GUI.BeginGroup(rect);
				rect.x = 0f;
				rect.y = 0f;
				rect.width = this.m_progressBarShadow.GetSize().x * rect2.width;
				this.m_progressBarShadow.Draw(rect);
				GUI.EndGroup();
				// Bar colour is m_color1 above 0.8. It blends from m_color2 toward m_color1 over
				// 0.5-0.8, from m_color3 toward m_color2 over 0.2-0.5, and from m_color4 toward
				// m_color3 below 0.2. For example, progress 0.65 is halfway between m_color2 and
				// m_color1.
				if (progress > 0.8f)
				{
					white = this.m_color1;
				}
				else if (progress > 0.5f)
				{
					white.r = (this.m_color1.r - this.m_color2.r) * (progress - 0.5f) / 0.3f + this.m_color2.r;
					white.g = (this.m_color1.g - this.m_color2.g) * (progress - 0.5f) / 0.3f + this.m_color2.g;
					white.b = (this.m_color1.b - this.m_color2.b) * (progress - 0.5f) / 0.3f + this.m_color2.b;
				}
				else if (progress > 0.2f)
				{
					white.r = (this.m_color2.r - this.m_color3.r) * (progress - 0.2f) / 0.3f + this.m_color3.r;
					white.g = (this.m_color2.g - this.m_color3.g) * (progress - 0.2f) / 0.3f + this.m_color3.g;
					white.b = (this.m_color2.b - this.m_color3.b) * (progress - 0.2f) / 0.3f + this.m_color3.b;
				}
				else
				{
					white.r = (this.m_color3.r - this.m_color4.r) * progress / 0.2f + this.m_color4.r;
					white.g = (this.m_color3.g - this.m_color4.g) * progress / 0.2f + this.m_color4.g;
					white.b = (this.m_color3.b - this.m_color4.b) * progress / 0.2f + this.m_color4.b;
				}
				Color color = GUI.color;
				GUI.color = white;
				rect.Set(this.m_progressBar.GetPosition().x * rect2.width, this.m_progressBar.GetPosition().y * rect2.height, this.m_progressBar.GetSize().x * rect2.width * customer.GetProgress(), this.m_progressBar.GetSize().y * rect2.height);
				GUI.BeginGroup(rect);
				rect.x = 0f;
				rect.y = 0f;
				rect.width = this.m_progressBar.GetSize().x * rect2.width;
				this.m_progressBar.Draw(rect);
				GUI.color = color;
				GUI.EndGroup();
				GUI.EndGroup();
			}
		}
	}

	[SerializeField]
	private SimpleImage m_cloud;

	[SerializeField]
	private SimpleImage m_progressBar;

	[SerializeField]
	private SimpleImage m_progressBarShadow;

	[SerializeField]
	private float m_offset;

	[SerializeField]
	private float m_maxWidth;

	[SerializeField]
	private Vector2 m_centralPont = new Vector2(0.5f, 0.5f);

	[SerializeField]
	private Color m_color1;

	[SerializeField]
	private Color m_color2;

	[SerializeField]
	private Color m_color3;

	[SerializeField]
	private Color m_color4;

	private Rect[] m_positions = new Rect[5];
}
