/*
 * Shows level profit as a bar with two sections. The first m_border of the width fills up to the
 * goal, and the rest fills from the goal up to the star goal. Init places a mark on the bar and
 * sets up the sound and two effect animations. Tick recomputes the fill fraction and advances the
 * effects, and Draw clips the bar to that fraction and shows each effect once its goal is
 * achieved. OnGoalAchived and OnStarGoalAchived start an effect and play a clip on the shared
 * source.
 */
using System;
using UnityEngine;

[Serializable]
public class IngameProgressBar
{
	public void Init(TextureAtlas atlas)
	{
		this.m_background.Init(atlas);
		this.m_bar.Init(atlas);
		this.m_star.Init(atlas);
		this.m_mark.Init(atlas);
		Rect rect = this.m_mark.GetRect();
		// The mark sits at 1/(1 + coef/100) of the bar width, centred on its own width. E.g. a
		// coef of 50 gives 0.667 of the width.
		rect.x = this.m_bar.GetRect().x + this.m_bar.GetRect().width * (1f / (1f + SingletonGameObject<GameManager>.Instance().GetStarGoalCoef() / 100f)) - rect.width / 2f;
		this.m_mark.SetRect(rect);
		Singleton<SoundManager>.Instance().RegisterSound(this.m_source, false);
		this.m_effectAtlas.Init();
		this.m_goalEffectAtlas.Init();
		this.m_starEffect.Init(this.m_effectAtlas);
		this.m_goalEffect.Init(this.m_goalEffectAtlas);
	}

	public void DeInit()
	{
		Singleton<SoundManager>.Instance().DeregisterSound(this.m_source, false);
	}

	public void Tick(float delta)
	{
		float profit = Singleton<ProgressManager>.Instance().GetProfit();
		float starGoal = Singleton<ProgressManager>.Instance().GetStarGoal();
		float goal = Singleton<ProgressManager>.Instance().GetGoal();
		if (profit < goal)
		{
			// E.g. goal 100, profit 50 and border 0.67 give 0.335.
			this.m_progress = this.m_border * (profit / goal);
		}
		else
		{
			// E.g. goal 100, star goal 150 and profit 125 give 0.5 × 0.33 + 0.67 = 0.835; the
			// clamp below holds any profit past the star goal at 1.
			this.m_progress = (profit - goal) / (starGoal - goal) * (1f - this.m_border) + this.m_border;
		}
		this.m_progress = Mathf.Clamp(this.m_progress, 0f, 1f);
		this.m_starEffect.Tick(delta);
		this.m_goalEffect.Tick(delta);
	}

	public void Draw()
	{
		this.m_background.Draw();
		Rect rect = this.m_bar.GetRect();
		rect.width *= this.m_progress;
		// The group is only as wide as the fill, so the full-width bar drawn inside it is clipped
		// rather than stretched.
		GUI.BeginGroup(rect);
		rect.x = 0f;
		rect.y = 0f;
		rect.width = this.m_bar.GetRect().width;
		this.m_bar.Draw(rect);
		GUI.EndGroup();
		if (Singleton<ProgressManager>.Instance().IsGoalAchieved())
		{
			this.m_goalEffect.Draw();
		}
		if (Singleton<ProgressManager>.Instance().IsStarGoalAchieved())
		{
			this.m_star.Draw();
			this.m_starEffect.Draw();
		}
		this.m_mark.Draw();
	}

	public void OnGoalAchived()
	{
		this.m_goalEffect.Play();
		// Both clips share one source, so starting one cuts off the other if it is still playing.
		this.m_source.clip = this.m_goalSound;
		this.m_source.Play();
	}

	public void OnStarGoalAchived()
	{
		this.m_starEffect.Play();
		this.m_source.clip = this.m_starGoalSound;
		this.m_source.Play();
	}

	[SerializeField]
	private SimpleImage m_background;

	[SerializeField]
	private HudAnimation m_starEffect;

	[SerializeField]
	private HudAnimation m_goalEffect;

	[SerializeField]
	private SimpleImage m_mark;

	[SerializeField]
	private SimpleImage m_bar;

	[SerializeField]
	private SimpleImage m_star;

	[SerializeField]
	private TextureAtlas m_effectAtlas;

	[SerializeField]
	private TextureAtlas m_goalEffectAtlas;

	[SerializeField]
	private AudioClip m_goalSound;

	[SerializeField]
	private AudioClip m_starGoalSound;

	[SerializeField]
	private AudioSource m_source;

	private float m_progress = 1f;

	[SerializeField]
	private float m_border = 0.67f;
}
