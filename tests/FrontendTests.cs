/*
 * Each test builds a world with GameWorld (Fresh, WithPlayers or SaveWithPlayer), opens the
 * Frontend scene and acts only through Press, Type, Escape, Tap and Slide, reading the result back
 * from private fields by name and from the game's singletons. Press and Slide give a widget a rect
 * only for their own frames, so one widget at a time can be hit. A test waits with RunUntil
 * wherever the frontend goes inactive behind a cutscene or a system message. Tests of persistence
 * end a run with a save, a pause or a quit, then call GameWorld.Fresh(save) on the same folder.
 * Most end with Clean; SavesComeBack does not, because its damaged save logs an error on purpose.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameWorld;

namespace Tests;

using Assert = Xunit.Assert;
using Menu = FrontendManager.Menu;

// Players, saves and the frontend panels, driven from the host's Frontend scene as a user runs
// them: taps on widgets given a rect, text typed on the device keyboard, Escape.
public class FrontendTests
{
    /// <summary>
    /// These are properties, not cached fields, so each read reaches the instance of the current
    /// world after a Fresh has reset the statics.
    /// </summary>
    private static Menu Current => FrontendManager.Instance().CurrentMenu;
    private static ProfilePlayers Players => Profile.Instance().Players();
    private static MainMenu Main => Panel<MainMenu>("MainScreen");

    // Players made and saved by the profile in a first run, then a new start on that save folder.
    private static string WithPlayers(params string[] names)
    {
        string save = GameWorld.Fresh();
        Open();
        for (int i = 0; i < names.Length; i++)
        {
            // Name i goes into slot i, so the last name ends up as the current player in the save;
            // ChooseAndDeletePlayer relies on this for Bob.
            Players.SetCurrentPlayer(i);
            Profile.Instance().CreatePlayer(names[i], i, false);
            // This sets the money of the player just made; MainMenuOpensPanelsAndAsksBeforeExit
            // reads it back as "$ 75".
            Players.SetMoney(75);
        }
        Profile.Instance().Save();
        // The engine and statics are reset but the folder is kept, so the caller's next Open loads
        // these players from disk.
        GameWorld.Fresh(save);
        return save;
    }

    private static void Open()
    {
        LoadFrontend();
        // TryInstance is checked first so the wait can start before the manager exists; 60 frames
        // at Step is two seconds.
        Assert.True(GameWorld.RunUntil(() => FrontendManager.TryInstance() != null && FrontendManager.Instance().IsActive(), 60));
    }

    /// <summary>
    /// Index i picks an option from the RadioButton's m_buttons array, counting from 0.
    /// </summary>
    private static SimpleButton Radio(object owner, string field, int i) => Field<SimpleButton[]>(Field<RadioButton>(owner, field), "m_buttons")[i];

    private static SimpleButton Message(string button) => Field<SimpleButton>(SystemMessageManager.Instance(), button);

    /// <summary>
    /// Tests compare this text against Util.Translate of a key, so they hold in whichever language
    /// is active.
    /// </summary>
    private static string MessageText => Field<Label>(SystemMessageManager.Instance(), "m_textLabel").GetText();

    // A finger on the bar at the given share of its width.
    private static void Slide(FrontendProgressBar bar, float share)
    {
        ButtonArea area = Field<ButtonArea>(bar, "m_area");
        // The conversion matches GameWorld.Tap, because the rect's y counts from the top and a
        // touch's y from the bottom. For a share of 0.3 the finger is at x = 100 + 0.3 × 400 = 220
        // and y = Screen.height − 525.
        Rect rect = new Rect(100, 500, 400, 50);
        area.SetAreaRect(rect);
        Vector2 at = new Vector2(rect.x + share * rect.width, Screen.height - (rect.y + rect.height / 2));
        // A Moved touch is a drag along the bar, not a tap, and two frames then run with it.
        Input.SetTouches(new Touch(at, TouchPhase.Moved));
        GameWorld.Frames(2);
        // The bar loses its rect again, as Press does for buttons, so later touches cannot land on
        // it.
        area.SetAreaRect(new Rect());
    }

    [Fact]
    public void CreatePlayer()
    {
        // With no save there are no players, so the frontend opens on the change-player list, as
        // asserted below.
        GameWorld.Fresh();
        Open();
        CreatePlayer create = Panel<CreatePlayer>("CreatePlayerScreen");
        DynamicButton[] slots = Field<DynamicButton[]>(Panel<ChangePlayerMenu>("ChangePlayerScreen"), "m_playerButtons");
        Assert.Equal(Menu.ChangePlayer, Current);
        Press(slots[0]);
        Assert.Equal(Menu.CreatePlayer, Current);
        // The create screen keeps a Cutscene object in the scene and shows the device edit box.
        Assert.NotNull(GameObject.Find("Cutscene"));
        Assert.True(EngineHost.EditBoxShown);

        // The field offers a free name; cleared, it gets no OK.
        Assert.Equal("Player1", Field<TextArea>(create, "m_textArea").GetText());
        // Typing "" clears the field; OK then stays on the create screen and leaves all three
        // slots empty.
        GameWorld.Type("");
        Press(create, "m_okButton");
        Assert.Equal(Menu.CreatePlayer, Current);
        Assert.Equal(new[] { "", "", "" }, Players.GetPlayerNames());

        GameWorld.Type("Anna");
        Press(Radio(create, "m_avatarButtons", 2));
        Press(Radio(create, "m_modeButtons", 1));
        Press(create, "m_okButton");
        Assert.Equal(new[] { "Anna", "", "" }, Players.GetPlayerNames());
        Assert.Equal(2, Players.GetAvatar());
        // Mode option 1 reads back as true.
        Assert.True(Players.GetMode());
        Assert.False(EngineHost.EditBoxShown);
        Assert.Equal(Menu.MainMenu, Current);
        Assert.Equal("Anna", Field<Label>(Main, "m_playerName").GetText());
        // A new player starts with no money, shown as "$ 0".
        Assert.Equal("$ 0", Field<Label>(Main, "m_coinsLabel").GetText());

        // Cutscene 0 plays over the main menu; paused it waits, then it ends and the menu wakes.
        Assert.True(CutsceneManager.Instance().IsActive());
        // The frontend stays inactive while the cutscene plays.
        Assert.False(FrontendManager.Instance().IsActive());
        CutsceneManager.Instance().Pause();
        // After 400 paused frames, more than 13 seconds at Step, the cutscene is still active.
        GameWorld.Frames(400);
        Assert.True(CutsceneManager.Instance().IsActive());
        CutsceneManager.Instance().Resume();
        Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 400));
        Assert.Null(GameObject.Find("Cutscene"));

        // A name in use: a message, no player; Back returns to the list.
        Press(Main, "m_changePlayerButton");
        Press(slots[1]);
        // The offered text is cleared first, then the name that slot 0 already holds is typed.
        GameWorld.Type("");
        GameWorld.Type("Anna");
        Press(create, "m_okButton");
        Assert.True(SystemMessageManager.Instance().IsActive());
        Assert.Equal(Util.Translate("msg_nameAlreadyExist"), MessageText);
        Press(Message("m_okButton"));
        // After the message closes, the frontend needs frames to become active again before the
        // next press can work.
        Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 30));
        Press(create, "m_backButton");
        Assert.Equal(Menu.ChangePlayer, Current);
        Assert.Equal(new[] { "Anna", "", "" }, Players.GetPlayerNames());
        // Back from the create screen leaves no Cutscene object behind.
        Assert.Null(GameObject.Find("Cutscene"));

        // OK on the offered name.
        Press(slots[1]);
        // Nothing is typed, so OK takes the offered name. Slot 0 holds "Anna", so "Player1" is
        // free and is offered again.
        GameWorld.Frames(1);
        Press(create, "m_okButton");
        Assert.Equal(new[] { "Anna", "Player1", "" }, Players.GetPlayerNames());
        Clean();
    }

    [Fact]
    public void ChooseAndDeletePlayer()
    {
        // Bob was made last and is current in the save, so the main menu shows his name.
        WithPlayers("Anna", "Bob");
        Open();
        ChangePlayerMenu list = Panel<ChangePlayerMenu>("ChangePlayerScreen");
        Assert.Equal("Bob", Field<Label>(Main, "m_playerName").GetText());
        Press(Main, "m_changePlayerButton");
        Press(Field<DynamicButton[]>(list, "m_playerButtons")[0]);
        Assert.Equal(Menu.MainMenu, Current);
        Assert.Equal(0, Players.GetCurrentPlayer());
        Assert.Equal("Anna", Field<Label>(Main, "m_playerName").GetText());

        // Delete asks; no keeps Bob, yes deletes him and his keys.
        Press(Main, "m_changePlayerButton");
        // This is the delete button for slot 1, Bob's; the same button is pressed twice below.
        SimpleButton delete = Field<DynamicButton[]>(list, "m_deleteButtons")[1];
        Press(delete);
        Assert.Equal(Util.Translate("msg_deletePlayer"), MessageText);
        Press(Message("m_noButton"));
        Assert.Equal("Bob", Players.GetPlayerNames()[1]);
        // The frontend must become active again after No before the next press.
        Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 30));
        Press(delete);
        Press(Message("m_yesButton"));
        Assert.Equal(new[] { "Anna", "", "" }, Players.GetPlayerNames());
        BinaryStorage storage = Singleton<BinaryStorage>.Instance();
        // This gathers every stored key from BinaryStorage's int, float and string maps, since a
        // player's keys can be in any of them.
        IEnumerable<string> keys = storage.m_keyInt.Keys.Concat(storage.m_keyFloat.Keys).Concat(storage.m_keyString.Keys);
        // LevelProgress.DeletePlayer leaves the game-completed key, as its comment says.
        Assert.Equal(new[] { "Bob_game_comleted_" }, keys.Where(k => k.StartsWith("Bob")));
        // Anna's keys, prefixed with her name, are untouched by Bob's deletion.
        Assert.Contains(keys, k => k.StartsWith("Anna_"));
        Clean();
    }

    [Fact]
    public void SavesComeBack()
    {
        string save = WithPlayers("Anna");
        Open();
        Players.SetMoney(120);
        Profile.Instance().Settings().SetMusicVolume(0.25f);
        // The settings are saved here explicitly, while the money and level rely on the pause
        // below to reach the disk.
        Profile.Instance().Settings().Save();
        Profile.Instance().Progress().UnlockNextLevel();
        EngineHost.SendApplicationPause(true);

        GameWorld.Fresh(save);
        Open();
        Assert.Equal("Anna", Players.GetPlayerName());
        Assert.Equal(120, Players.GetMoney());
        Assert.Equal(0.25f, Profile.Instance().Settings().GetMusicVolume());
        // One unlock leaves the current level at 1 after the restart.
        Assert.Equal(1, Profile.Instance().Progress().GetCurrentLevel());

        // Quitting saves too; a damaged save file gives way to its backup.
        Players.SetMoney(300);
        EngineHost.SendApplicationQuit();
        // Assert.Single requires exactly one .dat file in the folder, which is then overwritten
        // with three bytes.
        File.WriteAllBytes(Assert.Single(Directory.GetFiles(save, "*.dat")), new byte[] { 1, 2, 3 });
        GameWorld.Fresh(save);
        Open();
        // The failed load is logged, yet the 300 saved at quit comes back, so this test ends
        // without Clean.
        Assert.Contains("Error while loading progress!", GameWorld.Output.ToString());
        Assert.Equal(300, Players.GetMoney());
        Assert.Equal(1, Profile.Instance().Progress().GetCurrentLevel());
    }

    [Fact]
    public void MainMenuOpensPanelsAndAsksBeforeExit()
    {
        WithPlayers("Anna");
        Open();
        // This shows the 75 given by WithPlayers.
        Assert.Equal("$ 75", Field<Label>(Main, "m_coinsLabel").GetText());
        // Each entry names the main-menu button, the menu it opens and the scene object whose Back
        // button returns to the main menu.
        var panels = new (string button, Menu menu, string screen)[]
        {
            ("m_playButton", Menu.PlayMenu, "PlayScreen"),
            ("m_achievementsButton", Menu.Achievements, "AchieventScreen"),
            ("m_helpButton", Menu.Help, "HelpScreen"),
            ("m_optionsButton", Menu.Options, "OptionsScreen"),
        };
        foreach (var p in panels)
        {
            Press(Main, p.button);
            Assert.Equal(p.menu, Current);
            // Each of the four screens is found through the shared FrontendPanel type.
            Press(Panel<FrontendPanel>(p.screen), "m_backButton");
            Assert.Equal(Menu.MainMenu, Current);
        }
        Press(Main, "m_changePlayerButton");
        Assert.Equal(Menu.ChangePlayer, Current);
        // Choosing slot 0 returns to the main menu before Escape is pressed.
        Press(Field<DynamicButton[]>(Panel<ChangePlayerMenu>("ChangePlayerScreen"), "m_playerButtons")[0]);

        // Escape asks; no stays, yes quits after the delay.
        GameWorld.Escape();
        Assert.Equal(Util.Translate("msg_reallyExit"), MessageText);
        Press(Message("m_noButton"));
        // Thirty frames after No, no quit has been requested.
        GameWorld.Frames(30);
        Assert.False(EngineHost.QuitRequested);
        Assert.True(FrontendManager.Instance().IsActive());
        GameWorld.Escape();
        Press(Message("m_yesButton"));
        // The quit is not requested on Yes's own frame; it follows within 10 frames.
        Assert.False(EngineHost.QuitRequested);
        Assert.True(GameWorld.RunUntil(() => EngineHost.QuitRequested, 10));
        Clean();
    }

    [Fact]
    public void OptionsSetVolumesAndMode()
    {
        string save = SaveWithPlayer();
        // StartOn runs through the logos into the Frontend scene, as a real start does.
        StartOn(save);
        Press(Main, "m_optionsButton");
        OptionsMenu options = Panel<OptionsMenu>("OptionsScreen");
        Slide(Field<FrontendProgressBar>(options, "m_musicBar"), 0.3f);
        Slide(Field<FrontendProgressBar>(options, "m_soundBar"), 0.65f);
        // The volumes come out equal to the shares the finger was placed at: 0.3 and 0.65.
        Volumes(0.3f, 0.65f);

        // The mode is stored on back.
        Press(Radio(options, "m_modeButton", 1));
        // Choosing mode option 1 does not change the stored mode until Back.
        Assert.False(Players.GetMode());
        Press(options, "m_backButton");
        Assert.True(Players.GetMode());
        Assert.Equal(Menu.MainMenu, Current);

        // The strings hold two languages, so the language button is there.
        Press(Main, "m_optionsButton");
        Press(options, "m_languageButton");
        Assert.Equal(Menu.ChooseLang, Current);
        // Clean is checked before the quit, against this run's output, since StartOn's Fresh
        // replaces Output.
        Clean();

        // A new start on the save plays at those volumes before Options opens.
        EngineHost.SendApplicationQuit();
        StartOn(save);
        Volumes(0.3f, 0.65f);
        Clean();
    }

    // The SoundManager and the frontend's main theme and button sounds are at these volumes.
    private static void Volumes(float music, float sound)
    {
        // Compared to three decimal places, since the volumes come from float arithmetic on the
        // touch position.
        Assert.Equal(music, SoundManager.Instance().GetMusicVolume(), 3);
        Assert.Equal(music, FrontendManager.Instance().GetFrontendMainThemeSource().volume, 3);
        Assert.Equal(sound, SoundManager.Instance().GetEffectVolume(), 3);
        Assert.Equal(sound, FrontendManager.Instance().GetFrontendEffectSource().volume, 3);
    }

    [Fact]
    public void LanguageSwitchesTextsAndIsSaved()
    {
        string save = WithPlayers("Anna");
        Open();
        Press(Main, "m_optionsButton");
        OptionsMenu options = Panel<OptionsMenu>("OptionsScreen");
        Press(options, "m_languageButton");
        DynamicButton[] flags = Field<DynamicButton[]>(Panel<ChooseLanguagePanel>("ChangeLanguage"), "m_langButtons");
        // Only en and fr have strings.
        Assert.Equal(new[] { true, true, false, false, false, false }, flags.Select(f => Field<bool>(f, "m_visible")));

        // A label with a text key, as a scene gives it, shows its text in the new language.
        Label title = Field<Label>(options, "m_title");
        // The label gets a text key, as a scene would set it, so a language change retranslates
        // it.
        EngineHost.SetField(title, "m_textID", "lbl_player");
        // Flag 1 is French; the panel returns to Options.
        Press(flags[1]);
        Assert.Equal("fr", TextHelper.Instance().GetLanguage());
        Assert.Equal(Menu.Options, Current);
        Assert.Equal("Joueur", title.GetText());
        // The key "_language" has no player prefix, unlike "Anna_ach_9".
        Assert.Equal("fr", Singleton<BinaryStorage>.Instance().GetString("_language"));

        // After a quit and a restart on the save, French is still the language.
        EngineHost.SendApplicationQuit();
        GameWorld.Fresh(save);
        Open();
        Assert.Equal("fr", TextHelper.Instance().GetLanguage());
        Clean();
    }

    [Fact]
    public void HelpPagesThroughItsItems()
    {
        WithPlayers("Anna");
        Open();
        Press(Main, "m_helpButton");
        HelpMenu help = Panel<HelpMenu>("HelpScreen");
        ScrollList list = Field<ScrollList>(help, "m_list");
        List<Texture2D> images = Field<List<Texture2D>>(help, "m_images");
        List<IScrollListItem> items = Field<List<IScrollListItem>>(help, "m_scrollItems");
        // The help holds three images, each 4 pixels wide.
        Assert.Equal(3, images.Count);
        Assert.All(images, image => Assert.Equal(4, image.width));
        // Item 1 shows image 1, the same Texture2D instance.
        Assert.Same(images[1], Field<Texture2D>(items[1], "m_image1"));
        Assert.Equal("Customers", Field<string>(items[0], "m_helpName1"));

        Assert.True(list.IsTheFirst());
        Press(help, "m_arrowDown");
        Press(help, "m_arrowDown");
        // Two presses of Down move from item 0 to item 2, the last of three; a third press stays
        // there.
        Assert.Equal(2, list.GetCurItem());
        Assert.True(list.IsTheLast());
        Press(help, "m_arrowDown");
        Assert.Equal(2, list.GetCurItem());
        Press(help, "m_arrowUp");
        // Up steps back one, from 2 to 1.
        Assert.Equal(1, list.GetCurItem());
        Press(help, "m_backButton");
        Assert.Equal(Menu.MainMenu, Current);
        Clean();
    }

    [Fact]
    public void CreditsShowTheWordsUntilATap()
    {
        WithPlayers("Anna");
        Open();
        Press(Main, "m_creditsButton");
        Label[] labels = Field<Label[]>(Panel<CreditsScreen>("Credits"), "m_staticTextItems");
        // The eight credit labels carry their texts in this order.
        Assert.Equal(new[] { "Credits", "Game design", "Programming", "Art", "Music and sound", "Publishing", "Testing", "Thank you for playing!" },
            labels.Select(l => l.GetText()));
        // Thirty frames pass without leaving the credits, so only the tap below closes them.
        GameWorld.Frames(30);
        Assert.Equal(Menu.Credits, Current);
        // A tap on a spot with no button, here the centre of (500, 300, 10, 10), returns to the
        // main menu.
        GameWorld.Tap(new Rect(500, 300, 10, 10));
        Assert.Equal(Menu.MainMenu, Current);
        Clean();
    }

    [Fact]
    public void AchievementsListEveryOneAgainstItsGoal()
    {
        WithPlayers("Anna");
        Open();
        Statistics stats = Profile.Instance().ProfStatistics().GetStatistics();
        // Only the statistics are set here; the achievements change when EndGame below checks
        // them.
        stats[Statistics.Key.st_clients_served] = 30;
        stats[Statistics.Key.st_money_earned] = 5000;
        // The round's end checks them: the first two money goals (1000, 5000) are reached.
        AchievementManager.Instance().EndGame();
        List<Achievement> all = AchievementManager.Instance().GetAchievements();
        // After EndGame, achievements 8 and 9 are done and achievement 12 is not.
        Assert.True(all[8].IsAchieved() && all[9].IsAchieved() && !all[12].IsAchieved());
        // Each achievement is stored under the player's name and its index; 1 marks it done.
        Assert.Equal(1, Singleton<BinaryStorage>.Instance().GetInt("Anna_ach_9"));
        // The player's scoops equal the number of achievements reached.
        Assert.Equal(all.Count(a => a.IsAchieved()), Players.GetScoops());

        Press(Main, "m_achievementsButton");
        AchievementMenu menu = Panel<AchievementMenu>("AchieventScreen");
        List<IScrollListItem> items = Field<List<IScrollListItem>>(menu, "m_scrollItems");
        // Twenty items with twenty different descriptions, so no achievement is listed twice.
        Assert.Equal(20, items.Count);
        Assert.Equal(20, items.Select(item => Field<string>(item, "m_desc")).Distinct().Count());
        for (int i = 0; i < all.Count; i++)
        {
            Assert.Equal(all[i].GetDesc(), Field<string>(items[i], "m_desc"));
            Assert.Equal(all[i].GetCurrent(), Field<int>(items[i], "m_current"));
            Assert.Equal(all[i].GetGoal(), Field<int>(items[i], "m_goal"));
            // The icon is the menu's shared image for achieved or unachieved, the same instance
            // and not a copy.
            Assert.Same(Field<SimpleImage>(menu, all[i].IsAchieved() ? "m_scoopAchieved" : "m_scoop"), Field<SimpleImage>(items[i], "m_icon"));
        }
        // Achievement 14 shows the 30 clients served set above.
        Assert.Equal(30, all[14].GetCurrent());
        Assert.Equal(all[8].GetGoal(), all[8].GetCurrent());

        ScrollList list = Field<ScrollList>(menu, "m_list");
        Press(menu, "m_arrowDown");
        Press(menu, "m_arrowDown");
        Press(menu, "m_arrowUp");
        // Down, Down, then Up leaves item 1 current.
        Assert.Equal(1, list.GetCurItem());
        Press(menu, "m_backButton");
        Assert.Equal(Menu.MainMenu, Current);
        Clean();
    }
}
