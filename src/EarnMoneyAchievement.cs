using System;
using UnityEngine;

/// <summary>
/// Reach an amount in one money statistic: all coins earned, tips, or the best earned in a level.
/// </summary>
[Serializable]
public class EarnMoneyAchievement : Achievement
{
	[SerializeField]
	private Statistics.Key m_money = Statistics.Key.st_money_earned;

	public EarnMoneyAchievement()
	{
		m_goal = 1000;
		m_descKey = "ach_earn_money";
	}

	protected override int GetValue()
	{
		return ProfileStats()[m_money];
	}
}
