using System;
using UnityEngine;

/// <summary>
/// Serve a number of one dish (or of all drinks), counted over every round.
/// </summary>
[Serializable]
public class ServeFoodAchievement : Achievement
{
	[SerializeField]
	private Statistics.Key m_food = Statistics.Key.st_served_pizza;

	private CurrentSession m_session;

	public ServeFoodAchievement()
	{
		m_goal = 100;
		m_descKey = "ach_serve_food";
	}

	public override void StartGame()
	{
		Release();
		m_session = Session();
		if (m_session != null)
		{
			m_session.EventServedFood += OnServedFood;
		}
	}

	public override void EndGame()
	{
		// The round has merged its tally into the profile by now.
		Release();
		Check();
	}

	public override void DeInit()
	{
		Release();
	}

	protected override int GetValue()
	{
		return Stat(m_food, m_session);
	}

	private void OnServedFood(Statistics.Key key)
	{
		Check();
	}

	private void Release()
	{
		if (m_session != null)
		{
			m_session.EventServedFood -= OnServedFood;
			m_session = null;
		}
	}
}
