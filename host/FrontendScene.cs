using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

// Builds the "Frontend" scene: Starter, FrontendManager and the panels that FrontendManager.Load
// finds by name. The panel builders are shared with the "MainGame" scene, which has some of the
// same panels. Positions, texts and tuning keep their defaults; what is set below is only what
// the code needs to run.
public static class FrontendScene
{
    // Avatar pictures Graphics/Frontend/Girl_01..03: one avatar button and picture each.
    public const int AvatarCount = 3;

    public static void Build()
    {
        new GameObject("Starter").AddComponent<Starter>();
        PlayScreen();
        MainScreen();
        AchievementScreen();
        HelpScreen();
        BuyScreen();
        OptionsScreen();
        ChangePlayerScreen();
        CreatePlayerScreen();
        UpgradeScreen();
        ChangeLanguage();
        Credits();
        Coins();
        AndroidListener();
        GooglePlayKeyHolder();
    }

    // The singletons with serialized fields that live on across scenes (DontDestroyOnLoad), made
    // in the first scene.
    public static void Managers()
    {
        // The tutorial reads a tap before the frontend and the round take it: a tap that opens a
        // panel doesn't close that panel's hint, and a hint's rect lets the tap through at once.
        TutorialManager();
        FrontendManager();
        AchievementManager();
    }

