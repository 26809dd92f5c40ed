using System;

/// <summary>
/// Serve a number of clients, counted over every round.
/// </summary>
[Serializable]
public class ServeClientAchievement : Achievement
{
	public ServeClientAchievement()
	{
		m_goal = 100;
		m_descKey = "ach_serve_client";
	}

	public override void StartGame()
	{
		Follow();
	}

	protected override void OnServedClient(int served)
	{
		Check(served);
	}

	protected override int GetValue()
	{
		return Stat(Statistics.Key.st_clients_served);
	}
}
