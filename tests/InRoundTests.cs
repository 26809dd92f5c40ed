using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameWorld;
using static Tests.PlayLevelTests;

namespace Tests;

using Assert = Xunit.Assert;

// What happens in a round besides the kitchen, played as a user would: the pause menu,
// achievements earned in play, the tutorial, the hint after lost rounds. Achievement goals and
// tutorial hints are the host's scene values.
public class InRoundTests
{
    static FrontendPanel HudPanel() { return HudManager.Instance().GetCurrentPanel(); }

    static bool RoundOver() { return GameWorld.RunUntil(() => HudPanel() is ResultMenu, 1500); }

    static Statistics Stats() { return Profile.Instance().ProfStatistics().GetStatistics(); }

    static int Saved(string key) { return Singleton<BinaryStorage>.Instance().GetInt(key); }

    [Fact]
    public void ThePauseMenuStopsTheRoundAndLeadsOnFromIt()
    {
        StartLevel();
        Assert.True(InProgress(), Log());
        AudioSource music = GameManager.Instance().audio;
        Assert.True(music.isPlaying);

        // Escape with a lemonade in hand: it goes back, time and music stop, the menu opens.
        Input.SetTouches(Finger(Lemonade, TouchPhase.Began));
        EngineHost.Frame(GameWorld.Step);
        Assert.True(ElementsManager.Instance().IsCarryingItem());
        Input.SetTouches(Finger(Seat(2), TouchPhase.Moved));
        GameWorld.Escape();
        PauseMenu pause = Assert.IsType<PauseMenu>(HudPanel());
        Assert.False(ElementsManager.Instance().IsCarryingItem());
        Assert.False(music.isPlaying);
        float time = ProgressManager.Instance().GetCurrentTime();

        // Options and help open over the round and come back to the pause menu.
        Press(pause, "m_optionsButton");
        Press(Assert.IsType<OptionsMenu>(HudPanel()), "m_backButton");
        Assert.Same(pause, HudPanel());
        Press(pause, "m_helpButton");
        Press(Assert.IsType<HelpMenu>(HudPanel()), "m_backButton");
        Assert.Same(pause, HudPanel());
        Assert.Equal(time, ProgressManager.Instance().GetCurrentTime());

        // Resume: on from where it was; the clock's button pauses again.
        Press(pause, "m_resumeButton");
        Assert.Null(HudPanel());
        Assert.True(music.isPlaying);
        GameWorld.Frames(10);
        Assert.True(ProgressManager.Instance().GetCurrentTime() > time);
        Press(Field<Clock>(HudManager.Instance(), "m_clock"), "m_pauseButton");
        Assert.Same(pause, HudPanel());

        // Retry: the round ends and the level starts again.
        CurrentSession first = GameManager.Instance().GetCurrentSession();
        Press(pause, "m_restartButton");
        Assert.True(InProgress(), Log());
        Assert.NotSame(first, GameManager.Instance().GetCurrentSession());
        Assert.True(ProgressManager.Instance().GetCurrentTime() < 1 && Time.timeScale == 1);
        Assert.True(GameWorld.RunUntil(() => Waiting(2)), Log());
        Drag(Lemonade, Seat(2));

        // The device pauses the application (and comes back): the round is paused the same way.
        EngineHost.SendApplicationPause(true);
        EngineHost.SendApplicationPause(false);
        GameWorld.Frames(3);
        Assert.Same(pause, HudPanel());
        Assert.True(MainManager.Instance().IsPause() && Time.timeScale == 0 && !music.isPlaying);

        // Quit: the round ends (its customer served counts) and the main menu shows.
        Press(pause, "m_mainMenuButton");
        Assert.Equal(1, Stats()[Statistics.Key.st_clients_served]);
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend" && FrontendManager.Instance().CurrentMenu == FrontendManager.Menu.MainMenu, 60), Log());
        Assert.False(MainManager.Instance().IsPause());
        Clean();
    }

