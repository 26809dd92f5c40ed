using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameWorld;

namespace Tests;

using Assert = Xunit.Assert;

// The location intros (cutscenes 1-4) before a location's first level; the game over (cutscene 5)
// is in MiniGameTests, after the last minigame.
public class CutsceneTests
{
    [Fact]
    public void ALocationsFirstLevelPlaysItsIntroThenTheRound()
    {
        const int location = 1;
        List<string> built = new List<string>();
        Action<string> onBuilt = built.Add;
        SceneBuilders.SceneBuilt += onBuilt;
        try
        {
            // A player (full game) with the locations before this one and their minigames done.
            StartOn(SaveWithPlayer(() =>
            {
                Profile.Instance().UnlockFullGame();
                for (int i = 0; i < location * 15; i++)
                {
                    Profile.Instance().Progress().UnlockNextLevelWithStar();
                }
                Profile.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played] = (1 << location) - 1;
                Profile.Instance().ProfStatistics().Save();
            }));

            // The play menu opens on this location's first level and loads its cutscene, unplayed.
            built.Clear();
            Press(Panel<MainMenu>("MainScreen"), "m_playButton");
            Assert.Equal(new[] { "cs_0" + location }, built);
            Assert.Equal(location, MainManager.Instance().GetCurrentLocation());
            Assert.False(CutsceneManager.Instance().IsActive());

            // Play: the cutscene plays over the frontend, then the round loads.
            Press(Panel<PlayMenu>("PlayScreen"), "m_playButton");
            Assert.True(CutsceneManager.Instance().IsActive());
            GameWorld.Frames(250);
            Assert.Equal("Frontend", EngineHost.LoadedScene);
            Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "MainGame", 100), Log());
            Assert.Null(GameObject.Find("Cutscene"));
            Assert.True(GameWorld.RunUntil(() => ProgressManager.Instance().IsGameInProgress(), 120), Log());
            Assert.True(Profile.Instance().Progress().IsLevelPlayed(location * 15));
            Assert.Equal(new[] { "cs_0" + location, "MainGame" }, built);
            Clean();
        }
        finally
        {
            SceneBuilders.SceneBuilt -= onBuilt;
        }
    }
}
