using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameWorld;

namespace Tests;

using Assert = Xunit.Assert;

// A level played through the real code, from the play menu to its result, with taps and drags
// where the level data puts the kitchen and where the test, as a scene would, puts the seats.
// InRoundTests plays its rounds with the same helpers.
public class PlayLevelTests
{
    // Italy's kitchen (Levels/Italy/CommonSettings): centres in screen fractions.
    internal static readonly Vector2 Lemonade = new Vector2(0.08f, 0.88f), Dough = new Vector2(0.2f, 0.88f), Pasta = new Vector2(0.32f, 0.88f);
    internal static readonly Vector2 Oven = new Vector2(0.08f, 0.68f), Stove = new Vector2(0.32f, 0.68f), Table = new Vector2(0.64f, 0.68f);

    // Seat i: centre (0.1 + 0.2 i, 0.3), 0.12 x 0.3 of the screen.
    internal static Vector2 Seat(int i) { return new Vector2(0.1f + 0.2f * i, 0.3f); }

    internal static Touch Finger(Vector2 at, TouchPhase phase)
    {
        return new Touch(new Vector2(at.x * Screen.width, (1 - at.y) * Screen.height), phase);
    }

    // Touch, hold over the target while the carried food lifts, release; then a frame without a finger.
    internal static void Drag(Vector2 from, Vector2 to)
    {
        Input.SetTouches(Finger(from, TouchPhase.Began));
        EngineHost.Frame(GameWorld.Step);
        for (int i = 0; i < 8; i++)
        {
            Input.SetTouches(Finger(to, TouchPhase.Moved));
            EngineHost.Frame(GameWorld.Step);
        }
        GameWorld.Frames(2);
    }

    // Raw food onto a preparer, left there for its cook time (3 s).
    internal static void Cook(Vector2 spawner, Vector2 preparer)
    {
        Drag(spawner, preparer);
        Assert.NotNull(Food(preparer));
        GameWorld.Frames(95);
    }

    // The food lying on the kitchen item at that place, if any.
    static FoodItem Food(Vector2 place)
    {
        Vector2 at = new Vector2(place.x * Screen.width, place.y * Screen.height);
        return Field<System.Collections.Generic.List<ActiveItem>>(ElementsManager.Instance(), "m_elements")
            .OfType<FoodItem>().FirstOrDefault(f => f.GetCollisionRect().resultRect.Contains(at));
    }

    internal static void TapAt(Vector2 at)
    {
        GameWorld.Tap(new Rect(at.x * Screen.width, at.y * Screen.height, 0, 0));
        GameWorld.Frames(1);
    }

    internal static Customer At(int seat)
    {
        return CustomerManager.Instance().GetActiveCustomers().FirstOrDefault(c => c.GetPlace() == seat);
    }

    internal static bool Waiting(int seat)
    {
        Customer c = At(seat);
        return c != null && c.GetState() == Customer.State.Waiting;
    }

    static ResultMenu Result()
    {
        return HudManager.Instance().GetCurrentPanel() as ResultMenu;
    }

    // A player (with the full game past Italy; or the one on the given save), the frontend, then a
    // level from the play menu; the seats placed before the round is built. `scene` sets the first
    // scene's values before its objects start. Returns the save folder.
    internal static string StartLevel(int level = 0, int location = 0, Action scene = null, string save = null)
    {
        save = save ?? SaveWithPlayer(() =>
        {
            if (location > 0)
                Profile.Instance().UnlockFullGame();
        });
        StartOn(save, scene);
        Press(Panel<MainMenu>("MainScreen"), "m_playButton");
        Assert.Equal(FrontendManager.Menu.PlayMenu, FrontendManager.Instance().CurrentMenu);
        MainManager.Instance().SetCurrentLocation(location);
        MainManager.Instance().SetCurrentLevel(level);
        Press(Panel<PlayMenu>("PlayScreen"), "m_playButton");
        Assert.True(EngineHost.LoadedScene == "MainGame", "location " + location + Log());

        Rect[] seats = Enumerable.Range(0, 5).Select(i => new Rect(Seat(i).x, Seat(i).y, 0.12f, 0.3f)).ToArray();
        EngineHost.SetField(CustomerManager.Instance(), "m_customerRects", seats);
        EngineHost.SetField(CustomerManager.Instance(), "m_placesRects", seats);
        return save;
    }

