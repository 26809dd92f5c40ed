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

	private bool m_achieved;
	private string m_desc;

	public virtual void Init()
	{
		OnLanguageChange();
	}

	public virtual void DeInit()
	{
	}

	// By default the value is checked when a round starts and when it ends.
	public virtual void StartGame()
	{
		Check();
	}

	public virtual void EndGame()
	{
		Check();
	}

	public virtual void OnLanguageChange()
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
	protected static CurrentSession Session()
	{
		return GameManager.IsAlive() ? GameManager.Instance().GetCurrentSession() : null;
	}

	/// <summary>
	/// A saved statistic plus what the given round has added to it while that round still runs
	/// (the round merges its tally into the profile when it ends).
	/// </summary>
	protected static int Stat(Statistics.Key key, CurrentSession session)
	{
		int value = ProfileStats()[key];
		if (session != null && session == Session())
		{
			value += session.GetStatistics()[key];
		}
		return value;
	}
}
