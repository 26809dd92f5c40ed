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

    // Registers its own AudioSource (`audio`) with the SoundManager in Init.
    public static AchievementManager AchievementManager()
    {
        GameObject go = new GameObject("AchievementManager");
        Placeholders.Audio(go);
        return go.AddComponent<AchievementManager>();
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
