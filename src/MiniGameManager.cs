using UnityEngine;

/// <summary>
/// Runs the minigame: draws the coin piles that the config places, and a tap on a shown pile adds
/// its value to the round's profit and hides it for the respawn time.
/// </summary>
public class MiniGameManager : Singleton<MiniGameManager>
{
	private MiniGameConfig m_config;
	private CoinsEffect m_coins;
	private Rect[] m_rects = new Rect[0];
	// Seconds until each pile shows again; 0 or less means it is shown.
	private float[] m_hidden = new float[0];

	/// <summary>
	/// Called by SceneHelper.CreateMiniGame when the minigame level is built. The piles are drawn
	/// with the scene's "Coins" effect, the one the result screen shows.
	/// </summary>
	public void Create(MiniGameConfig config)
	{
		m_config = config;
		m_coins = GameObject.Find("Coins").GetComponent<CoinsEffect>();
		m_hidden = new float[config.m_coinPositions.Length];
		Reset();
	}

	/// <summary>
	/// Recomputes the piles' screen rects, e.g. after a resolution change.
	/// </summary>
	public void Reset()
	{
		m_rects = new Rect[m_hidden.Length];
		for (int i = 0; i < m_rects.Length; ++i)
		{
			m_rects[i] = Util.ConvertToScreen(m_config.m_coinPositions[i], m_config.m_coinSize);
		}
	}

	public void Tick(float delta)
	{
		if (!ProgressManager.Instance().IsGameInProgress() || MainManager.Instance().IsPause())
		{
			return;
		}

		for (int i = 0; i < m_hidden.Length; ++i)
		{
			m_hidden[i] -= delta;
		}

		foreach (Touch touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Began)
			{
				continue;
			}
			// Touch y is measured from the bottom; GUI rects measure from the top.
			Vector2 pos = new Vector2(touch.position.x, Screen.height - touch.position.y);
			for (int i = 0; i < m_rects.Length; ++i)
			{
				if (m_hidden[i] <= 0 && m_rects[i].Contains(pos))
				{
					m_hidden[i] = m_config.m_respawnTime;
					ProgressManager.Instance().AddProfit(m_config.m_coinValue);
				}
			}
		}
	}

	public void Draw()
	{
		for (int i = 0; i < m_rects.Length; ++i)
		{
			if (m_hidden[i] <= 0)
			{
				m_coins.Draw(m_rects[i]);
			}
		}
	}

	/// <summary>
	/// The round is over: the piles go, so nothing is drawn or taken under the result screen. When
	/// the time ran out (not on a quit), the earnings join the balance that the result screen shows.
	/// </summary>
	public void Clean()
	{
		if (ProgressManager.Instance().IsGameEnded())
		{
			Profile profile = SingletonGameObject<Profile>.Instance();
			profile.Players().AddMoney(ProgressManager.Instance().GetProfit());
			profile.Save();
		}
		m_rects = new Rect[0];
		m_hidden = new float[0];
	}
}
