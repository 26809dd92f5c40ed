using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static GameWorld;

namespace Tests;

// The game has a global Assert class of its own.
using Assert = Xunit.Assert;

// The start through the host's own builders: logos, then the frontend with its first panel.
public class StartTests
{
    private static void Start()
    {
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        EngineHost.Frame(GameWorld.Step);
        Clean();
        Assert.Equal(2, Field<List<SimpleImage>>(Panel<LogoMenu>("LogoMenu"), "m_screens").Count);
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend", 200));
        GameWorld.Frames(2);
        Assert.Null(GameObject.Find("Starter"));
        Assert.True(FrontendManager.Instance().IsLoaded());
    }

    [Fact]
    public void TheLogosLeadToThePlayerListOrToTheSavedPlayersMainMenu()
    {
        GameWorld.Fresh();
        Start();
        Assert.Equal(FrontendManager.Menu.ChangePlayer, FrontendManager.Instance().CurrentMenu);
        Clean();

        // A player made and saved in the frontend, as the player list and the creation panel do.
        GameWorld.Fresh(SaveWithPlayer());
        Start();
        Assert.Equal(FrontendManager.Menu.MainMenu, FrontendManager.Instance().CurrentMenu);
        Assert.Equal("Ann", Profile.Instance().Players().GetPlayerName());
        Clean();
    }

    [Fact]
    public void EachLogoShowsAtFullOpacityForItsShowTimeAndATapSkipsToItsFadeOut()
    {
        GameWorld.Fresh();
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        LogoMenu logos = Panel<LogoMenu>("LogoMenu");
        int Screen() => Field<int>(logos, "m_curScreen");
        float Opacity() => Field<float>(logos, "m_curOpacity");
        float show = Field<float>(logos, "m_showTime");
        int[] full = new int[2];
        while (EngineHost.LoadedScene == SceneBuilders.FirstScene)
        {
            EngineHost.Frame(GameWorld.Step);
            if (Opacity() == 1 && Screen() < 2)
            {
                full[Screen()]++;
            }
        }
        Assert.All(full, frames => Assert.InRange(frames * GameWorld.Step, show, show + 2 * GameWorld.Step));

        // A tap before the minimum show time is passed over; one after it starts the fade-out.
        GameWorld.Fresh();
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        logos = Panel<LogoMenu>("LogoMenu");
        GameWorld.Frames(5);
        GameWorld.Tap(new Rect(500, 300, 10, 10));
        Assert.True(Opacity() < 1 && Field<float>(logos, "m_curTime") < Field<float>(logos, "m_appearTime"));
        GameWorld.Frames(15);
        Assert.Equal(1, Opacity());
        GameWorld.Tap(new Rect(500, 300, 10, 10));
        Assert.True(Opacity() < 1 && Screen() == 0);
        Assert.True(GameWorld.RunUntil(() => Screen() == 1, 15));
        Clean();
    }

    // A package with no logos: the menu still loads. The title image that failed to unpack is not
    // cached, so a later start, on a package that has it, unpacks it.
    [Fact]
    public void WithNoLogosTheMenuLoadsAndAFailedTitleUnpackIsTriedAgain()
    {
        string save = GameWorld.Fresh();
        string assets = SceneBuilders.FindAssets();
        string data = Path.Combine(save, "data");
        void Package(bool logos)
        {
            foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(data, Path.GetRelativePath(assets, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                if (logos || !copy.Contains("Logos"))
                {
                    File.Copy(file, copy, true);
                }
            }
        }
        Package(false);
        StartOn(save, () => EngineHost.DataPath = data);
        Assert.True(FrontendManager.Instance().IsLoaded());
        Assert.Empty(EngineHost.Exceptions);
        string title = Path.Combine(EngineHost.TemporaryCachePath, "Happy_chef_2_inscription_" + TextHelper.Instance().GetLanguage() + ".png");
        Assert.False(File.Exists(title));

        Package(true);
        StartOn(save, () => EngineHost.DataPath = data);
        Assert.True(new FileInfo(title).Length > 0);
        Clean();
    }
}
