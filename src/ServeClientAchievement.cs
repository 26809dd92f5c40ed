using System;
using UnityEngine;

/// <summary>
/// Serve a number of clients, counted over every round.
/// </summary>
[Serializable]
public class ServeClientAchievement : Achievement
{
	private CurrentSession m_session;

	public ServeClientAchievement()
	{
		m_goal = 100;
		m_descKey = "ach_serve_client";
	}

	public override void StartGame()
	{
		Release();
		m_session = Session();
		if (m_session != null)
		{
			m_session.EventServedClient += Check;
		}
	}

	public override void EndGame()
	{
		Release();
		Check();
	}

	public override void DeInit()
	{
		Release();
	}

	protected override int GetValue()
	{
		return Stat(Statistics.Key.st_clients_served, m_session);
	}

	private void Release()
	{
		if (m_session != null)
		{
			m_session.EventServedClient -= Check;
			m_session = null;
		}
	}
}
