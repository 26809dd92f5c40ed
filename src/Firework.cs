/*
 * Plays copies of one template animation at several screen positions, each starting after its own
 * delay in m_startTime. Init clones the template once per position and sizes each copy. Play
 * resets the clock and starts every copy. Tick advances only the copies whose delay has passed and
 * clears m_active once none is waiting or playing. Draw shows only the started copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Firework
{
	public void Init()
	{
		this.m_animationAtlas.Init();
		this.m_animations = new List<HudAnimation>(this.m_positions.Length);
		foreach (Vector2 position in this.m_positions)
		{
			// Each position gets its own copy of the template, so the copies run independently.
			HudAnimation hudAnimation = new HudAnimation(this.m_animation);
			hudAnimation.Init(this.m_animationAtlas);
			// The position is converted to screen space with zero size, then given the animation's
			// own width and height.
			Rect rect = Util.ConvertToScreen(position, Vector2.zero);
			rect.width = hudAnimation.GetRect().width;
			rect.height = hudAnimation.GetRect().height;
			hudAnimation.SetRect(rect);
			this.m_animations.Add(hudAnimation);
		}
	}

	public void DeInit()
	{
		// After DeInit, Init must run again before Play, Tick or Draw.
		this.m_animations.Clear();
		this.m_animations = null;
	}

	public void Play()
	{
		this.m_currentTime = 0f;
		this.m_active = true;
		foreach (HudAnimation hudAnimation in this.m_animations)
		{
			// Each copy is started here but is not advanced until its delay in Tick has passed.
			hudAnimation.Play();
		}
	}

	public void Tick(float delta)
	{
		if (this.m_active)
		{
			this.m_currentTime += delta;
			this.m_active = false;
			for (int i = 0; i < this.m_animations.Count; i++)
			{
				// m_startTime must have at least as many entries as m_positions. The effect stays
				// active while any animation is yet to start or still playing.
				if (this.m_startTime[i] >= this.m_currentTime)
				{
					this.m_active = true;
				}
				else if (this.m_animations[i].IsPlaying())
				{
					this.m_animations[i].Tick(delta);
					this.m_active = true;
				}
			}
		}
	}

	public void Draw()
	{
		if (this.m_active)
		{
			for (int i = 0; i < this.m_animations.Count; i++)
			{
				// The strict comparison matches Tick, so a copy is first drawn on the same tick in
				// which it starts advancing.
				if (this.m_startTime[i] < this.m_currentTime)
				{
					this.m_animations[i].Draw();
				}
			}
		}
	}

	[SerializeField]
	private HudAnimation m_animation;

	[SerializeField]
	private TextureAtlas m_animationAtlas;

	[SerializeField]
	private Vector2[] m_positions;

	[SerializeField]
	private float[] m_startTime;

	private List<HudAnimation> m_animations;

	private float m_currentTime;

	private bool m_active;
}
