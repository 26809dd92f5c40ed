using System.Collections.Generic;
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
        LogoMenu logos = Panel<LogoMenu>("LogoMenu");
        Assert.Equal(2, Field<List<SimpleImage>>(logos, "m_screens").Count);
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend", 30));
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
}
