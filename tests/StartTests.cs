using System.Collections.Generic;
using UnityEngine;
using Xunit;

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
        AssertClean();
        LogoMenu logos = Object.FindObjectOfType<LogoMenu>();
        Assert.Equal(2, EngineHost.GetField<List<SimpleImage>>(logos, "m_screens").Count);
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend", 30));
        GameWorld.Frames(2);
        Assert.Null(GameObject.Find("Starter"));
        Assert.True(FrontendManager.Instance().IsLoaded());
    }

    private static void AssertClean()
    {
        Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
        Assert.DoesNotContain("Error: ", GameWorld.Output.ToString());
    }

    [Fact]
    public void WithoutSaveTheLogosLeadToThePlayerList()
    {
        GameWorld.Fresh();
        Start();
        Assert.Equal(FrontendManager.Menu.ChangePlayer, FrontendManager.Instance().CurrentMenu);
        AssertClean();
    }

    [Fact]
    public void WithASavedPlayerTheMainMenuOpens()
    {
        string save = GameWorld.Fresh();
        // In the frontend, as the player list and the creation panel do: pick a slot, create, save.
        EngineHost.LoadScene("Frontend");
        GameWorld.Frames(1);
        Profile.Instance().Players().SetCurrentPlayer(0);
        Profile.Instance().CreatePlayer("Ann", 1, false);
        Profile.Instance().Save();

        GameWorld.Fresh(save);
        Start();
        Assert.Equal(FrontendManager.Menu.MainMenu, FrontendManager.Instance().CurrentMenu);
        Assert.Equal("Ann", Profile.Instance().Players().GetPlayerName());
        AssertClean();
    }
}
