using UnityEngine;

/// <summary>
/// Builds what a round puts on the game screen: the level's kitchen, the minigame, the coins.
/// </summary>
public class SceneHelper : SingletonGameObject<SceneHelper>
{
	static SceneHelper()
	{
		sm_dontDestoyOnLoad = false;
	}

	// Size of the coins a customer leaves, in screen fractions, and their atlas entry.
	[SerializeField] private Vector2 m_coinsSize = new Vector2(0.06f, 0.08f);
	[SerializeField] private string m_coinsImage = "coins";

	private CommonSettings m_commonSettings;

	public void SetLevelConfig(LevelSettings levelSettings, CommonSettings commonSettings)
	{
		m_commonSettings = commonSettings;
	}

	public void CreateLevel()
	{
		m_commonSettings.CreateKitchen();
	}

	public void CreateMiniGame(MiniGameConfig config, CommonSettings commonSettings)
	{
		m_commonSettings = commonSettings;
		MiniGameManager.Instance().Create(config);
	}

	/// <summary>
	/// position: the coins' centre in screen fractions.
	/// </summary>
	public void CreateCoins(Vector2 position, int amount, int tips, int place)
	{
		CoinsItem coins = new CoinsItem(position, m_coinsSize, m_coinsImage, m_commonSettings.GetAtlas(), amount, tips, place);
		GameManager.Instance().AddCoinsToCollect(coins);
	}

	/// <summary>
	/// The location's food of that id.
	/// </summary>
	public BaseObject GetObject(string id)
	{
		return m_commonSettings.GetObject(id);
	}
}