    // Until the round runs, and a frame more: the kitchen takes touches from its first frame on.
    internal static bool InProgress()
    {
        bool running = GameWorld.RunUntil(() => ProgressManager.Instance().IsGameInProgress(), 120);
        GameWorld.Frames(1);
        return running;
    }

    [Fact]
    public void LevelOnePlaysFromThePlayMenuToItsSavedResult()
    {
        StartLevel();
        Assert.True(InProgress(), Log());
        // Customers come in CustomerManager's seat order (2, 0, 4, 3); the first wants a lemonade.
        Assert.True(GameWorld.RunUntil(() => Waiting(2)), Log());
        Assert.Equal("lemonade", At(2).GetOrders()[0].GetObject().GetId());
        Drag(Lemonade, Seat(2));
        Assert.True(At(2).IsSatisfied());
        GameWorld.Frames(2);
        TapAt(Seat(2));
        Assert.True(ProgressManager.Instance().GetProfit() > 10);

        // Dough into the oven; the pizza is ready after its cook time and goes to seat 0.
        Assert.True(GameWorld.RunUntil(() => Waiting(0)), Log());
        Cook(Dough, Oven);
        Drag(Oven, Seat(0));
        Assert.True(At(0).IsSatisfied());
        GameWorld.Frames(2);
        TapAt(Seat(0));
        int profit = ProgressManager.Instance().GetProfit();
        Assert.True(profit > 35 && ProgressManager.Instance().GetTips() > 0);
        // Paid and its coins taken, the customer walks off and frees the seat.
        Assert.True(GameWorld.RunUntil(() => At(0) == null, 60), Log());

        // The third and fourth customers wait out their patience and leave unserved.
        Assert.True(GameWorld.RunUntil(() => Waiting(4)), Log());
        Assert.True(GameWorld.RunUntil(() => At(4) == null, 800), Log());
        Assert.Equal(1, CustomerManager.Instance().GetUnservedCustomersCount());

        Assert.True(GameWorld.RunUntil(() => Result() != null, 600), Log());
        Assert.False(ProgressManager.Instance().IsGameInProgress());
        Assert.Equal("$ " + profit, Field<Label>(Result(), "m_profitLabel").GetText());
        Assert.Equal("$ 30", Field<Label>(Result(), "m_goalLabel").GetText());
        Assert.Equal("$ 55", Field<Label>(Result(), "m_starGoalLabel").GetText());

        Press(Result(), "m_continueButton");
        Assert.True(HudManager.Instance().IsPlayMenu());

        // What the save holds: the money, the statistics, the next level open.
        BinaryStorage disk = new BinaryStorage();
        Assert.Equal(profit, disk.GetInt("money_01"));
        Assert.Equal(2, disk.GetInt("Ann_stat_st_clients_served"));
        Assert.Equal(2, disk.GetInt("Ann_stat_st_clients_lost"));
        Assert.Equal(1, disk.GetInt("Ann_stat_st_served_pizza"));
        Assert.Equal(1, disk.GetInt("Ann_stat_st_served_drinks"));
        Assert.Equal(profit, disk.GetInt("Ann_stat_st_money_earned"));
        Assert.Equal(1, disk.GetInt("Ann_stat_st_levels_played"));
        Assert.Equal(1, disk.GetInt("Ann_current_level"));
        Assert.Equal(3, disk.GetInt("Ann_level_progress_0"));
        Clean();
    }

