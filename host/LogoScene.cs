using UnityEngine;

// Builds the first scene: LogoMenu shows the logos from StreamingAssets/Logos, then loads the
// frontend. Its show times keep their defaults (0), so each logo passes in a frame or two.
public static class LogoScene
{
    public static void Build()
    {
        new GameObject("LogoMenu").AddComponent<LogoMenu>();
        // LogoMenu.Start makes the Profile, which with a saved player loads its achievements and
        // tutorials through the AchievementManager and the TutorialManager (which takes the
        // frontend atlas): those managers live on across scenes from here.
        FrontendScene.Managers();
    }
}
