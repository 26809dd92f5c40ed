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

	public ServeFoodAchievement()
	{
		m_goal = 100;
		m_descKey = "ach_serve_food";
	}

	public override void StartGame()
	{
		Follow();
	}

	protected override void OnServedFood(Statistics.Key key)
	{
		Check();
	}

	protected override int GetValue()
	{
		return Stat(m_food);
	}
}
