using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// A level played through the real code, from the play menu to its result, with taps and drags
// where the level data puts the kitchen and where the test, as a scene would, puts the seats.
public class PlayLevelTests
{
    // Italy's kitchen (Levels/Italy/CommonSettings): centres in screen fractions.
    static readonly Vector2 Lemonade = new Vector2(0.08f, 0.88f), Dough = new Vector2(0.2f, 0.88f), Pasta = new Vector2(0.32f, 0.88f);
    static readonly Vector2 Oven = new Vector2(0.08f, 0.68f), Stove = new Vector2(0.32f, 0.68f), Table = new Vector2(0.64f, 0.68f);

    // Seat i: centre (0.1 + 0.2 i, 0.3), 0.12 x 0.3 of the screen.
    static Vector2 Seat(int i) { return new Vector2(0.1f + 0.2f * i, 0.3f); }

    static Touch Finger(Vector2 at, TouchPhase phase)
    {
        return new Touch(new Vector2(at.x * Screen.width, (1 - at.y) * Screen.height), phase);
    }

    // Touch, hold over the target while the carried food lifts, release; then a frame without a finger.
    static void Drag(Vector2 from, Vector2 to)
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
    static void Cook(Vector2 spawner, Vector2 preparer)
    {
        Drag(spawner, preparer);
        Assert.NotNull(Food(preparer));
        GameWorld.Frames(95);
    }

    // The food lying on the kitchen item at that place, if any.
    static FoodItem Food(Vector2 place)
    {
        Vector2 at = new Vector2(place.x * Screen.width, place.y * Screen.height);
        return EngineHost.GetField<System.Collections.Generic.List<ActiveItem>>(ElementsManager.Instance(), "m_elements")
            .OfType<FoodItem>().FirstOrDefault(f => f.GetCollisionRect().resultRect.Contains(at));
    }

    static void TapAt(Vector2 at)
    {
        GameWorld.Tap(new Rect(at.x * Screen.width, at.y * Screen.height, 0, 0));
        GameWorld.Frames(1);
    }

    static void Press(DynamicButton button)
    {
        Rect rect = new Rect(800, 450, 200, 100);
        EngineHost.GetField<ButtonArea>(button, "m_buttonArea").SetAreaRect(rect);
        GameWorld.Tap(rect);
    }

    static Customer At(int seat)
    {
        return CustomerManager.Instance().GetActiveCustomers().FirstOrDefault(c => c.GetPlace() == seat);
    }

    static bool Waiting(int seat)
    {
        Customer c = At(seat);
        return c != null && c.GetState() == Customer.State.Waiting;
    }

    static ResultMenu Result()
    {
        return HudManager.Instance().GetCurrentPanel() as ResultMenu;
    }

    // A player, the frontend, then a level from the play menu (past Italy, with the full game);
    // the seats placed before the round is built.
    static void StartLevel(int level, int location = 0)
    {
        string save = GameWorld.Fresh();
        EngineHost.LoadScene("Frontend");
        GameWorld.Frames(1);
        Profile.Instance().Players().SetCurrentPlayer(0);
        Profile.Instance().CreatePlayer("Ann", 1, false);
        if (location > 0)
            Profile.Instance().UnlockFullGame();
        Profile.Instance().Save();
        GameWorld.Fresh(save);
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend", 30), Log());
        // The frontend takes input half a second after it loads.
        GameWorld.Frames(20);
        Press(EngineHost.GetField<DynamicButton>(Object.FindObjectOfType<MainMenu>(), "m_playButton"));
        Assert.Equal(FrontendManager.Menu.PlayMenu, FrontendManager.Instance().CurrentMenu);
        MainManager.Instance().SetCurrentLocation(location);
        MainManager.Instance().SetCurrentLevel(level);
        Press(EngineHost.GetField<DynamicButton>(Object.FindObjectOfType<PlayMenu>(), "m_playButton"));
        Assert.True(EngineHost.LoadedScene == "MainGame", "location " + location + Log());

        Rect[] seats = Enumerable.Range(0, 5).Select(i => new Rect(Seat(i).x, Seat(i).y, 0.12f, 0.3f)).ToArray();
        EngineHost.SetField(CustomerManager.Instance(), "m_customerRects", seats);
        EngineHost.SetField(CustomerManager.Instance(), "m_placesRects", seats);
        Assert.True(GameWorld.RunUntil(() => ProgressManager.Instance().IsGameInProgress(), 120), Log());
    }

