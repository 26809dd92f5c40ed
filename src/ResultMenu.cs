using System;
using UnityEngine;

/// <summary>
/// The end of a round: the profit against the goal and the star goal. Continue (or leaving) and
/// Retry first bank the round: the level's result, the profit to the player's money, saved.
/// </summary>
[Serializable]
public class ResultMenu : FrontendPanel
{
	[SerializeField] private Label m_profitLabel;
	[SerializeField] private Label m_goalLabel;
	[SerializeField] private Label m_starGoalLabel;
	[SerializeField] private DynamicButton m_continueButton;
	[SerializeField] private DynamicButton m_retryButton;

	private bool m_banked;

	public override void Init(TextureAtlas atlas)
	{
		base.Init(atlas);
		AudioSource effectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();
		m_profitLabel.Init();
		m_goalLabel.Init();
		m_starGoalLabel.Init();
		m_continueButton.Init(atlas, effectSource);
		m_retryButton.Init(atlas, effectSource);
	}

	public void DeInit()
	{
	}

	public override void Show()
	{
		ProgressManager progress = ProgressManager.Instance();
		m_profitLabel.SetText("$ " + progress.GetProfit());
		m_goalLabel.SetText("$ " + progress.GetGoal());
		m_starGoalLabel.SetText("$ " + progress.GetStarGoal());
		m_banked = false;

		// The round's end has merged its loss chain into the statistics: after two lost rounds
		// in a row the buy-upgrades hint shows (once).
		CrossPromoHelper.OnCheckBuyUpgrades(SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_cur_max_loose_chain]);
	}

	public override FrontendManager.Action Tick(float delta)
	{
		if (m_continueButton.Tick(delta))
		{
			Bank();
			return FrontendManager.Action.PlayMenu;
		}
		if (m_retryButton.Tick(delta))
		{
			Bank();
			return FrontendManager.Action.Retry;
		}
		return FrontendManager.Action.Default;
	}

	public void ResultMenuImitateContinue()
	{
		Bank();
	}

	/// <summary>
	/// Once a round. UpdateProgress opens the next level when the goal was reached (or in relaxed
	/// mode) and saves the profile; the statistics were merged when the game ended.
	/// </summary>
	private void Bank()
	{
		if (m_banked)
			return;
		m_banked = true;

		Profile profile = SingletonGameObject<Profile>.Instance();
		profile.Players().AddMoney(ProgressManager.Instance().GetProfit());
		profile.Progress().UpdateProgress(MainManager.Instance().GetRealLevel());
	}

	public override void Draw()
	{
		base.Draw();
		m_profitLabel.Draw();
		m_goalLabel.Draw();
		m_starGoalLabel.Draw();
		m_continueButton.Draw();
		m_retryButton.Draw();
	}
}