    public static FrontendManager FrontendManager()
    {
        GameObject go = new GameObject("FrontendManager");
        FrontendManager manager = go.AddComponent<FrontendManager>();
        // Init parses both atlases; Load plays the main theme and plays effects through the other
        // source; IsLoaded means the background texture was loaded.
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(manager, "m_atlas"));
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(manager, "m_playMenuAtlas"));
        EngineHost.SetField(manager, "m_backgroundPath", "Graphics/Frontend/Background");
        EngineHost.SetField(manager, "m_mainTheme", Placeholders.Audio(go));
        EngineHost.SetField(manager, "m_soundEffects", go.AddComponent<AudioSource>());
        return manager;
    }

    // Registers its own AudioSource (`audio`) with the SoundManager in Init. Each achievement
    // counts what its name says, towards its goal; its text names that ("{0}" is the goal).
    public static AchievementManager AchievementManager()
    {
        GameObject go = new GameObject("AchievementManager");
        Placeholders.Audio(go);
        AchievementManager manager = go.AddComponent<AchievementManager>();
        Achievement(manager, "m_allStars", 15, "ach_all_stars");
        Achievement(manager, "m_serveAllClients", 5, "ach_all_clients", "m_levels", true);
        Achievement(manager, "m_serveDrink", 50, "ach_serve_drinks", "m_food", Statistics.Key.st_served_drinks);
        Achievement(manager, "m_servePizza", 50, "ach_serve_pizza", "m_food", Statistics.Key.st_served_pizza);
        Achievement(manager, "m_serveCoffee", 50, "ach_serve_coffee", "m_food", Statistics.Key.st_served_coffee);
        Achievement(manager, "m_servePancakes", 50, "ach_serve_pancakes", "m_food", Statistics.Key.st_served_pancakes);
        Achievement(manager, "m_serveCocktails", 50, "ach_serve_cocktails", "m_food", Statistics.Key.st_served_cocktails);
        Achievement(manager, "m_serveMeals", 50, "ach_serve_meals", "m_food", Statistics.Key.st_served_big_plate);
        Achievement(manager, "m_recieveCoins1", 1000, "ach_earn_money", "m_money", Statistics.Key.st_money_earned);
        Achievement(manager, "m_recieveCoins2", 5000, "ach_earn_money", "m_money", Statistics.Key.st_money_earned);
        Achievement(manager, "m_recieveCoins3", 20000, "ach_earn_money", "m_money", Statistics.Key.st_money_earned);
        Achievement(manager, "m_recieveTips", 500, "ach_earn_tips", "m_money", Statistics.Key.st_money_tips);
        Achievement(manager, "m_earnMoneyPerLevel", 150, "ach_earn_level", "m_money", Statistics.Key.st_max_earned_per_level);
        Achievement(manager, "m_serveClient1", 50, "ach_serve_client");
        Achievement(manager, "m_serveClient2", 250, "ach_serve_client");
        Achievement(manager, "m_serveClient3", 1000, "ach_serve_client");
        Achievement(manager, "m_serveClientChain", 10, "ach_client_chain");
        Achievement(manager, "m_completeGame", CLevel.ENDGAME, "ach_complete_game");
        Achievement(manager, "m_completeGameWithStars", CLevel.ENDGAME, "ach_complete_game_star");
        Achievement(manager, "m_buyUpgrades", 10, "ach_buy_upgrades");
        return manager;
    }

    private static void Achievement(AchievementManager manager, string name, int goal, string text, string field = null, object value = null)
    {
        Achievement achievement = EngineHost.GetField<Achievement>(manager, name);
        EngineHost.SetField(achievement, "m_goal", goal);
        EngineHost.SetField(achievement, "m_descKey", text);
        if (field != null)
        {
            EngineHost.SetField(achievement, field, value);
        }
    }

    // Tutorial rects, in screen fractions (x, y from the top): the whole screen, the upgrade table's
    // first cell, the HUD's top bar, the customers' row above the kitchen, and where Italy's
    // kitchen data puts the lemonade box and the preparers' row (its items are 0.1 x 0.15 about
    // their centres).
    private static readonly Rect s_screen = new Rect(0, 0, 1, 1);
    private static readonly Rect s_firstUpgrade = new Rect(0.2f, 0.25f, 0.15f, 0.25f);
    private static readonly Rect s_hud = new Rect(0, 0, 1, 0.15f);
    private static readonly Rect s_customers = new Rect(0, 0.15f, 1, 0.45f);
    private static readonly Rect s_lemonadeBox = new Rect(0.03f, 0.805f, 0.1f, 0.15f);
    private static readonly Rect s_preparers = new Rect(0.03f, 0.605f, 0.46f, 0.15f);

    // The hints, each saved as done per player under its number: the round's start and the first
    // customer of Italy's level 1, food that is ready or spoiled, the play and upgrade menus.
    // Consecutive hints closed by a tap have rects apart, so one tap closes one.
    public static TutorialManager TutorialManager()
    {
        TutorialManager manager = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        TutorialMessage.Type tap = TutorialMessage.Type.Default;
        TutorialItem take = Hint(0, tap, TutorialMessage.Type.OnSpawn, "tut_take", s_lemonadeBox);
        EngineHost.SetField(take, "m_arrowPosition", new Rect(0.05f, 0.7f, 0.06f, 0.1f));
        TutorialItem serve = Hint(0, tap, TutorialMessage.Type.OnDropItem, "tut_serve", s_customers);
        // Let go elsewhere, the lemonade goes back: take it again.
        EngineHost.SetField(serve, "m_failEvent", TutorialMessage.Type.OnItemReturn);
        // The composite ends after its 7th step when kitchen upgrade 0 is owned: the coin steps
        // come last.
        CompositeTutorialMessage firstCustomer = Hint<CompositeTutorialMessage>(1, TutorialMessage.Type.OnCustomerCame, tap, null, true, false);
        EngineHost.SetField(firstCustomer, "m_tutorialMessages", new List<TutorialItem>
        {
            Hint(0, TutorialMessage.Type.OnCustomerCame, tap, "tut_customer", s_customers, pause: true),
            take,
            serve,
            Hint(0, tap, tap, "tut_served", s_customers, pause: true),
            Hint(0, tap, tap, "tut_goal", s_hud, pause: true),
            Hint(0, tap, tap, "tut_patience", s_customers, pause: true),
            Hint(0, tap, tap, "tut_star", s_hud, pause: true),
            Hint(0, tap, tap, "tut_coins", s_customers),
            Hint(0, tap, tap, "tut_coins_end", s_hud, pause: true),
        });
        EngineHost.SetField(manager, "m_multiTutorialMessages", new[] { firstCustomer });
        EngineHost.SetField(manager, "m_tutorialMessages", new[]
        {
            Hint(0, TutorialMessage.Type.OnStartGame, tap, "tut_start", s_screen, pause: true),
            Hint(2, TutorialMessage.Type.OnPrepared, TutorialMessage.Type.OnTakeItem, "tut_prepared", s_preparers),
            // Its rect follows the spoiled food.
            Hint(3, TutorialMessage.Type.OnSpoiled, TutorialMessage.Type.OnTakeItem, "tut_spoiled", new Rect()),
            Hint(4, TutorialMessage.Type.OnShowPlayMenu, tap, "tut_play_menu", s_screen, inGame: false),
            Hint(5, TutorialMessage.Type.OnShowUpgradeMenu, TutorialMessage.Type.OnButtonPressed, "tut_upgrade_menu", s_firstUpgrade, inGame: false),
        });
        return manager;
    }

    // A hint that starts on its start event (params 0, 0: Italy's level 1, its first customer, the
    // first level, the first upgrade) and ends on its end event, or on a tap in its rect.
    private static TutorialItem Hint(int number, TutorialMessage.Type start, TutorialMessage.Type end, string text, Rect rect, bool pause = false, bool inGame = true)
    {
        TutorialItem item = Hint<TutorialItem>(number, start, end, text, inGame, pause);
        EngineHost.SetField(item, "m_tapPosition", rect);
        return item;
    }

    private static T Hint<T>(int number, TutorialMessage.Type start, TutorialMessage.Type end, string text, bool inGame, bool pause) where T : TutorialMessage
    {
        T hint = EngineHost.Entries<T>(1)[0];
        EngineHost.SetField(hint, "m_number", number);
        EngineHost.SetField(hint, "m_startEvent", start);
        EngineHost.SetField(hint, "m_endEvent", end);
        EngineHost.SetField(hint, "m_failEvent", TutorialMessage.Type.Default);
        EngineHost.SetField(hint, "m_inGame", inGame);
        EngineHost.SetField(hint, "m_pauseGame", pause);
        EngineHost.SetField(EngineHost.GetField<Label>(hint, "m_textLabel"), "m_textID", text ?? string.Empty);
        return hint;
    }

    public static PlayMenu PlayScreen()
    {
        PlayMenu menu = new GameObject("PlayScreen").AddComponent<PlayMenu>();
        // One table per location (5), indexed by the current location.
        EngineHost.SetField(menu, "m_table", EngineHost.Entries<PlayTable>(5));
        return menu;
    }

    public static MainMenu MainScreen()
    {
        return new GameObject("MainScreen").AddComponent<MainMenu>();
    }

    public static AchievementMenu AchievementScreen()
    {
        return new GameObject("AchieventScreen").AddComponent<AchievementMenu>();
    }

    public static HelpMenu HelpScreen()
    {
        HelpMenu menu = new GameObject("HelpScreen").AddComponent<HelpMenu>();
        // One page per help picture in StreamingAssets/HelpScreens (help_screen_0..2), one
        // picture a page (no second picture rect).
        EngineHost.SetField(menu, "m_tipsCount", 3);
        EngineHost.SetField(menu, "m_positions", EngineHost.Entries<HelpScreenItem.HelpItemPositions>(3));
        return menu;
    }

    public static BuyScreenMenu BuyScreen()
    {
        BuyScreenMenu menu = new GameObject("BuyScreen").AddComponent<BuyScreenMenu>();
        // Button i buys product i: the three consumables (1000 and 5000 coins, 6 scoops).
        EngineHost.SetField(menu, "m_buyButtons", EngineHost.Entries<DynamicButton>(3));
        return menu;
    }

    public static OptionsMenu OptionsScreen()
    {
        OptionsMenu menu = new GameObject("OptionsScreen").AddComponent<OptionsMenu>();
        // Two mode states: 0 normal, 1 relaxed.
        RadioButtons(EngineHost.GetField<RadioButton>(menu, "m_modeButton"), 2);
        return menu;
    }

    public static ChangePlayerMenu ChangePlayerScreen()
    {
        ChangePlayerMenu menu = new GameObject("ChangePlayerScreen").AddComponent<ChangePlayerMenu>();
        // Indexed by each player's avatar.
        EngineHost.SetField(menu, "m_avatars", EngineHost.Entries<SimpleImage>(AvatarCount));
        return menu;
    }

    public static CreatePlayer CreatePlayerScreen()
    {
        CreatePlayer menu = new GameObject("CreatePlayerScreen").AddComponent<CreatePlayer>();
        // One avatar button per avatar; two mode states: 0 normal, 1 relaxed.
        RadioButtons(EngineHost.GetField<RadioButton>(menu, "m_avatarButtons"), AvatarCount);
        RadioButtons(EngineHost.GetField<RadioButton>(menu, "m_modeButtons"), 2);
        // The name field asks its label's font which typed characters it can show.
        Label label = EngineHost.GetField<Label>(EngineHost.GetField<TextArea>(menu, "m_textArea"), "m_textLabel");
        EngineHost.SetField(EngineHost.GetField<HUDFont>(label, "m_font"), "m_fontAsset", Placeholders.Font());
        return menu;
    }

    public static UpgradeMenu UpgradeScreen()
    {
        UpgradeMenu menu = new GameObject("UpgradeScreen").AddComponent<UpgradeMenu>();
        // Init parses both effect atlases; two pages: 0 location upgrades, 1 kitchen upgrades.
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(menu, "m_effectAtlas"));
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(menu, "m_secondEffectAtlas"));
        RadioButtons(EngineHost.GetField<RadioButton>(menu, "m_switchButton"), 2);
        return menu;
    }

    public static ChooseLanguagePanel ChangeLanguage()
    {
        ChooseLanguagePanel menu = new GameObject("ChangeLanguage").AddComponent<ChooseLanguagePanel>();
        // One button per language: en, fr, it, es, de, ru.
        EngineHost.SetField(menu, "m_langButtons", EngineHost.Entries<DynamicButton>(6));
        return menu;
    }

    public static CreditsScreen Credits()
    {
        CreditsScreen menu = new GameObject("Credits").AddComponent<CreditsScreen>();
        // Init reads the credits text; one label per line of it.
        TextAsset xml = Resources.Load("Config/Credits") as TextAsset;
        EngineHost.SetField(menu, "m_xml", xml);
        EngineHost.SetField(menu, "m_staticTextItems", EngineHost.Entries<Label>(Regex.Matches(xml.text, "<word ").Count));
        return menu;
    }

    public static CoinsEffect Coins()
    {
        CoinsEffect coins = new GameObject("Coins").AddComponent<CoinsEffect>();
        // Start parses the effect atlas.
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(coins, "m_effectAtlas"));
        return coins;
    }

    public static AndroidListener AndroidListener()
    {
        return new GameObject("AndroidListener").AddComponent<AndroidListener>();
    }

    public static GooglePlayKeyHolder GooglePlayKeyHolder()
    {
        return new GameObject("GooglePlayKeyHolder").AddComponent<GooglePlayKeyHolder>();
    }

    private static void RadioButtons(RadioButton radio, int states)
    {
        EngineHost.SetField(radio, "m_buttons", EngineHost.Entries<SimpleButton>(states));
    }
}
