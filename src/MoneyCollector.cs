using System.Collections.Generic;

/// <summary>
/// Keeps the coins lying at the seats. A tap on coins banks them: the round's profit and tips,
/// the flying score and the customer's seat. When the time is over, the coins still lying there
/// are banked the same way.
/// </summary>
public class MoneyCollector
{
	private List<CoinsItem> m_coins = new List<CoinsItem>();

	public void Init()
	{
		m_coins.Clear();
	}

	public void Tick(float delta)
	{
		if (ProgressManager.Instance().IsGameEnded())
		{
			while (m_coins.Count > 0)
			{
				OnCoinsTake(m_coins[0]);
			}
		}
	}

	public void AddCoinsToCollect(CoinsItem coins)
	{
		m_coins.Add(coins);
	}

	public void OnCoinsTake(CoinsItem coins)
	{
		m_coins.Remove(coins);
		ProgressManager.Instance().AddProfit(coins.GetAmount(), coins.GetTips());
		HudManager.Instance().MoneyEffect().Add(coins.GetAmount() + coins.GetTips(), coins.GetCollisionRect().resultPos);
		CustomerManager.Instance().OnCoinsTake(coins.GetPlace());
		coins.DeInit();
	}
}
