using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "+$N" that rises and fades where coins were taken.
/// </summary>
[Serializable]
public class FlyingScore
{
	private class Score
	{
		public string m_text;
		public Vector2 m_position;
		public float m_time;
	}

	[SerializeField] private float m_lifeTime = 1f;
	// Rise, in screen heights a second.
	[SerializeField] private float m_speed = 0.1f;
	[SerializeField] private Vector2 m_size = new Vector2(0.1f, 0.05f);

	private List<Score> m_scores = new List<Score>();

	public void Init()
	{
		m_scores.Clear();
	}

	public void DeInit()
	{
		m_scores.Clear();
	}

	/// <summary>
	/// position: where it starts, in pixels from the top left.
	/// </summary>
	public void Add(int amount, Vector2 position)
	{
		Score score = new Score();
		score.m_text = "+$" + amount;
		score.m_position = position;
		m_scores.Add(score);
	}

	public void Tick(float delta)
	{
		foreach (Score score in m_scores)
		{
			score.m_time += delta;
			score.m_position.y -= m_speed * Screen.height * delta;
		}
		m_scores.RemoveAll(s => s.m_time >= m_lifeTime);
	}

	public void Draw()
	{
		Color color = GUI.color;
		Vector2 size = Util.ConvertToScreenVector2(m_size);
		foreach (Score score in m_scores)
		{
			GUI.color = new Color(color.r, color.g, color.b, color.a * (1f - score.m_time / m_lifeTime));
			GUI.Label(new Rect(score.m_position.x - size.x / 2, score.m_position.y - size.y / 2, size.x, size.y), score.m_text);
		}
		GUI.color = color;
	}
}
