using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// The location intros (cutscenes 1-4) before a location's first level, and the game over
// (cutscene 5) after the last minigame.
public class CutsceneTests
{
    static void Press(DynamicButton button)
    {
        Rect rect = new Rect(800, 450, 200, 100);
        EngineHost.GetField<ButtonArea>(button, "m_buttonArea").SetAreaRect(rect);
        GameWorld.Tap(rect);
        GameWorld.Frames(1);
    }

    static string Log()
    {
        return string.Join("\n", EngineHost.Exceptions) + GameWorld.Output;
    }

    [Fact]
    public void ALocationsFirstLevelPlaysItsIntroThenTheRound()
    {
        List<string> built = new List<string>();
        Action<string> onBuilt = built.Add;
        SceneBuilders.SceneBuilt += onBuilt;
        try
        {
            for (int location = 1; location <= 4; location++)
            {
                // A player (full game) with the locations before this one and their minigames done.
                string save = GameWorld.Fresh();
                EngineHost.LoadScene("Frontend");
                Profile.Instance().Players().SetCurrentPlayer(0);
                Profile.Instance().CreatePlayer("Ann", 1, false);
                Profile.Instance().UnlockFullGame();
                for (int i = 0; i < location * 15; i++)
                {
                    Profile.Instance().Progress().UnlockNextLevelWithStar();
                }
                Profile.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played] = (1 << location) - 1;
                Profile.Instance().ProfStatistics().Save();
                Profile.Instance().Save();
                GameWorld.Fresh(save);
                EngineHost.LoadScene(SceneBuilders.FirstScene);
                Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend", 30), Log());
                GameWorld.Frames(20);

                // The play menu opens on this location's first level and loads its cutscene, unplayed.
                built.Clear();
                Press(EngineHost.GetField<DynamicButton>(UnityEngine.Object.FindObjectOfType<MainMenu>(), "m_playButton"));
                Assert.Equal(new[] { "cs_0" + location }, built);
                Assert.Equal(location, MainManager.Instance().GetCurrentLocation());
                Assert.False(CutsceneManager.Instance().IsActive());

                // Play: the cutscene plays over the frontend, then the round loads.
                Press(EngineHost.GetField<DynamicButton>(UnityEngine.Object.FindObjectOfType<PlayMenu>(), "m_playButton"));
                Assert.True(CutsceneManager.Instance().IsActive());
                GameWorld.Frames(250);
                Assert.Equal("Frontend", EngineHost.LoadedScene);
                Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "MainGame", 100), Log());
                Assert.Null(GameObject.Find("Cutscene"));
                Assert.True(GameWorld.RunUntil(() => ProgressManager.Instance().IsGameInProgress(), 120), Log());
                Assert.True(Profile.Instance().Progress().IsLevelPlayed(location * 15));
                Assert.Equal(new[] { "cs_0" + location, "MainGame" }, built);
                Assert.Empty(EngineHost.Exceptions);
            }
        }
        finally
        {
            SceneBuilders.SceneBuilt -= onBuilt;
        }
    }

    [Fact]
    public void WhenTheGameOverCutsceneEndsTheGamesMusicResumes()
    {
        // Up to cutscene 5 playing after the last minigame's continue.
        new MiniGameTests().TheLastMinigamePlaysTheGameOverCutsceneOnceAndEndsTheGame();
        AudioSource music = GameManager.Instance().audio;
        Assert.False(music.isPlaying);
        Assert.True(GameWorld.RunUntil(() => !CutsceneManager.Instance().IsActive(), 400), Log());
        Assert.Null(GameObject.Find("Cutscene"));
        Assert.True(music.isPlaying);
        Assert.True(HudManager.Instance().IsPlayMenu());
        Assert.Empty(EngineHost.Exceptions);
    }
}
