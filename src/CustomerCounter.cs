/*
 * Shows the profit as a "$ " label and the number of unserved customers in digit images. Tick
 * refreshes both texts from ProgressManager and CustomerManager. Draw paints the count first, then
 * the money background and label over it.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomerCounter
{
	public void Init(TextureAtlas atlas)
	{
		this.m_moneyBackground.Init(atlas);
		this.m_moneyCounter.Init();
		this.m_customerCounter.Init(atlas);
	}

	public void DeInit()
	{
		this.m_customerCounter.DeInit();
	}

	public void Tick()
	{
		this.m_moneyCounter.SetText("$ " + Singleton<ProgressManager>.Instance().GetProfit());
		int unservedCustomersCount = CustomerManager.Instance().GetUnservedCustomersCount();
		// StrokedFont rebuilds its digit list only when the text changes, so setting it every tick
		// costs little while the count is steady.
		this.m_customerCounter.SetText(unservedCustomersCount.ToString());
	}

	public void Draw()
	{
		this.m_customerCounter.Draw();
		this.m_moneyBackground.Draw();
		this.m_moneyCounter.Draw();
	}

	[SerializeField]
	private SimpleImage m_moneyBackground;

	[SerializeField]
	private Label m_moneyCounter;

	[SerializeField]
	private StrokedFont m_customerCounter;
}