    static string Log()
    {
        return string.Join("\n", EngineHost.Exceptions) + GameWorld.Output;
    }

    static void AssertClean()
    {
        Assert.Empty(EngineHost.Exceptions);
        Assert.DoesNotContain("Error: ", GameWorld.Output.ToString());
    }

    [Fact]
    public void LevelOnePlaysFromThePlayMenuToItsSavedResult()
    {
        StartLevel(0);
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
        Assert.Equal("$ " + profit, EngineHost.GetField<Label>(Result(), "m_profitLabel").GetText());
        Assert.Equal("$ 30", EngineHost.GetField<Label>(Result(), "m_goalLabel").GetText());
        Assert.Equal("$ 55", EngineHost.GetField<Label>(Result(), "m_starGoalLabel").GetText());

        Press(EngineHost.GetField<DynamicButton>(Result(), "m_continueButton"));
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
        AssertClean();
    }

    [Fact]
    public void TheKitchenTakesOnlyWhatFitsAndFoodSpoils()
    {
        StartLevel(0);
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
        AssertClean();
    }

    [Fact]
    public void CustomersQueueWhenAllSeatsAreTaken()
    {
        // Level 5: six customers come within 16 s, all patient for 21 s.
        StartLevel(4);
        Assert.True(GameWorld.RunUntil(() => CustomerManager.Instance().GetActiveCustomers().Any(c => c.GetState() == Customer.State.Queue), 700), Log());
        Customer queued = CustomerManager.Instance().GetActiveCustomers().Single(c => c.GetState() == Customer.State.Queue);
        Assert.Equal(-1, queued.GetPlace());
        Assert.Equal(new[] { 2, 0, 4, 3, 1 }, CustomerManager.Instance().GetActiveCustomers().Where(c => c != queued).Select(c => c.GetPlace()));

        // The first leaves unserved at the end of its patience; the queued one takes its seat.
        Assert.True(GameWorld.RunUntil(() => queued.GetPlace() == 2, 400), Log());
        Assert.Equal(5, CustomerManager.Instance().GetUnservedCustomersCount());
        AssertClean();
    }

    [Fact]
    public void ALostRoundKeepsTheLevelLockedAndTheStarGoalMarksIt()
    {
        StartLevel(0);
        Assert.True(GameWorld.RunUntil(() => Result() != null, 1200), Log());
        Assert.False(ProgressManager.Instance().IsGoalAchieved());
        Press(EngineHost.GetField<DynamicButton>(Result(), "m_retryButton"));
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

        Press(EngineHost.GetField<DynamicButton>(Result(), "m_continueButton"));
        Assert.Equal(1, Profile.Instance().Progress().GetCurrentLevel());
        Assert.Equal(4, Profile.Instance().Progress().GetLevelResult(0));
        Assert.Equal(ProgressManager.Instance().GetProfit(), Profile.Instance().Players().GetMoney());
        AssertClean();
    }

    [Fact]
    public void EveryLocationHasItsKitchenAndFifteenLevels()
    {
        string[] envs = { "Italy", "Tropics", "USA", "Oriental", "France" };
        for (int location = 0; location < envs.Length; location++)
        {
            StartLevel(1, location);
            for (int level = 1; level <= 15; level++)
            {
                LevelSettings settings = Resources.Load("Levels/" + envs[location] + "/Level_" + level.ToString("00")) as LevelSettings;
                Assert.True(settings.GetCoinGoal() > 0 && settings.GetCoinGoal() < settings.GetCoinStarGoal());
                foreach (Order order in settings.GetCustomers().SelectMany(c => c.GetOrders()))
                {
                    order.Init();
                    Assert.True(order.GetObject().GetPrice() > 0);
                }
            }
            // Level 2 runs its course untouched.
            Assert.True(GameWorld.RunUntil(() => Result() != null, 1500), Log());
            AssertClean();
        }
    }
}
