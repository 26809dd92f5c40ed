using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameWorld;
using static Tests.PlayLevelTests;

namespace Tests;

using Assert = Xunit.Assert;

// What happens in a round of Italy's first level besides the kitchen, played as a user would:
// the pause menu, achievements earned in play, tutorials, the hint after lost rounds. Achievement
// goals and tutorial messages are scene values: the tests give them as a scene would.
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
        StartLevel(scene: () =>
        {
            AchievementManager scene = Panel<AchievementManager>("AchievementManager");
            void Set(string achievement, string field, object value) { EngineHost.SetField(Field<Achievement>(scene, achievement), field, value); }
            foreach (string a in new[] { "m_allStars", "m_serveAllClients", "m_serveDrink", "m_servePizza", "m_serveClient1", "m_recieveTips", "m_completeGame", "m_buyUpgrades" })
            {
                Set(a, "m_goal", 1);
            }
            Set("m_serveDrink", "m_food", Statistics.Key.st_served_drinks);
            Set("m_serveAllClients", "m_levels", true);
            Set("m_serveClientChain", "m_goal", 2);
            Set("m_recieveCoins1", "m_goal", 30);
            Set("m_recieveTips", "m_money", Statistics.Key.st_money_tips);
        });
        List<Achievement> all = AchievementManager.Instance().GetAchievements();
        Assert.True(InProgress(), Log());

        // A lemonade served: a drink and a customer, announced and saved at once.
        Assert.True(GameWorld.RunUntil(() => Waiting(2)), Log());
        Drag(Lemonade, Seat(2));
        Assert.Equal(new[] { 2, 14 }, Enumerable.Range(0, all.Count).Where(i => all[i].IsAchieved()));
        GameWorld.Frames(1);
        MessageManager messages = MessageManager.Instance();
        Assert.Equal(new[] { all[2].GetDesc(), all[14].GetDesc() }, Field<Queue<string>>(messages, "m_messages").Prepend(Field<string>(messages, "m_current")));
        Assert.Equal("Serve 1 dishes", all[2].GetDesc());
        Assert.True(Saved("Ann_ach_2") == 1 && Saved("Ann_ach_14") == 1 && Saved("Ann_ach_3") == 0);

        // A pizza to the next customer: two served in a row.
        Assert.True(GameWorld.RunUntil(() => Waiting(0)), Log());
        Cook(Dough, Oven);
        Drag(Oven, Seat(0));
        Assert.True(all[3].IsAchieved() && all[13].IsAchieved());

        // The round's end: money and tips earned; two customers lost, no star.
        Assert.True(RoundOver(), Log());
        Assert.True(all[8].IsAchieved() && all[10].IsAchieved());
        Assert.False(all[1].IsAchieved() || all[0].IsAchieved() || all[18].IsAchieved());

        // The level won and banked: the next round's start finds it completed; no upgrade bought.
        Press(HudPanel(), "m_continueButton");
        Press(HudPanel(), "m_playButton");
        Assert.True(InProgress(), Log());
        Assert.True(all[18].IsAchieved() && !all[11].IsAchieved());
        Assert.Equal(7, all.Count(a => a.IsAchieved()));
        Assert.Equal(7, Profile.Instance().Players().GetScoops());
        Assert.Equal(7, Enumerable.Range(0, all.Count).Count(i => Saved("Ann_ach_" + i) == 1));
        Clean();
    }

    // Two tutorial messages as a scene gives them: a tap hint at the start of level 1 that pauses
    // the game, and one from taking food out of a box until it goes back.
    static void Tutorials()
    {
        TutorialItem Item(int number, TutorialMessage.Type start, TutorialMessage.Type end, bool pause, string text)
        {
            TutorialItem item = EngineHost.Entries<TutorialItem>(1)[0];
            EngineHost.SetField(item, "m_number", number);
            EngineHost.SetField(item, "m_startEvent", start);
            EngineHost.SetField(item, "m_endEvent", end);
            EngineHost.SetField(item, "m_failEvent", TutorialMessage.Type.Default);
            EngineHost.SetField(item, "m_pauseGame", pause);
            EngineHost.SetField(Field<Label>(item, "m_textLabel"), "m_textID", text);
            EngineHost.SetField(item, "m_tapPosition", new Rect(0.4f, 0.4f, 0.2f, 0.2f));
            return item;
        }
        EngineHost.SetField(new GameObject("TutorialManager").AddComponent<TutorialManager>(), "m_tutorialMessages", new[]
        {
            Item(0, TutorialMessage.Type.OnStartGame, TutorialMessage.Type.Default, true, "tut_welcome"),
            Item(1, TutorialMessage.Type.OnSpawn, TutorialMessage.Type.OnItemReturn, false, "tut_serve"),
        });
    }

    [Fact]
    public void TutorialsStartOnTheirEventsAndAreDoneOnce()
    {
        string save = StartLevel(scene: Tutorials);
        // The start hint shows and holds the round before its start card ends.
        GameWorld.Frames(30);
        TutorialMessage hint = TutorialManager.Instance().GetCurrentTutorial();
        Assert.Equal(0, hint.GetNumber());
        Assert.Equal("tut_welcome", Field<Label>(hint, "m_textLabel").GetText());
        Assert.True(Time.timeScale == 0 && !ProgressManager.Instance().IsGameInProgress());

        // A tap on it: it closes two seconds later, the round goes on, it is kept as done.
        GameWorld.Tap(hint.GetTapRect());
        Assert.True(InProgress(), Log());
        Assert.False(TutorialManager.Instance().Active());
        Assert.Equal(1, Saved("Ann_tutorial_0"));

        // Food out of a box starts the second; going back, it is done.
        Input.SetTouches(Finger(Lemonade, TouchPhase.Began));
        EngineHost.Frame(GameWorld.Step);
        Assert.Equal(1, TutorialManager.Instance().GetCurrentTutorial().GetNumber());
        Assert.Equal(1, Time.timeScale);
        GameWorld.Frames(2);
        Assert.False(TutorialManager.Instance().Active());
        Assert.Equal(1, Saved("Ann_tutorial_1"));
        Clean();

        // The game quit and started again on its save: neither shows again.
        EngineHost.SendApplicationQuit();
        StartLevel(scene: Tutorials, save: save);
        Assert.True(InProgress(), Log());
        Input.SetTouches(Finger(Lemonade, TouchPhase.Began));
        GameWorld.Frames(3);
        Assert.False(TutorialManager.Instance().Active());
        Clean();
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
