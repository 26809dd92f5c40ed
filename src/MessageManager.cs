using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows short messages, such as a won achievement, at the top of the screen one at a time for a
/// few seconds each, in the order they came.
/// </summary>
public class MessageManager : SingletonGameObject<MessageManager>
{
	private const float sm_showTime = 3.0f;

	// Screen fraction of the message line.
	private static Rect sm_frame = new Rect(0.25f, 0.05f, 0.5f, 0.08f);

	private Queue<string> m_messages = new Queue<string>();
	private string m_current;
	private float m_shownAt;
	private Rect m_rect;

	protected override void Init()
	{
		GraphicReset();
	}

	public void AddMessage(string text)
	{
		m_messages.Enqueue(text);
	}

	public void Clear()
	{
		m_messages.Clear();
		m_current = null;
	}

	public void StartGame()
	{
		Clear();
	}

	public void GraphicReset()
	{
		m_rect = Util.ConvertToScreen(sm_frame);
	}

	/// <summary>
	/// The queued texts are in the old language, so they are dropped.
	/// </summary>
	public void OnLanguageChange()
	{
		Clear();
	}

	void Update()
	{
		// Real time, so messages still move on while the game is paused.
		if (m_current != null && Time.realtimeSinceStartup - m_shownAt >= sm_showTime)
		{
			m_current = null;
		}
		if (m_current == null && m_messages.Count > 0)
		{
			m_current = m_messages.Dequeue();
			m_shownAt = Time.realtimeSinceStartup;
		}
	}

	void OnGUI()
	{
		if (m_current != null)
		{
			GUI.depth = 3;
			GUI.Label(m_rect, m_current);
		}
	}
}
