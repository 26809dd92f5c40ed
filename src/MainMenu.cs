/*
 * Runs the title screen. Init prepares buttons for the active store and replaces the background
 * with a language-specific logo, unpacked from the application archive into the temporary cache.
 * Show refreshes the player name, money and avatar portrait, and Tick maps button presses to
 * frontend actions or store calls. Show must run before Draw, because the portrait is created
 * there. Init and Draw use matching store checks, so each store-dependent button that is drawn has
 * been initialised.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class MainMenu : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_playButton;
    [SerializeField]
    private DynamicButton m_achievementsButton;
    [SerializeField]
    private DynamicButton m_helpButton;
    [SerializeField]
    private DynamicButton m_optionsButton;
    [SerializeField]
    private DynamicButton m_creditsButton;
    [SerializeField]
    private DynamicButton m_exitButton;
    [SerializeField]
    private DynamicButton m_getCoinsButton;
    [SerializeField]
    private DynamicButton m_changePlayerButton;
    [SerializeField]
    private DynamicButton m_buyFullButton;
    [SerializeField]
    private Label m_playerName;
    [SerializeField]
    private Label m_coinsLabel;
    [SerializeField]
    private SimpleImage m_playerNameBack;
    [SerializeField]
    private Vector2 m_coinsPosition;
    [SerializeField]
    private Vector2 m_coinsSize;
    [SerializeField]
    private DynamicButton m_restoreButton;
    [SerializeField]
    private DynamicButton m_gameCenter;
    [SerializeField]
    private DynamicButton m_gameCircle;
    [SerializeField]
    private Vector2 m_girlPos;
    [SerializeField]
    private Vector2 m_girlSize;

    /// <summary>
    /// Avatar portrait. Show builds it on first use and rebuilds it when the current player's
    /// avatar changes; m_curAvatar records which avatar m_girlImage holds.
    /// </summary>
    private SimpleImage m_girl;
    private int m_curAvatar;
    private Texture2D m_girlImage;
    private CoinsEffect m_coins;
    private Rect m_coinsRect;
    /// <summary>
    /// Real time of the last coin label refresh; since it starts at 0, the first Tick refreshes the
    /// label.
    /// </summary>
    private float m_timeout;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        AudioSource effectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_playButton.Init(atlas, effectSource);
        m_achievementsButton.Init(atlas, effectSource);
        m_helpButton.Init(atlas, effectSource);
        m_optionsButton.Init(atlas, effectSource);
        m_creditsButton.Init(atlas, effectSource);

        // Amazon builds get the GameCircle button; every other store, including none, gets the
        // restore-purchases button.
        if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.AMAZON_STORE)
        {
            m_gameCircle.Init(atlas, effectSource);
        }

        if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.AMAZON_STORE)
        {
            m_restoreButton.Init(atlas, effectSource);
        }

        m_changePlayerButton.Init(atlas, effectSource);

        m_playerName.Init();

        m_girl = null;

        m_playerNameBack.Init(atlas);
        m_coinsLabel.Init();
        m_coinsRect = Util.ConvertToScreen(m_coinsPosition, m_coinsSize);
        // Requires a scene object named Coins that carries a CoinsEffect component.
        m_coins = GameObject.Find("Coins").GetComponent<CoinsEffect>();

        // Purchase buttons exist only when a store is active, and buy-full is also skipped once
        // the full game is owned.
        if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
        {
            if (!SingletonGameObject<Profile>.Instance().IsFullGame())
            {
                m_buyFullButton.Init(atlas, effectSource);
            }
        
            m_getCoinsButton.Init(atlas, effectSource);
        }
        
        // The logo file name includes the current language, so each language is cached separately.
        string fileName = "Happy_chef_2_inscription_" + Singleton<TextHelper>.Instance().GetLanguage() + ".png";
        string filePath = Application.temporaryCachePath + "/";
        
        string unpackPath = Application.dataPath;

        if (!File.Exists(filePath + fileName))
        {
            WWW www = new WWW("jar:file://" + unpackPath + "!/assets/Logos/" + fileName);
            while (!www.isDone) { }
            // On an unpack error Init returns before the background is replaced, so the image set
            // up by the base Init remains.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error unpacking 'jar:file://" + unpackPath + "!/assets/Logos/" + fileName);
                return;
            }
            File.WriteAllBytes(filePath + fileName, www.bytes);
        }

        unpackPath = filePath + fileName;

        // A failed unpack returned above, so the cached file is there.
        FileStream fs = File.OpenRead(unpackPath);

        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);

        Texture2D image = new Texture2D(4, 4);
        image.LoadImage(bytes);

        fs.Close();

        // The size is relative to the default resolution; e.g. a 512 by 256 logo at a 1024 by 768
        // default gives 0.5 by about 0.33.
        Vector2 size = new Vector2(image.width / Util.GetDefaultRes().x, image.height / Util.GetDefaultRes().y);

        m_background.SetSize(size);
        m_background.SetImage(image);
        m_background.ReInit();
    }
    
    public void DeInit()
    {
        if (m_girlImage != null)
        {
            // Releases the loaded portrait texture.
            Resources.UnloadAsset(m_girlImage);
            m_girlImage = null;
        }
    }

    public override void Show()
    {
        m_playerName.SetText(SingletonGameObject<Profile>.Instance().Players().GetPlayerName());
        // Avatar index of the current player. The portrait resource is Girl_0 followed by index +
        // 1, so avatar 0 loads Girl_01.
        int avatar = SingletonGameObject<Profile>.Instance().Players().GetAvatars()[SingletonGameObject<Profile>.Instance().Players().GetCurrentPlayer()];
        m_coinsLabel.SetText("$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney());

        m_playButton.SetState(false);
        m_achievementsButton.SetState(false);
        m_helpButton.SetState(false);
        m_optionsButton.SetState(false);
        m_creditsButton.SetState(false);
        m_exitButton.SetState(false);
        m_getCoinsButton.SetState(false);
        m_restoreButton.SetState(false);

        if (m_girl == null)
        {
            m_girlImage = Resources.Load("Graphics/Frontend/Girl_0" + (avatar + 1)) as Texture2D;
            m_girl = new SimpleImage(m_girlImage, m_girlPos, m_girlSize);
            m_curAvatar = avatar;
        }

        // If the player switched to a different avatar, the old texture is unloaded before the new
        // one is loaded.
        if (avatar != m_curAvatar)
        {
            Resources.UnloadAsset(m_girlImage);
            m_girlImage = Resources.Load("Graphics/Frontend/Girl_0" + (avatar + 1)) as Texture2D;
            m_girl = new SimpleImage(m_girlImage, m_girlPos, m_girlSize);
            m_curAvatar = avatar;
        }

        SingletonGameObject<CrossPromoHelper>.Instance().OnCheckRateUs();
    }

    public override void Draw()
    {
        base.Draw();

        m_girl.Draw();
        m_playButton.Draw();
        m_achievementsButton.Draw();
        m_helpButton.Draw();
        m_optionsButton.Draw();
        m_creditsButton.Draw();

        if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.AMAZON_STORE)
        {
            m_gameCircle.Draw();

        }

        if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.AMAZON_STORE)
        {
            m_restoreButton.Draw();
        }

        if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
        {
            if (!SingletonGameObject<Profile>.Instance().IsFullGame())
            {
                m_buyFullButton.Draw();
            }
        
            m_getCoinsButton.Draw();
        }

        m_playerNameBack.Draw();
        m_changePlayerButton.Draw();
        m_playerName.Draw();
        m_coinsLabel.Draw();

        // The coin effect is drawn in the screen rect that Init derived from m_coinsPosition and
        // m_coinsSize.
        m_coins.Draw(m_coinsRect);
    }

    public override FrontendManager.Action Tick(float delta)
    {
        // Buttons are polled in order, and the first press found returns, so buttons later in this
        // chain are not ticked that frame.
        if (m_playButton.Tick(delta))
        {
            return FrontendManager.Action.PlayMenu;
        }
        else if (m_achievementsButton.Tick(delta))
        {
            return FrontendManager.Action.Achievements;
        }
        else if (m_helpButton.Tick(delta))
        {
            return FrontendManager.Action.Help;
        }
        else if (m_optionsButton.Tick(delta))
        {
            return FrontendManager.Action.Options;
        }
        else if (m_creditsButton.Tick(delta))
        {
            return FrontendManager.Action.Credits;
        }
        else if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.AMAZON_STORE)
        {
            if (m_gameCircle.Tick(delta))
            {
                Singleton<GameCenterManager>.Instance().ShowAcievementsPanel();
            }
        }
        else if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.AMAZON_STORE)
        {
            if (m_restoreButton.Tick(delta))
            {
                SingletonGameObject<SystemMessageManager>.Instance().StartWait();
                Singleton<StoreManager>.Instance().RestorePurchases();
            }
        }

        if (Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE)
        {
            // Get-coins is polled before buy-full; a buy request shows the wait message before
            // contacting the store.
            if (m_getCoinsButton.Tick(delta))
            {
                return FrontendManager.Action.Coins;
            }
            else if (!SingletonGameObject<Profile>.Instance().IsFullGame() && m_buyFullButton.Tick(delta))
            {
                SingletonGameObject<SystemMessageManager>.Instance().StartWait();
                Singleton<StoreManager>.Instance().BuyProduct((int)ProductIDs.FULL_GAME);
            }
        }

        if (m_changePlayerButton.Tick(delta))
        {
            return FrontendManager.Action.ChangePlayer;
        }

        if (!SingletonGameObject<Profile>.Instance().IsFullGame() && m_buyFullButton.Tick(delta))
        {
            SingletonGameObject<SystemMessageManager>.Instance().StartWait();
            Singleton<StoreManager>.Instance().BuyProduct((int)ProductIDs.FULL_GAME);
        }

        // The money label is refreshed at most every 1.5 seconds of real time, so it follows coin
        // changes made elsewhere. realtimeSinceStartup ignores the time scale, so this also runs
        // while the game is paused.
        if (m_timeout + 1.5f <  Time.realtimeSinceStartup)
        {
            m_coinsLabel.SetText("$ " + SingletonGameObject<Profile>.Instance().Players().GetMoney());
            m_timeout = Time.realtimeSinceStartup;
        }
        
        return FrontendManager.Action.Default;
    }
}
