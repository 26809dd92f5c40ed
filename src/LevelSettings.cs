using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: its customers in order of arrival and its coin goals.
/// </summary>
public class LevelSettings : MonoBehaviour
{
	[SerializeField] private List<Customer> m_customers;
	[SerializeField] private int m_coinGoal;
	[SerializeField] private int m_coinStarGoal;

	/// <summary>
	/// A new list each call: CustomerManager takes customers off the list it is given.
	/// </summary>
	public List<Customer> GetCustomers()
	{
		return new List<Customer>(m_customers);
	}

	public int GetCoinGoal()
	{
		return m_coinGoal;
	}

	public int GetCoinStarGoal()
	{
		return m_coinStarGoal;
	}
}
