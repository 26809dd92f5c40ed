using UnityEngine;

/// <summary>
/// One of the five seats: where its customer is drawn (customerRect) and where dishes are dropped
/// for it (placeRect), both centre and size in screen fractions.
/// </summary>
public class CustomerPlace
{
	private ScreenRect m_customerRect;
	private ScreenRect m_placeRect;
	private Customer m_customer;

	public CustomerPlace(Rect customerRect, Rect placeRect)
	{
		Reset(customerRect, placeRect);
	}

	public void Reset(Rect customerRect, Rect placeRect)
	{
		m_customerRect = new ScreenRect(customerRect);
		m_customerRect.ConvertToScreen();
		m_placeRect = new ScreenRect(placeRect);
		m_placeRect.ConvertToScreen();
		if (m_customer != null)
		{
			m_customer.SetSeat(m_placeRect);
		}
	}

	public void SetCustomer(Customer customer)
	{
		m_customer = customer;
		customer.SetSeat(m_placeRect);
	}

	public void RemoveCustomer()
	{
		m_customer = null;
	}

	public ScreenRect GetScreenRect()
	{
		return m_customerRect;
	}
}
