using System;
using System.IO;
using UnityEngine;

// The scenes the code loads, each with the builder that makes its objects.
public static class SceneBuilders
{
    // The first scene has no name in the code (the player starts it); the host calls it "Logo".
    public const string FirstScene = "Logo";

    // Told each scene's name as its builder runs (the host prints it).
    public static event Action<string> SceneBuilt;

    public static void RegisterAll()
    {
        Register(FirstScene, LogoScene.Build);
        Register("Frontend", FrontendScene.Build);
        Register("MainGame", MainGameScene.Build);
        for (int n = 0; n <= 5; n++)
        {
            Register("cs_0" + n, CutsceneScene.Build);
        }
    }

    private static void Register(string name, Action builder)
    {
        EngineHost.RegisterScene(name, () =>
        {
            SceneBuilt?.Invoke(name);
            builder();
        });
    }

    // The repo's Assets/ folder: the first one found walking up from the current directory, then
    // from the program's own folder.
    public static string FindAssets()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(Path.Combine(assets, "Resources")))
                {
                    return assets;
                }
            }
        }
        throw new DirectoryNotFoundException("No Assets/Resources folder above " + Directory.GetCurrentDirectory());
    }
}
