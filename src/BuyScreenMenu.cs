/*
 * Shows the shop: a back button, one buy button per product, price labels, coin sprites and the
 * player's current money. Init converts the configured coin rectangles to screen space once and
 * finds the CoinsEffect object by name; Draw reuses those rectangles every frame. Tick sends the
 * back button to the upgrade screen or the main menu, depending on whether a game is running or
 * where the player came from. It starts a store purchase when a buy button is pressed, and
 * refreshes the money label whenever the profile's amount no longer matches its text.
 */
using UnityEngine;

public class BuyScreenMenu : FrontendPanel
{
    [System.Serializable]
    private class ShopItem
    {
        [SerializeField]
        private int     m_count;
        [SerializeField]
        public Label    m_label;

        public void Init()
        {
            m_label.Init();
            m_label.SetText("$ " + m_count.ToString());
        }
    }

    [SerializeField]
    private DynamicButton   m_backButton;
    [SerializeField]
    private DynamicButton[] m_buyButtons;
    [SerializeField]
    private Label           m_moneyLabel;
    [SerializeField]
    private Label           m_moneyCount;
    [SerializeField]
    private Rect[]          m_coinsPosition;
    [SerializeField]
    private ShopItem[]      m_shopItemLabel;

    CoinsEffect             m_coins;
    Rect[]                  m_coinsRects;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);
        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_backButton.Init(atlas, source);
        foreach (DynamicButton button in m_buyButtons)
        {            
            button.Init(atlas, source);
        }

        m_moneyLabel.Init();
        m_moneyCount.Init();

        // m_coinsRects runs parallel to m_coinsPosition, so Draw can index both with the same i.
        m_coinsRects = new Rect[m_coinsPosition.Length];
        for (int i = 0; i < m_coinsPosition.Length; ++i)
        {
            m_coinsRects[i] = Util.ConvertToScreen( new Vector2(m_coinsPosition[i].x, m_coinsPosition[i].y), 
                                                    new Vector2(m_coinsPosition[i].width, m_coinsPosition[i].height));
        }

        foreach (ShopItem item in m_shopItemLabel)
        {
            item.Init();
        }

        // Needs a scene object named "Coins" carrying a CoinsEffect component. GameObject.Find
        // returns null if it is missing, and the GetComponent call would then throw.
        m_coins = GameObject.Find("Coins").GetComponent<CoinsEffect>();
    }
    public void DeInit()
    {
        m_coins = null;
    }

    public override void Show()
    {
        m_backButton.SetState(false);
        m_moneyCount.SetText("$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney().ToString());
    }
    public override void Draw()
    {
        base.Draw();
        m_backButton.Draw();
        foreach (DynamicButton button in m_buyButtons)
        {
            button.Draw();
        }

        foreach (ShopItem item in m_shopItemLabel)
        {
            item.m_label.Draw();
        }

        for (int i = 0; i < m_coinsPosition.Length; ++i)
        {
            m_coins.Draw(m_coinsRects[i]);
        }
        m_moneyCount.Draw();
        m_moneyLabel.Draw();
    }
    public override FrontendManager.Action Tick(float delta)
    {
        // Back leads to the upgrade screen while a GameManager exists or when the shop was opened
        // from the upgrade screen; otherwise it leads to the main menu.
        if (m_backButton.Tick(delta))
        {
            if (SingletonGameObject<GameManager>.IsAlive())
            {
                return FrontendManager.Action.UpgradeScreen;
            }
            else if (SingletonGameObject<FrontendManager>.Instance().PreviousMenu == FrontendManager.Menu.UpgradeScreen)
            {
                return FrontendManager.Action.UpgradeScreen;
            }

            return FrontendManager.Action.MainMenu;
        }

        for (int i = 0; i < m_buyButtons.Length; ++i)
        {
            if (m_buyButtons[i].Tick(delta))
            {
                // The button index i is passed as the product index, so the order of m_buyButtons
                // must match the store's product order. StartWait is called before the purchase
                // request.
                SingletonGameObject<SystemMessageManager>.Instance().StartWait();
                Singleton<StoreManager>.Instance().BuyProduct(i);
            }
        }

        // The purchase call returns nothing to this panel. The money text is therefore compared
        // with the profile every frame and rewritten only when it differs.
        if (m_moneyCount.GetText() != "$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney().ToString())
        {
            m_moneyCount.SetText("$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney().ToString());
        }

        return FrontendManager.Action.Default;
    }
}
