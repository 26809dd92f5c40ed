using System;

/// <summary>
/// Buy upgrades: the value is every grade bought in the locations plus the kitchen upgrades owned.
/// </summary>
[Serializable]
public class BuyUpgradesAchievement : Achievement
{
	public BuyUpgradesAchievement()
	{
		m_goal = 10;
		m_descKey = "ach_buy_upgrades";
	}

	protected override int GetValue()
	{
		ProfileUpgrades upgrades = SingletonGameObject<Profile>.Instance().Upgrades();
		int count = 0;
		// The sizes are those of ProfileUpgrades: 5 locations by 8 items, 3 kitchen upgrades.
		for (int location = 0; location < 5; ++location)
		{
			for (int item = 0; item < 8; ++item)
			{
				count += upgrades.GetGrade(location, item);
			}
		}
		for (int i = 0; i < 3; ++i)
		{
			if (upgrades.GetKitchenUpgrade(i))
			{
				count++;
			}
		}
		return count;
	}
}