    [Fact]
    public void TheKitchenTakesOnlyWhatFitsAndFoodSpoils()
    {
        StartLevel();
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => Waiting(2)), Log());

        // Raw pasta for a customer who wants lemonade: refused, it goes to a free stove instead.
        Drag(Pasta, Seat(2));
        Assert.False(At(2).IsHalfSatisfied());
        Assert.Equal("pasta_raw", Food(Stove).GetObject().GetId());
        // Lemonade onto an oven: refused, it goes to a free table; from there to the customer.
        Drag(Lemonade, Oven);
        Assert.Null(Food(Oven));
        Drag(Table, Seat(2));
        Assert.True(At(2).IsSatisfied());

        // Cooked pasta left on the stove spoils after 6 s; a customer refuses it and, released,
        // it is thrown away.
        GameWorld.Frames(70);
        Assert.False(Food(Stove).IsRaw());
        Assert.False(Food(Stove).IsSpoiled());
        GameWorld.Frames(200);
        Assert.True(Food(Stove).IsSpoiled());
        Assert.True(GameWorld.RunUntil(() => Waiting(0)), Log());
        Drag(Stove, Seat(0));
        Assert.False(At(0).IsHalfSatisfied());
        Assert.Null(Food(Stove));
        Assert.True(KitchenManager.Instance().TereAreEmtyPreparersWithId("stove"));

        // Kitchen upgrade 2: food no longer spoils.
        Profile.Instance().Upgrades().SetKitchenUpgrade(2, true);
        Cook(Dough, Oven);
        GameWorld.Frames(300);
        Assert.False(Food(Oven).IsSpoiled());
        Drag(Oven, Seat(0));
        Assert.True(At(0).IsSatisfied());
        Clean();
    }

    [Fact]
    public void CustomersQueueWhenAllSeatsAreTaken()
    {
        // Level 5: six customers come within 16 s, all patient for 21 s.
        StartLevel(4);
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => CustomerManager.Instance().GetActiveCustomers().Any(c => c.GetState() == Customer.State.Queue), 700), Log());
        Customer queued = CustomerManager.Instance().GetActiveCustomers().Single(c => c.GetState() == Customer.State.Queue);
        Assert.Equal(-1, queued.GetPlace());
        Assert.Equal(new[] { 2, 0, 4, 3, 1 }, CustomerManager.Instance().GetActiveCustomers().Where(c => c != queued).Select(c => c.GetPlace()));

        // The first leaves unserved at the end of its patience; the queued one takes its seat.
        Assert.True(GameWorld.RunUntil(() => queued.GetPlace() == 2, 400), Log());
        Assert.Equal(5, CustomerManager.Instance().GetUnservedCustomersCount());
        Clean();
    }

    [Fact]
    public void ALostRoundKeepsTheLevelLockedAndTheStarGoalMarksIt()
    {
        StartLevel();
        Assert.True(InProgress(), Log());
        Assert.True(GameWorld.RunUntil(() => Result() != null, 1200), Log());
        Assert.False(ProgressManager.Instance().IsGoalAchieved());
        Press(Result(), "m_retryButton");
        Assert.Equal(0, Profile.Instance().Progress().GetCurrentLevel());
        Assert.Equal(1, Profile.Instance().Progress().GetLevelResult(0));

        // Retry: the level again; every customer served. The last coins, left lying, are banked
        // when the time is over.
        Assert.True(GameWorld.RunUntil(() => Waiting(2), 200), Log());
        Assert.Equal(0, ProgressManager.Instance().GetProfit());
        Drag(Lemonade, Seat(2));
        Assert.True(GameWorld.RunUntil(() => Waiting(0)), Log());
        Cook(Dough, Oven);
        Drag(Oven, Seat(0));
        Assert.True(GameWorld.RunUntil(() => Waiting(4)), Log());
        Drag(Lemonade, Seat(4));
        Assert.True(GameWorld.RunUntil(() => Waiting(3)), Log());
        Cook(Pasta, Stove);
        Drag(Stove, Seat(3));
        Assert.True(GameWorld.RunUntil(() => Result() != null, 1200), Log());
        Assert.True(ProgressManager.Instance().GetProfit() >= 65 && ProgressManager.Instance().IsStarGoalAchieved());

        Press(Result(), "m_continueButton");
        Assert.Equal(1, Profile.Instance().Progress().GetCurrentLevel());
        Assert.Equal(4, Profile.Instance().Progress().GetLevelResult(0));
        Assert.Equal(ProgressManager.Instance().GetProfit(), Profile.Instance().Players().GetMoney());
        Clean();
    }
}
