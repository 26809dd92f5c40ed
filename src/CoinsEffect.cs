/*
 * Alternates a still coins image with a short animation. While the animation is stopped, Update
 * counts up and replays it every m_timeInterval seconds. Draw shows the animation while it plays
 * and the still image otherwise. Start initialises the atlas before the image and animation that
 * read from it.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinsEffect : MonoBehaviour
{
	public void Start()
	{
		this.m_effectAtlas.Init();
		this.m_animation.Init(this.m_effectAtlas);
		this.m_coinsImage.Init(this.m_effectAtlas);
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		if (this.m_animation.IsPlaying())
		{
			this.m_animation.Tick(deltaTime);
		}
		else
		{
			// The timer runs only while the animation is stopped, so the interval is measured from
			// the end of one play to the start of the next.
			this.m_curtime += Time.deltaTime;
			if (this.m_curtime > this.m_timeInterval)
			{
				this.m_curtime = 0f;
				this.m_animation.Play();
			}
		}
	}

	public void Draw(Rect rect)
	{
		if (this.m_animation.IsPlaying())
		{
			this.m_animation.Draw(rect);
		}
		else
		{
			this.m_coinsImage.Draw(rect);
		}
	}

	/// <summary>
	/// The size comes from the still image even while the animation is showing.
	/// </summary>
	public Vector2 GetSize()
	{
		return this.m_coinsImage.GetOriginalSize();
	}

	[SerializeField]
	private SimpleImage m_coinsImage;

	[SerializeField]
	private TextureAtlas m_effectAtlas;

	[SerializeField]
	private HudAnimation m_animation;

	private float m_curtime;

	[SerializeField]
	private float m_timeInterval = 2f;
}
