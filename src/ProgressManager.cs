using UnityEngine;

/// <summary>
/// The round's clock and money. StartGame shows the plate's start card; when it ends the round
/// runs for the level time. Then the round stops, the plate shows the time-out card, and when that
/// ends the game is over and the result screen opens.
/// </summary>
public class ProgressManager : Singleton<ProgressManager>
{
	private int m_profit;
	private int m_tips;
	private int m_goal;
	private int m_starGoal;
	private float m_levelTime;
	private float m_currentTime;
	private bool m_inProgress;
	private bool m_ended;
	private bool m_timeOutCardEnded;
	private Animation3dTo2d m_plate;

	public int GetProfit() { return m_profit; }
	public int GetTips() { return m_tips; }
	public int GetGoal() { return m_goal; }
	public int GetStarGoal() { return m_starGoal; }
	public float GetLevelTime() { return m_levelTime; }
	public float GetCurrentTime() { return m_currentTime; }
	public bool IsGameInProgress() { return m_inProgress; }

	/// <summary>
	/// The level time is over (until the next round starts).
	/// </summary>
	public bool IsGameEnded() { return m_ended; }

	public bool IsGoalAchieved() { return m_profit >= m_goal; }
	public bool IsStarGoalAchieved() { return m_profit >= m_starGoal; }
	public Animation3dTo2d GetPlate() { return m_plate; }

	public void SetGoal(int coinGoal, int coinStarGoal)
	{
		m_goal = coinGoal;
		m_starGoal = coinStarGoal;
	}

	public void SetLevelTime(float seconds)
	{
		m_levelTime = seconds;
	}

	public void SetGameInProgress(bool inProgress)
	{
		m_inProgress = inProgress;
	}

	public void StartGame()
	{
		m_profit = 0;
		m_tips = 0;
		m_currentTime = 0;
		m_inProgress = false;
		m_ended = false;
		m_timeOutCardEnded = false;

		m_plate = GameObject.Find("Plate").GetComponent<Animation3dTo2d>();
		m_plate.Init();
		PlayCard(true, OnStartCardEnded);
	}

	/// <summary>
	/// Plays the plate's start or time-out card, then calls ended.
	/// </summary>
	private void PlayCard(bool start, Animation3dTo2d.Delegate ended)
	{
		m_plate.AnimationEnded = ended;
		m_plate.Play(start);
	}

	private void OnStartCardEnded()
	{
		m_inProgress = true;
	}

	/// <summary>
	/// Adds taken coins; the bar's goal and star effects play when the profit first reaches them.
	/// </summary>
	public void AddProfit(int profit, int tips = 0)
	{
		bool goal = IsGoalAchieved();
		bool starGoal = IsStarGoalAchieved();

		m_profit += profit + tips;
		m_tips += tips;

		if (!goal && IsGoalAchieved())
			HudManager.Instance().ProgressBar().OnGoalAchived();
		if (!starGoal && IsStarGoalAchieved())
			HudManager.Instance().ProgressBar().OnStarGoalAchived();
	}

	public void Tick()
	{
		m_plate.Tick();

		// The game ends a frame after the card, so the money collector, which ticks first, has
		// banked the coins still lying at the seats.
		if (m_timeOutCardEnded)
		{
			m_timeOutCardEnded = false;
			GameManager.Instance().OnGameEnd();
			HudManager.Instance().ShowResultScreen();
		}

		if (!m_inProgress)
			return;

		m_currentTime += Time.deltaTime;
		if (m_currentTime >= m_levelTime)
		{
			m_currentTime = m_levelTime;
			m_inProgress = false;
			m_ended = true;
			HudManager.Instance().OnGameEnd(IsGoalAchieved());
			PlayCard(false, OnTimeOutCardEnded);
		}
	}

	private void OnTimeOutCardEnded()
	{
		m_timeOutCardEnded = true;
	}

	public void GraphicReset()
	{
		m_plate.Init();
	}

	public void OnLanguageChange()
	{
		m_plate.RetranslateLines();
	}
}
