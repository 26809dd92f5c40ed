using UnityEngine;
using Xunit;
using static GameWorld;

namespace Tests;

using Assert = Xunit.Assert;

// A location's minigame from the play menu's minigame button: coins tapped, the time run out, the
// result screen counting up, then continue; after the last one, the game over (cutscene 5).
public class MiniGameTests
{
    // A player with `levels` levels done, the frontend, then the play menu's minigame button
    // (the active one when the play menu selected the minigame itself); back when the round runs.
    static void StartMiniGame(int levels, bool selected)
    {
        StartOn(SaveWithPlayer(() =>
        {
            for (int i = 0; i < levels; i++)
            {
                Profile.Instance().Progress().UnlockNextLevelWithStar();
            }
            // The counter stops at the last level; all done means that one finished too.
            if (levels == CLevel.ENDGAME)
            {
                Field<System.Collections.Generic.List<int>>(Profile.Instance().Progress(), "m_progress")[levels - 1] = 4;
                Profile.Instance().Progress().Save();
            }
        }));
        Press(Panel<MainMenu>("MainScreen"), "m_playButton");
        PlayTable table = Field<PlayTable[]>(Panel<PlayMenu>("PlayScreen"), "m_table")[MainManager.Instance().GetCurrentLocation()];
        Press(selected ? table.GetActiveMinigameButton() : table.GetMinigameButton());
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "MainGame", 10), Log());
        Assert.True(MainManager.Instance().IsMiniGame() && GameManager.Instance().IsMiniGameLoaded());
        Assert.True(GameWorld.RunUntil(() => ProgressManager.Instance().IsGameInProgress(), 120), Log());
    }

    // Pile i of Levels/<env>/MiniGame: (0.15 + 0.3 column, 0.3 + 0.3 row), 0.1 x 0.15 of the screen.
    static void TapPile(int i)
    {
        GameWorld.Tap(new Rect((0.15f + 0.3f * (i % 3)) * Screen.width, (0.3f + 0.3f * (i / 3)) * Screen.height, 0.1f * Screen.width, 0.15f * Screen.height));
    }

    static MiniGameResultScreen Result()
    {
        return HudManager.Instance().GetCurrentPanel() as MiniGameResultScreen;
    }

    [Fact]
    public void ItalysMinigameEarnsTappedCoinsAndContinuesToTheTropics()
    {
        StartMiniGame(15, true);
        Assert.Equal(0, MainManager.Instance().GetCurrentLocation());
        Assert.Equal(30f, ProgressManager.Instance().GetLevelTime());
        TapPile(0);
        TapPile(4);
        // A taken pile is gone until its respawn time, so a second tap earns nothing.
        TapPile(0);
        Assert.Equal(20, ProgressManager.Instance().GetProfit());
        Label money = Field<Label>(HudManager.Instance().GetMiniGameHud(), "m_moneyCounter");
        Assert.Equal("$ 20", money.GetText());
        GameWorld.Frames(60);
        TapPile(0);
        Assert.Equal(30, ProgressManager.Instance().GetProfit());

        // Time is over: the result screen counts today's earnings and the balance up to 30.
        Assert.True(GameWorld.RunUntil(() => Result() != null, 1000), Log());
        Assert.Equal(30, Profile.Instance().Players().GetMoney());
        GameWorld.Frames(1);
        Assert.Equal("$ 2", Field<Label>(Result(), "m_earnTodayLabel").GetText());
        GameWorld.Frames(20);
        Assert.Equal("$ 30", Field<Label>(Result(), "m_earnTodayLabel").GetText());
        Assert.Equal("$ 30", Field<Label>(Result(), "m_curBalanceLabel").GetText());
        Assert.Equal(1, Profile.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played]);

        Press(Result(), "m_continueButton");
        Assert.True(HudManager.Instance().IsPlayMenu());
        Assert.Equal(1, MainManager.Instance().GetCurrentLocation());
        Assert.Equal(0, MainManager.Instance().GetCurrentLevel());
        Assert.Equal(30, new BinaryStorage().GetInt("money_01"));
        Clean();
    }

    [Fact]
    public void TheLastMinigamePlaysTheGameOverCutsceneOnceAndEndsTheGameThenTheMusicResumes()
    {
        StartMiniGame(CLevel.ENDGAME, false);
        Assert.Equal(4, MainManager.Instance().GetCurrentLocation());
        Assert.True(GameWorld.RunUntil(() => Result() != null, 1000), Log());
        Assert.NotNull(GameObject.Find("Cutscene"));
        Assert.Equal(16, Profile.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played]);

        Press(Result(), "m_continueButton");
        Assert.True(CutsceneManager.Instance().IsActive(), Log());
        Assert.True(Profile.Instance().Progress().GameEnded);
        Assert.Equal(1, Singleton<BinaryStorage>.Instance().GetInt("Ann_game_comleted_"));
        Assert.Equal(4, MainManager.Instance().GetCurrentLocation());

        // When the cutscene ends, the game's music resumes over the play menu.
        AudioSource music = GameManager.Instance().audio;
        Assert.False(music.isPlaying);
        Assert.True(GameWorld.RunUntil(() => !CutsceneManager.Instance().IsActive(), 400), Log());
        Assert.Null(GameObject.Find("Cutscene"));
        Assert.True(music.isPlaying);
        Assert.True(HudManager.Instance().IsPlayMenu());
        Clean();
    }
}
