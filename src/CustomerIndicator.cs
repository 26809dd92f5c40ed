/*
 * Draws a cloud over each waiting customer, showing that customer's orders in a row and a patience
 * bar whose colour moves from m_color1 towards m_color4 as progress falls. Init works out one
 * cloud rect for each of five customer places. Draw picks the rect by the customer's place,
 * centres the order images on m_centralPont, and makes the gaps overlap when the row is too wide.
 * It then clips the shadow and the bar to the progress fraction using nested GUI groups. Most
 * layout fields are fractions of the cloud's width or height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CustomerIndicator
{
	public void Init()
	{
		TextureAtlas hudAtlas = HudManager.Instance().GetHudAtlas();
		this.m_cloud.Init(hudAtlas);
		this.m_progressBar.Init(hudAtlas);
		this.m_progressBarShadow.Init(hudAtlas);
		// Cloud rects are cached here from CustomerManager, so customer positions must be known
		// before Init.
		this.CalcPositions();
	}

	public void Tick(float delta)
	{
	}

	private void CalcPositions()
	{
		// Five places fill m_positions; a customer whose place is outside 0 to 4 would index past
		// it in Draw.
		for (int i = 0; i < 5; i++)
		{
			Rect customerPosition = CustomerManager.Instance().GetCustomerPosition(i);
			// The cloud's position is treated as a fraction of the customer rect to shift by; e.g.
			// a customer at x 100 with width 50 and a cloud x of 0.2 gives a cloud x of 90. The
			// cloud keeps its own width and height.
			customerPosition.Set(customerPosition.x - this.m_cloud.GetPosition().x * customerPosition.width, customerPosition.y - this.m_cloud.GetPosition().y * customerPosition.height, this.m_cloud.GetRect().width, this.m_cloud.GetRect().height);
			this.m_positions[i] = customerPosition;
		}
	}

	/// <summary>
	/// Makes each unsatisfied order image of every waiting customer recompute its rect.
	/// </summary>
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
					order.GetObject().GetBase().GetImage().RecalcRect();
				}
			}
		}
	}

	public void Draw()
	{
		List<Customer> activeCustomers = CustomerManager.Instance().GetActiveCustomers();
		Rect rect = default(Rect);
		Vector2 orderPos = default(Vector2);
		Color barColor = Color.white;
		foreach (Customer customer in activeCustomers)
		{
			if (customer.GetState() == Customer.State.Waiting)
			{
				Rect cloudRect = this.m_positions[customer.GetPlace()];
				this.m_cloud.Draw(cloudRect);
				// Widest the order row may be, in pixels: m_maxWidth times the cloud width.
				float maxRowWidth = this.m_maxWidth * cloudRect.width;
				Order[] orders = customer.GetOrders();
				orderPos.Set(cloudRect.x + this.m_centralPont.x * cloudRect.width, cloudRect.y + this.m_centralPont.y * cloudRect.height);
				// orderWidth starts as the first order's scaled width and is reused below as the
				// step between centres.
				float orderWidth = orders[0].GetObject().GetBase().GetImage().GetRect().width * orders[0].GetObject().GetHudScale();
				float rowWidth = orderWidth;
				// gap starts as m_offset, a fraction of the cloud width, and becomes pixels in one
				// branch or a negative overlap in the other.
				float gap = this.m_offset;
				for (int i = 1; i < orders.Length; i++)
				{
					rowWidth += orders[i].GetObject().GetBase().GetImage().GetRect().width * orders[i].GetObject().GetHudScale();
				}
				// When the scaled order images plus gaps are wider than m_maxWidth of the cloud,
				// the gap becomes negative so the images overlap to fit. One order has no gap to
				// shrink.
				if (orders.Length > 1 && rowWidth + this.m_offset * cloudRect.width * (orders.Length - 1) > maxRowWidth)
				{
					// E.g. three orders 120 pixels wide in total with a maxRowWidth of 100 give a
					// gap of -10, so each pair overlaps by 10 pixels and the row is exactly 100
					// wide.
					gap = -(rowWidth - maxRowWidth) / (orders.Length - 1);
					rowWidth = maxRowWidth;
				}
				else
				{
					gap *= cloudRect.width;
					rowWidth += this.m_offset * cloudRect.width * (orders.Length - 1);
				}
				// Each loop step adds half the previous width plus half the current one, with one
				// gap between them. Starting here puts the first centre half its width from the
				// row's left edge, so the row is centred on the cloud point.
				orderPos.x -= (orderWidth + gap + rowWidth) / 2f;
				for (int j = 0; j < orders.Length; j++)
				{
					orderPos.x += orderWidth / 2f;
					orderWidth = orders[j].GetObject().GetBase().GetImage().GetRect().width * orders[j].GetObject().GetHudScale() + gap;
					orderPos.x += orderWidth / 2f;
					// Satisfied orders keep their slot but are not drawn, so the remaining orders
					// do not move.
					if (!orders[j].IsSatisfied())
					{
						orders[j].Draw(orderPos);
					}
				}
				float progress = customer.GetProgress();
				// Later rects are relative to the cloud's top-left corner inside this group.
				GUI.BeginGroup(cloudRect);
				// The group is only progress times the full width, while the image inside is drawn
				// at full width and clipped. The bar therefore looks emptied rather than squashed;
				// e.g. progress 0.5 shows its left half.
				rect.Set(this.m_progressBarShadow.GetPosition().x * cloudRect.width, this.m_progressBarShadow.GetPosition().y * cloudRect.height, this.m_progressBarShadow.GetSize().x * cloudRect.width * customer.GetProgress(), this.m_progressBarShadow.GetSize().y * cloudRect.height);
				GUI.BeginGroup(rect);
				rect.x = 0f;
				rect.y = 0f;
				rect.width = this.m_progressBarShadow.GetSize().x * cloudRect.width;
				this.m_progressBarShadow.Draw(rect);
				GUI.EndGroup();
				// Bands: above 0.8 the colour is m_color1, from 0.5 to 0.8 it blends m_color2 to
				// m_color1, from 0.2 to 0.5 m_color3 to m_color2, and below that m_color4 to
				// m_color3. E.g. 0.65 is halfway between m_color2 and m_color1. Only r, g and b
				// are blended.
				if (progress > 0.8f)
				{
					barColor = this.m_color1;
				}
				else if (progress > 0.5f)
				{
					barColor.r = (this.m_color1.r - this.m_color2.r) * (progress - 0.5f) / 0.3f + this.m_color2.r;
					barColor.g = (this.m_color1.g - this.m_color2.g) * (progress - 0.5f) / 0.3f + this.m_color2.g;
					barColor.b = (this.m_color1.b - this.m_color2.b) * (progress - 0.5f) / 0.3f + this.m_color2.b;
				}
				else if (progress > 0.2f)
				{
					barColor.r = (this.m_color2.r - this.m_color3.r) * (progress - 0.2f) / 0.3f + this.m_color3.r;
					barColor.g = (this.m_color2.g - this.m_color3.g) * (progress - 0.2f) / 0.3f + this.m_color3.g;
					barColor.b = (this.m_color2.b - this.m_color3.b) * (progress - 0.2f) / 0.3f + this.m_color3.b;
				}
				else
				{
					barColor.r = (this.m_color3.r - this.m_color4.r) * progress / 0.2f + this.m_color4.r;
					barColor.g = (this.m_color3.g - this.m_color4.g) * progress / 0.2f + this.m_color4.g;
					barColor.b = (this.m_color3.b - this.m_color4.b) * progress / 0.2f + this.m_color4.b;
				}
				// Saves GUI.color so that the tint covers only the bar and is restored before the
				// groups close.
				Color color = GUI.color;
				GUI.color = barColor;
				rect.Set(this.m_progressBar.GetPosition().x * cloudRect.width, this.m_progressBar.GetPosition().y * cloudRect.height, this.m_progressBar.GetSize().x * cloudRect.width * customer.GetProgress(), this.m_progressBar.GetSize().y * cloudRect.height);
				GUI.BeginGroup(rect);
				rect.x = 0f;
				rect.y = 0f;
				rect.width = this.m_progressBar.GetSize().x * cloudRect.width;
				this.m_progressBar.Draw(rect);
				GUI.color = color;
				GUI.EndGroup();
				// Closes the cloud group; the bar's own group closed just above.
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
