/*
 * Runs actions after a delay measured in real time. Schedule forwards to the ScheduleHelper
 * singleton, which stores each action with an absolute deadline. On each Update, the helper first
 * applies a pending removal and then invokes and removes every plan whose deadline has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Schedule
{
    public static void Action(Action act, float timeout)
    {
        SingletonGameObject<ScheduleHelper>.Instance().ScheduleAction(act, timeout);
    }

    public static void RemoveAction(Action act)
    {
        SingletonGameObject<ScheduleHelper>.Instance().RemoveAction(act);
    }
}

public class ScheduleHelper : SingletonGameObject<ScheduleHelper>
{
	class Plan
	{
		public Action m_action;
		/// <summary>
		/// Absolute deadline in realtimeSinceStartup seconds, not the delay.
		/// </summary>
		public float m_timeout;

		public Plan(Action action, float timeout)
		{
			m_action = action;
			m_timeout = timeout;
		}
	}
	List<Plan> m_taskList = new List<Plan>(2);

	/// <summary>
	/// Holds only one pending removal; a second RemoveAction before the next Update replaces the
	/// first.
	/// </summary>
	Action m_actToDelete;

	private float m_timer;

	void Update()
	{
		if (m_actToDelete != null)
		{
			//Удаляем из массива правильный элемент
			Plan planToDel = null;
			foreach (Plan p in m_taskList)
			{
				// Matches by method and target, so a separately created delegate for the same
				// method also matches; only the first matching plan is removed.
				if(p.m_action.Method == m_actToDelete.Method && p.m_action.Target == m_actToDelete.Target)
				{
					planToDel = p;
					break;
				}
			}
			if (planToDel != null)
			{
				m_taskList.Remove(planToDel);
			}

			m_actToDelete = null;
		}

		if (m_taskList.Count > 0)
		{
			int i = 0;
			while (i < m_taskList.Count)
			{
				if (Time.realtimeSinceStartup >= m_taskList[i].m_timeout)
				{
					Action doAct = m_taskList[i].m_action;
					// The plan is removed before it is invoked so that an action which schedules
					// itself adds a fresh plan; i is not advanced because the next plan has
					// shifted into slot i.
					m_taskList.RemoveAt(i);
					doAct();
				}
				else
				{
					i++;
				}
			} 
		}
	}

	public void ScheduleAction(Action act, float timeout)
	{
		// Real time ignores Time.timeScale, so plans still fire while ResolutionHelper sets the
		// scale to 0.1 or 0.
		m_taskList.Add(new Plan(act, Time.realtimeSinceStartup + timeout));
	}

	public void RemoveAction(Action act)
	{
		m_actToDelete = act;
	}

	public bool HaveAction(Action action)
	{
		foreach (Plan p in m_taskList)
		{
			// Unlike the removal in Update, this uses delegate equality.
			if (p.m_action == action)
			{
				return true;
			}
		}
		return false;
	}
}
