using System;
using UnityEngine;

/// <summary>
/// The minigame's HUD: the coin piles, the coins earned, the seconds left and a pause button.
/// </summary>
[Serializable]
public class MiniGameHud
{
	[SerializeField]
	private DynamicButton m_pauseButton;

	[SerializeField]
	private SimpleImage m_moneyBackground;

	[SerializeField]
	private Label m_moneyCounter;

	[SerializeField]
	private Label m_timeCounter;

	public void Init(TextureAtlas atlas)
	{
		m_pauseButton.Init(atlas, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
		m_moneyBackground.Init(atlas);
		m_moneyCounter.Init();
		m_timeCounter.Init();
	}

	public void Tick(float delta)
	{
		ProgressManager progressManager = Singleton<ProgressManager>.Instance();
		m_moneyCounter.SetText("$ " + progressManager.GetProfit());
		// Whole seconds left, never below 0.
		m_timeCounter.SetText(Mathf.FloorToInt(Mathf.Max(0f, progressManager.GetLevelTime() - progressManager.GetCurrentTime())).ToString());

		if (m_pauseButton.Tick(delta))
		{
			HudManager.Instance().PauseButtonPressed(true);
		}
	}

	public void Draw()
	{
		DrawPaused();
		m_pauseButton.Draw();
	}

	/// <summary>
	/// Drawn under an open panel: everything but the pause button.
	/// </summary>
	public void DrawPaused()
	{
		MiniGameManager.Instance().Draw();
		m_moneyBackground.Draw();
		m_moneyCounter.Draw();
		m_timeCounter.Draw();
	}
}
