/*
 * Drives an analogue HUD clock whose hour hand makes one full turn over the level time and whose
 * minute hand turns twelve times as fast. Init loads the images, takes the pivot from the hour
 * hand's rect and registers the warning sound, and Reset sets the speed for each new level. Tick
 * turns the hands only while the game is in progress, plays the warning sound in the last ten
 * seconds, and passes pause-button presses on to HudManager. Draw rotates both hands around the
 * shared pivot.
 */
using System;
using UnityEngine;

[Serializable]
public class Clock
{
	public void Init(TextureAtlas atlas)
	{
		this.m_clock.Init(atlas);
		this.m_minuteArrow.Init(atlas);
		this.m_hourArrow.Init(atlas);
		this.m_pauseButton.Init(atlas, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
		Rect rect = this.m_hourArrow.GetRect();
		// Both hands rotate around the centre of the hour hand's rect, so the minute hand's image
		// has to be laid out around the same point.
		this.m_centralPoint = new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
		Singleton<SoundManager>.Instance().RegisterSound(this.m_source, false);
	}

	public void DeInit()
	{
		Singleton<SoundManager>.Instance().DeregisterSound(this.m_source, false);
	}

	public void Reset()
	{
		this.m_minuteAngle = 0f;
		this.m_hourAngle = 0f;
		// Hour-hand speed in degrees per second; e.g. a 120-second level gives 3 degrees per
		// second for the hour hand and 36 for the minute hand.
		this.m_rotateSpeed = 360f / Singleton<ProgressManager>.Instance().GetLevelTime();
	}

	public void Tick(float delta)
	{
		ProgressManager progressManager = Singleton<ProgressManager>.Instance();
		if (progressManager.IsGameInProgress())
		{
			this.m_minuteAngle += this.m_rotateSpeed * Time.deltaTime * 12f;
			this.m_hourAngle += this.m_rotateSpeed * Time.deltaTime;
			// Once the hour hand passes a full turn, both hands snap back to zero.
			if (this.m_hourAngle > 360f)
			{
				this.m_hourAngle = 0f;
				this.m_minuteAngle = 0f;
			}
			// The isPlaying check keeps the clip from restarting every frame once fewer than ten
			// seconds remain.
			if (!SingletonGameObject<GameManager>.Instance().IsPaused() && progressManager.GetLevelTime() - progressManager.GetCurrentTime() < 10f && !this.m_source.isPlaying)
			{
				this.m_source.Play();
			}
		}
		// Stops the warning sound as soon as the game leaves the in-progress state, for example at
		// level end.
		if (this.m_source.isPlaying && !progressManager.IsGameInProgress())
		{
			this.m_source.Stop();
		}
		if (this.m_pauseButton.Tick(delta))
		{
			HudManager.Instance().PauseButtonPressed(true);
		}
	}

	public void Draw()
	{
		this.m_pauseButton.Draw();
		this.m_clock.Draw();
		this.m_hourArrow.Draw(this.m_hourArrow.GetRect(), this.m_hourAngle, 1f, this.m_centralPoint, 1f);
		this.m_minuteArrow.Draw(this.m_minuteArrow.GetRect(), this.m_minuteAngle, 1f, this.m_centralPoint, 1f);
	}

	[SerializeField]
	private DynamicButton m_pauseButton;

	[SerializeField]
	private SimpleImage m_clock;

	[SerializeField]
	private SimpleImage m_minuteArrow;

	[SerializeField]
	private SimpleImage m_hourArrow;

	[SerializeField]
	private AudioSource m_source;

	private float m_minuteAngle;

	private float m_hourAngle;

	private float m_rotateSpeed;

	private Vector2 m_centralPoint;
}
