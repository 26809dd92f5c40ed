using System;
using UnityEngine;

/// <summary>
/// A chain without a lost client: clients served in a row within a round, or, with m_levels set,
/// levels in a row in which every client was served.
/// </summary>
[Serializable]
public class ServeClientChainAchievement : Achievement
{
	[SerializeField]
	private bool m_levels = false;

	private int m_chain;
	private int m_lost;
	private int m_best;

	public ServeClientChainAchievement()
	{
		m_goal = 10;
		m_descKey = "ach_client_chain";
	}

	public override void StartGame()
	{
		m_chain = 0;
		m_lost = 0;
		if (!m_levels)
		{
			Follow();
		}
	}

	protected override int GetValue()
	{
		return m_levels ? ProfileStats()[Statistics.Key.st_max_all_clients_served_chain] : m_best;
	}

	protected override void OnServedClient(int served)
	{
		// A client lost since the last one served breaks the chain.
		int lost = m_session.GetStatistics()[Statistics.Key.st_clients_lost];
		if (lost != m_lost)
		{
			m_lost = lost;
			m_chain = 0;
		}
		m_chain++;
		m_best = Mathf.Max(m_best, m_chain);
		Check();
	}
}