    [Fact]
    public void AchievementsAreEarnedInPlayOnceAndKept()
    {
        // Ann one short of the first customers, cocktails, money and tips goals, in the Tropics'
        // second level, whose boxes stand where Italy's lemonade and dough do.
        Vector2 cocktail = Lemonade, iceCream = Dough;
        StartLevel(1, 1, save: SaveWithPlayer(() =>
        {
            List<Achievement> goals = AchievementManager.Instance().GetAchievements();
            Profile.Instance().UnlockFullGame();
            Stats()[Statistics.Key.st_clients_served] = goals[14].GetGoal() - 1;
            Stats()[Statistics.Key.st_served_cocktails] = goals[6].GetGoal() - 1;
            Stats()[Statistics.Key.st_money_earned] = goals[8].GetGoal() - 1;
            Stats()[Statistics.Key.st_money_tips] = goals[10].GetGoal() - 1;
            Profile.Instance().ProfStatistics().Save();
        }));
        List<Achievement> all = AchievementManager.Instance().GetAchievements();
        Assert.True(InProgress(), Log());

        // An ice cream to the second customer: the customers goal, announced and saved at once.
        Assert.True(GameWorld.RunUntil(() => Waiting(0)), Log());
        Drag(iceCream, Seat(0));
        Assert.Equal(new[] { 14 }, Enumerable.Range(0, all.Count).Where(i => all[i].IsAchieved()));
        GameWorld.Frames(1);
        Assert.Equal(all[14].GetDesc(), Field<string>(MessageManager.Instance(), "m_current"));
        Assert.Equal("Serve 50 customers", all[14].GetDesc());
        Assert.True(Saved("Ann_ach_14") == 1 && Saved("Ann_ach_6") == 0);

        // A cocktail: the cocktails goal; as a drink it counts for the drinks too, for no other dish.
        Assert.True(GameWorld.RunUntil(() => Waiting(4)), Log());
        Drag(cocktail, Seat(4));
        Assert.True(all[6].IsAchieved());
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, new[] { 2, 3, 4, 5, 7 }.Select(i => all[i].GetCurrent()));

        // The round's end: money and tips earned.
        Assert.True(RoundOver(), Log());
        Assert.True(all[8].IsAchieved() && all[10].IsAchieved());
        Assert.False(all[9].IsAchieved() || all[17].IsAchieved());

