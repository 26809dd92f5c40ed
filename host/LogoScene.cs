using UnityEngine;

// Builds the first scene: LogoMenu shows the logos from StreamingAssets/Logos, then loads the
// frontend.
public static class LogoScene
{
    public static void Build()
    {
        LogoMenu logos = new GameObject("LogoMenu").AddComponent<LogoMenu>();
        // Each logo fades in, shows, fades out (seconds); a tap after the minimum skips to its
        // fade-out.
        EngineHost.SetField(logos, "m_appearTime", 0.4f);
        EngineHost.SetField(logos, "m_showTime", 1.5f);
        EngineHost.SetField(logos, "m_hideTime", 0.4f);
        EngineHost.SetField(logos, "m_minShowTime", 0.5f);
        // LogoMenu.Start makes the Profile, which with a saved player loads its achievements and
        // tutorials through the AchievementManager and the TutorialManager (which takes the
        // frontend atlas): those managers live on across scenes from here.
        FrontendScene.Managers();
    }
}
