using System;
using UnityEngine;

/// <summary>
/// One achievement: a goal, a value that grows towards it and a description from TextHelper.
/// Subclasses give the value and check it when the round starts, runs or ends; reaching the goal
/// marks it achieved once and raises EventAchieved.
/// </summary>
[Serializable]
public class Achievement
{
	public event Action<Achievement> EventAchieved;

	[SerializeField]
	protected int m_goal = 1;
	// Text key; a "{0}" in the text is replaced by the goal.
	[SerializeField]
	protected string m_descKey = string.Empty;

	// The running round whose served clients and food it follows, from Follow to EndGame.
	protected CurrentSession m_session;

	private bool m_achieved;
	private string m_desc;

	public void Init()
	{
		OnLanguageChange();
	}

	public void DeInit()
	{
		Release();
	}

	// By default the value is checked when a round starts and when it ends.
	public virtual void StartGame()
	{
		Check();
	}

	// The round has merged its tally into the profile by now, so it is let go first.
	public void EndGame()
	{
		Release();
		Check();
	}

	public void OnLanguageChange()
	{
		m_desc = Util.Translate(m_descKey).Replace("{0}", m_goal.ToString());
	}

	public bool IsAchieved()
	{
		return m_achieved;
	}

	public void SetAchieved(bool achieved)
	{
		m_achieved = achieved;
	}

	public string GetDesc()
	{
		return m_desc;
	}

	public int GetGoal()
	{
		return m_goal;
	}

	/// <summary>
	/// The value towards the goal, never past it; an achieved one shows its goal.
	/// </summary>
	public int GetCurrent()
	{
		return m_achieved ? m_goal : Mathf.Min(GetValue(), m_goal);
	}

	protected virtual int GetValue()
	{
		return 0;
	}

	/// <summary>
	/// Marks the achievement once the value reaches the goal.
	/// </summary>
	protected void Check(int value)
	{
		if (!m_achieved && value >= m_goal)
		{
			m_achieved = true;
			if (EventAchieved != null)
			{
				EventAchieved(this);
			}
		}
	}

	protected void Check()
	{
		Check(GetValue());
	}

	/// <summary>
	/// The statistics saved in the profile.
	/// </summary>
	protected static Statistics ProfileStats()
	{
		return SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics();
	}

	/// <summary>
	/// The running round's tally, not yet merged into the profile; null outside a round.
	/// </summary>
	private static CurrentSession Session()
	{
		return GameManager.IsAlive() ? GameManager.Instance().GetCurrentSession() : null;
	}

	/// <summary>
	/// A saved statistic plus what the followed round has added to it while that round still runs
	/// (the round merges its tally into the profile when it ends).
	/// </summary>
	protected int Stat(Statistics.Key key)
	{
		int value = ProfileStats()[key];
		if (m_session != null && m_session == Session())
		{
			value += m_session.GetStatistics()[key];
		}
		return value;
	}

	/// <summary>
	/// How many of count levels from first are finished (above 1, see LevelProgress), or
	/// finished with the star goal.
	/// </summary>
	protected static int CountLevels(int first, int count, bool star)
	{
		LevelProgress progress = SingletonGameObject<Profile>.Instance().Progress();
		int levels = 0;
		for (int i = first; i < first + count; ++i)
		{
			if (star ? progress.IsComplitedWithStar(i) : progress.GetLevelResult(i) > 1)
			{
				levels++;
			}
		}
		return levels;
	}

	/// <summary>
	/// Follows the running round's served clients and food until EndGame or DeInit.
	/// </summary>
	protected void Follow()
	{
		Release();
		m_session = Session();
		if (m_session != null)
		{
			m_session.EventServedClient += OnServedClient;
			m_session.EventServedFood += OnServedFood;
		}
	}

	protected virtual void OnServedClient(int served)
	{
	}

	protected virtual void OnServedFood(Statistics.Key key)
	{
	}

	private void Release()
	{
		if (m_session != null)
		{
			m_session.EventServedClient -= OnServedClient;
			m_session.EventServedFood -= OnServedFood;
			m_session = null;
		}
	}
}
