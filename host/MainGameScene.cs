using UnityEngine;

// Builds the "MainGame" scene: the round's managers with what they need to run (GameManager,
// CustomerManager, HudManager), the plate that shows the start and time-out cards, and the panels
// HudManager finds by name (the frontend's builders make the shared ones). Positions (the seats,
// the buttons), texts and tuning keep their defaults.
public static class MainGameScene
{
    public static void Build()
    {
        GameObject game = new GameObject("GameManager");
        game.AddComponent<AudioSource>();
        GameManager gameManager = game.AddComponent<GameManager>();
        // The proto of the objects that show the kitchen items.
        EngineHost.SetField(gameManager, "m_levelItem", new GameObject("LevelItem").AddComponent<LevelItem>());

        GameObject customers = new GameObject("CustomerManager");
        CustomerManager customerManager = customers.AddComponent<CustomerManager>();
        EngineHost.SetField(customerManager, "m_audioSource", customers.AddComponent<AudioSource>());
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(customerManager, "m_effectAtlas"));

        GameObject hud = new GameObject("HudManager");
        HudManager hudManager = hud.AddComponent<HudManager>();
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(hudManager, "m_hudAtlas"));
        EngineHost.SetField(hudManager, "m_soundEffects", hud.AddComponent<AudioSource>());
        EngineHost.SetField(EngineHost.GetField<Clock>(hudManager, "m_clock"), "m_source", hud.AddComponent<AudioSource>());
        IngameProgressBar bar = EngineHost.GetField<IngameProgressBar>(hudManager, "m_progressBar");
        EngineHost.SetField(bar, "m_source", hud.AddComponent<AudioSource>());
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(bar, "m_effectAtlas"));
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(bar, "m_goalEffectAtlas"));

        // The plate: its card animation, its firework sound, and the clip's part (PlateClip).
        GameObject plate = new GameObject("Plate");
        plate.AddComponent<AudioSource>();
        plate.AddComponent<Animation>();
        Animation3dTo2d cards = plate.AddComponent<Animation3dTo2d>();
        Placeholders.Atlas(EngineHost.GetField<TextureAtlas>(EngineHost.GetField<Firework>(cards, "m_firework"), "m_animationAtlas"));
        plate.AddComponent<PlateClip>();

        new GameObject("ResultScreen").AddComponent<ResultMenu>();
        new GameObject("PauseMenu").AddComponent<PauseMenu>();
        new GameObject("MiniGameResultMenu").AddComponent<MiniGameResultScreen>();
        FrontendScene.UpgradeScreen();
        FrontendScene.PlayScreen();
        FrontendScene.HelpScreen();
        FrontendScene.OptionsScreen();
        FrontendScene.ChangeLanguage();
        FrontendScene.BuyScreen();
        FrontendScene.Coins();
    }
}