        // The next round's start: the four kept, none earned again.
        Press(HudPanel(), "m_retryButton");
        Assert.True(InProgress(), Log());
        Assert.Equal(4, all.Count(a => a.IsAchieved()));
        Assert.Equal(4, Profile.Instance().Players().GetScoops());
        Assert.Equal(4, Enumerable.Range(0, all.Count).Count(i => Saved("Ann_ach_" + i) == 1));
        Clean();
    }

    static TutorialMessage Hint() { return TutorialManager.Instance().GetCurrentTutorial(); }

    // The first customer's hint: its step now showing, and a tap on that step's rect.
    static int Step() { return Field<int>(Hint(), "m_currentMessage"); }

    static void TapStep()
    {
        GameWorld.Tap(Field<List<TutorialItem>>(Hint(), "m_tutorialMessages")[Step()].GetTapRect());
    }

    [Fact]
    public void ANewPlayersFirstLevelWalksThroughTheTutorialOnce()
    {
        // The play menu's hint shows for a new player until a tap: then the one on Play.
        string save = SaveWithPlayer(tutorial: false);
        StartOn(save);
        Press(Panel<MainMenu>("MainScreen"), "m_playButton");
        Assert.Equal(4, Hint().GetNumber());
        StartLevel(save: save);
        Assert.Equal(1, Saved("Ann_tutorial_4"));

        // The start hint holds the round before its start card ends; a tap closes it 2 s later.
        GameWorld.Frames(30);
        Assert.Equal(0, Hint().GetNumber());
        Assert.Equal(Util.Translate("tut_start"), Field<Label>(Hint(), "m_textLabel").GetText());
        Assert.True(Time.timeScale == 0 && !ProgressManager.Instance().IsGameInProgress());
        GameWorld.Tap(Hint().GetTapRect());
        Assert.True(InProgress(), Log());
        Assert.Equal(1, Saved("Ann_tutorial_0"));

        // The first customer: the steps pause the round until a tap, then walk the order.
        Assert.True(GameWorld.RunUntil(() => TutorialManager.Instance().Active()), Log());
        Assert.Equal(1, Hint().GetNumber());
        Assert.True(Waiting(2) && Step() == 0 && Time.timeScale == 0);
        TapStep();
        Assert.Equal(1, Step());
        // Only the lemonade box takes a touch; let go away from the customer, it goes back.
        Input.SetTouches(Finger(Dough, TouchPhase.Began));
        GameWorld.Frames(2);
        Assert.False(ElementsManager.Instance().IsCarryingItem());
        Drag(Lemonade, Table);
        Assert.Equal(1, Step());
        Drag(Lemonade, Seat(2));
        Assert.Equal(3, Step());
        Assert.True(At(2).IsSatisfied() && Time.timeScale == 0);
        for (int step = 3; step < 7; step++)
        {
            TapStep();
            Assert.Equal(step + 1, Step());
        }
        // The coins, taken, then the last word.
        Assert.Equal(1, Time.timeScale);
        GameWorld.Frames(2);
        TapAt(Seat(2));
        Assert.True(ProgressManager.Instance().GetProfit() > 0);
        Assert.Equal(8, Step());
        TapStep();
        Assert.False(TutorialManager.Instance().Active());
        Assert.Equal(1, Saved("Ann_tutorial_1"));
        Clean();

        // A retry, or the game started again on its save: none shows again.
        GameWorld.Escape();
        Press(HudPanel(), "m_restartButton");
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => Waiting(2)), Log());
        Assert.False(TutorialManager.Instance().Active());
        EngineHost.SendApplicationQuit();
        StartLevel(save: save);
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => Waiting(2)), Log());
        Assert.False(TutorialManager.Instance().Active());

        // A second player sees them; with kitchen upgrade 0 the first customer's coin steps are left out.
        Profile.Instance().Players().SetCurrentPlayer(1);
        Profile.Instance().CreatePlayer("Bob", 0, false);
        EngineHost.SendApplicationQuit();
        StartLevel(save: save);
        Profile.Instance().Upgrades().SetKitchenUpgrade(0, true);
        GameWorld.Frames(30);
        Assert.Equal(0, Hint().GetNumber());
        GameWorld.Tap(Hint().GetTapRect());
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => TutorialManager.Instance().Active()), Log());
        TapStep();
        GameWorld.Frames(1);
        Drag(Lemonade, Seat(2));
        for (int step = 3; step < 7; step++)
        {
            TapStep();
        }
        Assert.False(TutorialManager.Instance().Active());
        Assert.Equal(1, Saved("Bob_tutorial_1"));
        Clean();
    }

    [Fact]
    public void FoodReadyDuringTheFirstCustomersStepsStillLetsTheRoundEnd()
    {
        // A new player's pizza in the oven before the first customer comes.
        StartLevel(save: SaveWithPlayer(tutorial: false));
        GameWorld.Frames(30);
        GameWorld.Tap(Hint().GetTapRect());
        Assert.True(InProgress(), Log());
        Drag(Dough, Oven);

        // Its food-ready hint takes the place of the steps; taking the pizza ends it.
        Assert.True(GameWorld.RunUntil(() => TutorialManager.Instance().Active()), Log());
        TapStep();
        Assert.True(GameWorld.RunUntil(() => Hint()?.GetNumber() == 2), Log());
        Drag(Oven, Table);
        Assert.Null(Hint());

        // The round ends on its result; the unfinished steps show again on a retry.
        Assert.True(RoundOver(), Log());
        Clean();
        Press(HudPanel(), "m_retryButton");
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => TutorialManager.Instance().Active()), Log());
        Assert.True(Hint().GetNumber() == 1 && Step() == 0);
    }

    [Fact]
    public void TwoLostRoundsInARowShowTheBuyUpgradesHintOnce()
    {
        StartLevel();
        SystemMessageManager dialog = SystemMessageManager.Instance();
        Assert.True(RoundOver(), Log());
        Assert.False(dialog.IsActive());
        Press(HudPanel(), "m_retryButton");

        Assert.True(RoundOver(), Log());
        Assert.Equal(2, Stats()[Statistics.Key.st_cur_max_loose_chain]);
        Assert.True(dialog.IsActive());
        Assert.Equal("Buy upgrades to serve customers faster.", Field<Label>(dialog, "m_textLabel").GetText());
        Press(dialog, "m_okButton");
        Assert.False(dialog.IsActive());
        GameWorld.Frames(10);
        Press(HudPanel(), "m_retryButton");

        Assert.True(RoundOver(), Log());
        Assert.Equal(3, Stats()[Statistics.Key.st_cur_max_loose_chain]);
        Assert.False(dialog.IsActive());
        Clean();
    }
}
