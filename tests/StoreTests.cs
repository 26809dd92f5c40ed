using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static GameWorld;

namespace Tests;

using Assert = Xunit.Assert;
using Menu = FrontendManager.Menu;
using Key = Statistics.Key;

// Upgrades, the store, the full-game gate, rate-us and the promotion server, driven from the
// host's Frontend scene as a user runs them. Purchases reach the billing stand-in, which pays
// only for what the test marks paid.
public class StoreTests
{
    private static Menu Current => FrontendManager.Instance().CurrentMenu;
    private static ProfilePlayers Players => Profile.Instance().Players();
    private static Statistics Stats => Profile.Instance().ProfStatistics().GetStatistics();
    private static MainMenu Main => Panel<MainMenu>("MainScreen");
    private static PlayMenu Play => Panel<PlayMenu>("PlayScreen");
    private static UpgradeMenu Upgrades => Panel<UpgradeMenu>("UpgradeScreen");
    private static string[] Skus => Field<string[]>(StoreManager.Instance(), "m_items");
    private static SystemMessageManager Messages => SystemMessageManager.Instance();
    private static string MessageText => Messages.IsActive() ? Field<Label>(Messages, "m_textLabel").GetText() : null;

    // A player saved with this money, ladles, progress and statistics, then the game started on
    // that save; online, the promotion server is the local stand-in.
    private static string Start(int money = 0, int scoops = 0, int progress = 0, int played = 0, bool online = false)
    {
        string save = SaveWithPlayer(() =>
        {
            Players.SetMoney(money);
            Players.SetScoops(scoops);
            for (int i = 0; i < progress; i++)
            {
                Profile.Instance().Progress().UnlockNextLevel();
            }
            Stats[Key.st_levels_played] = played;
            Profile.Instance().ProfStatistics().Save();
        });
        GameWorld.Fresh(save);
        EngineHost.InternetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Open();
        return save;
    }

    private static void Open()
    {
        LoadFrontend();
        Assert.True(GameWorld.RunUntil(() => FrontendManager.TryInstance() != null && FrontendManager.Instance().IsActive() || SystemMessageManager.TryInstance()?.IsActive() == true, 60));
    }

    // Closes the message with OK; the frontend takes input again shortly after.
    private static void Ok(string message, string n = "")
    {
        Assert.Equal(Util.Translate("msg_" + message).Replace("{n}", n), MessageText);
        Press(Messages, "m_okButton");
        Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 30));
    }

    // Google Play shows its own failure: the game only ends its wait, with no message, and the
    // frontend takes input again.
    private static void Unpaid()
    {
        Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 30));
        Assert.Null(MessageText);
    }

    // A level of the play table, given a rect, tapped.
    private static void PressLevel(int level)
    {
        ButtonArea area = Field<List<ButtonArea>>(Play, "m_grid")[level];
        area.SetAreaRect(new Rect(100, 100, 200, 100));
        GameWorld.Tap(new Rect(100, 100, 200, 100));
        area.SetAreaRect(new Rect());
    }

    // Frames with real time between them, for answers that come over the network.
    private static bool Wait(Func<bool> condition)
    {
        for (int i = 0; i < 500 && !condition(); i++)
        {
            EngineHost.Frame(GameWorld.Step);
            Thread.Sleep(10);
        }
        return condition();
    }

    // The upgrade panel's page: 0 location upgrades, 1 kitchen upgrades.
    private static void Page(int page) => Press(Field<SimpleButton[]>(Field<RadioButton>(Upgrades, "m_switchButton"), "m_buttons")[page]);

    private static BannerBuyFull BuyFull => Field<BannerBuyFull>(Messages, "m_bannerBuyFull");

    private static void BuyFullNo()
    {
        Press(Field<SimpleButton>(BuyFull, "m_butNo"));
        Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 30));
    }

    // Main menu to play menu or back, each showing its panel.
    private static void Switch() => Press(Current == Menu.MainMenu ? Field<SimpleButton>(Main, "m_playButton") : Field<SimpleButton>(Play, "m_backButton"));

    [Fact]
    public void Upgrades_BuyGradesAndKitchen()
    {
        string save = Start(money: 150, scoops: 2);
        Press(Main, "m_playButton");
        Press(Play, "m_upgradeButton");
        Assert.Equal(Menu.UpgradeScreen, Current);
        UpgradesManager manager = UpgradesManager.Instance();
        // The table draws each item's price; the last one drawn is item 7's.
        Assert.Equal("275", Field<Label>(Field<UpgradeTableItem>(Upgrades, "m_tableItem"), "m_price").GetText());
        Label[] ladleCosts = Field<Label[]>(Upgrades, "m_scoopsCostLabel");
        Assert.Equal(new[] { "x 2", "x 3", "x 4" }, Array.ConvertAll(ladleCosts, l => l.GetText()));

        DynamicButton[] items = Field<DynamicButton[]>(Upgrades, "m_upgradeButtons");
        Press(items[1]);
        Assert.Equal(1, manager.GetGrade(0, 1));
        Assert.Equal(25, Players.GetMoney());
        Assert.Equal(250, manager.GetUpgradeCost(0, 1));
        Press(items[0]);
        Ok("notEnoughMoney");
        Assert.Equal(0, manager.GetGrade(0, 0));
        Assert.Equal(25, Players.GetMoney());

        // The kitchen page: ladles.
        Page(1);
        DynamicButton[] kitchen = Field<DynamicButton[]>(Upgrades, "m_upgradeKitchenButtons");
        Press(kitchen[0]);
        Assert.True(manager.GetKitchenUpgrade(0));
        Assert.Equal(0, Players.GetScoops());
        Press(kitchen[1]);
        Ok("notEnoughLadles");
        Assert.False(manager.GetKitchenUpgrade(1));

        Press(Upgrades, "m_continueButton");
        Assert.Equal(Menu.PlayMenu, Current);
        GameWorld.Fresh(save);
        Open();
        Assert.Equal(1, UpgradesManager.Instance().GetGrade(0, 1));
        Assert.True(UpgradesManager.Instance().GetKitchenUpgrade(0));
        Assert.False(UpgradesManager.Instance().GetKitchenUpgrade(1));
        Assert.Equal(25, Players.GetMoney());
        Assert.Equal(0, Players.GetScoops());
        Assert.True(UpgradesManager.Instance().IsHaveAnyGrade());
        Clean();
    }

    [Fact]
    public void Upgrades_ANewPlayersHintHoldsThePanelUntilTheFirstUpgradeIsBought()
    {
        // From the first scene, a new player who can pay for the first upgrade: past the play
        // menu's hint, the upgrade panel's.
        StartOn(SaveWithPlayer(() => Players.SetMoney(100), tutorial: false));
        Press(Main, "m_playButton");
        Press(Play, "m_upgradeButton");
        TutorialMessage hint = TutorialManager.Instance().GetCurrentTutorial();
        Assert.Equal(5, hint.GetNumber());

        // Continue, away from the hint, is held.
        Press(Upgrades, "m_continueButton");
        Assert.Equal(Menu.UpgradeScreen, Current);
        Assert.Same(hint, TutorialManager.Instance().GetCurrentTutorial());

        // The hints reset, as a language change does: the panel is let go, and shown again, the
        // hint starts anew.
        MainManager.Instance().SwitchLanguage();
        Press(Upgrades, "m_continueButton");
        Press(Play, "m_upgradeButton");
        Assert.Equal(Menu.UpgradeScreen, Current);
        hint = TutorialManager.Instance().GetCurrentTutorial();
        Assert.Equal(5, hint?.GetNumber());

        // The first upgrade, where the hint points: bought, and the hint done and saved.
        DynamicButton first = Field<DynamicButton[]>(Upgrades, "m_upgradeButtons")[0];
        first.SetRect(hint.GetTapRect());
        Tap(first.GetRect());
        Assert.Equal(1, UpgradesManager.Instance().GetGrade(0, 0));
        Assert.Equal(0, Players.GetMoney());
        Assert.False(TutorialManager.Instance().Active());
        Assert.True(Profile.Instance().Tutorial().IsTutorialItemComplited(5));

        // The panels lead on again: to the main menu, into help and back.
        Press(Upgrades, "m_continueButton");
        Press(Play, "m_backButton");
        Press(Main, "m_helpButton");
        Assert.Equal(Menu.Help, Current);
        Press(Panel<HelpMenu>("HelpScreen"), "m_backButton");
        Assert.Equal(Menu.MainMenu, Current);
        Clean();
    }

    [Fact]
    public void Store_CoinsLadlesFullGameRestore()
    {
        using PromoServer server = new PromoServer("{}");
        string save = Start(online: true);
        BuyScreenMenu coins = Panel<BuyScreenMenu>("BuyScreen");
        DynamicButton[] buy = Field<DynamicButton[]>(coins, "m_buyButtons");
        Press(Main, "m_getCoinsButton");
        Assert.Equal(Menu.BuyMenu, Current);

        // Unpaid: nothing credited.
        Press(buy[0]);
        Unpaid();
        Assert.Equal(0, Players.GetMoney());

        GoogleIAB.MarkPaidForTest(Skus[0]);
        Press(buy[0]);
        Ok("purchaseSucceeded");
        GoogleIAB.MarkPaidForTest(Skus[1]);
        Press(buy[1]);
        Ok("purchaseSucceeded");
        GoogleIAB.MarkPaidForTest(Skus[2]);
        Press(buy[2]);
        Ok("purchaseSucceeded");
        Assert.Equal(6000, Players.GetMoney());
        Assert.Equal(6, Players.GetScoops());
        Press(coins, "m_backButton");
        Assert.Equal(Menu.MainMenu, Current);

        // From the upgrade panel: the coins screen and back, the ladles straight from the store.
        Press(Main, "m_playButton");
        Press(Play, "m_upgradeButton");
        Press(Upgrades, "m_getCoinsButton");
        Assert.Equal(Menu.BuyMenu, Current);
        Press(coins, "m_backButton");
        Assert.Equal(Menu.UpgradeScreen, Current);
        Page(1);
        Press(Upgrades, "m_getLadlesButton");
        Unpaid();
        Assert.Equal(6, Players.GetScoops());
        GoogleIAB.MarkPaidForTest(Skus[2]);
        Press(Upgrades, "m_getLadlesButton");
        Ok("purchaseSucceeded");
        Assert.Equal(12, Players.GetScoops());
        Press(Upgrades, "m_continueButton");
        Press(Play, "m_backButton");

        // Restore: nothing owned (the coins and ladles were used up). Then the full game.
        Press(Main, "m_restoreButton");
        Ok("purchaseFailed");
        Press(Main, "m_buyFullButton");
        Unpaid();
        Assert.False(Profile.Instance().IsFullGame());
        GoogleIAB.MarkPaidForTest(Skus[3]);
        Press(Main, "m_buyFullButton");
        Ok("purchaseSucceeded");
        Assert.True(Profile.Instance().IsFullGame());

        // Saved; offline the store isn't reached; online Restore finds the full game owned.
        GameWorld.Fresh(save);
        Open();
        Assert.True(Profile.Instance().IsFullGame());
        Assert.Equal(6000, Players.GetMoney());
        Assert.Equal(12, Players.GetScoops());
        Press(Main, "m_restoreButton");
        Ok("failedConection");
        Press(Main, "m_getCoinsButton");
        Press(Field<DynamicButton[]>(Panel<BuyScreenMenu>("BuyScreen"), "m_buyButtons")[0]);
        Ok("failedConection");
        Press(Panel<BuyScreenMenu>("BuyScreen"), "m_backButton");
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GoogleIAB.MarkPaidForTest(Skus[3]);
        Press(Main, "m_restoreButton");
        Assert.Equal(Util.Translate("msg_purchaseSucceeded"), MessageText);
        Clean();
    }

    [Fact]
    public void FullGameGate_FreeLevelsAndBuyPrompt()
    {
        // Level 15 of the first location (index 14) isn't free.
        using PromoServer server = new PromoServer("{}");
        Start(progress: 14);
        Press(Main, "m_playButton");
        PressLevel(14);
        Assert.Equal(Menu.PlayMenu, Current);
        Assert.True(BuyFull.IsActive);
        BuyFullNo();

        // Online it is the three-button banner; its buy button is answered unpaid.
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PressLevel(14);
        BannerBuyFullTrio trio = Field<BannerBuyFullTrio>(Messages, "m_bannerBuyFullTrio");
        Assert.True(trio.IsActive);
        Press(Field<SimpleButton>(trio, "m_butBuyFullGame"));
        Unpaid();
        Assert.False(Profile.Instance().IsFullGame());
        PressLevel(14);
        Assert.True(trio.IsActive);
        Assert.Equal(Menu.PlayMenu, Current);
        Press(Field<SimpleButton>(trio, "m_butNoThaks"));
        Clean();

        // Two levels played: the upgrade panel shows the buy-full prompt once; a free level starts.
        Start(progress: 2);
        Press(Main, "m_playButton");
        Stats[Key.st_levels_played] += 2;
        Press(Play, "m_upgradeButton");
        Assert.True(BuyFull.IsActive);
        BuyFullNo();
        Press(Upgrades, "m_continueButton");
        Press(Play, "m_upgradeButton");
        Assert.False(Messages.IsActive());
        Press(Upgrades, "m_continueButton");
        PressLevel(2);
        Assert.Equal(Menu.None, Current);
        Clean();
    }

    [Fact]
    public void RateUs_FiveTimesAtMost()
    {
        Start(money: 10, played: 5);
        for (int shown = 1; shown <= 5; shown++)
        {
            Assert.Equal(Util.Translate("msg_rateUs"), MessageText);
            Assert.Equal(shown, Stats[Key.st_rateus_shown]);
            Press(Messages, "m_NoButton");
            Assert.True(GameWorld.RunUntil(() => FrontendManager.Instance().IsActive(), 30));
            // Asked again after more than three quits, on the play or the main menu.
            for (int i = 0; i < 4; i++)
            {
                EngineHost.SendApplicationPause(true);
            }
            Switch();
        }
        Assert.False(Messages.IsActive());
        Assert.Equal(5, Stats[Key.st_rateus_shown]);

        // A count started afresh: yes gives 500 and opens the store page.
        Stats[Key.st_rateus_shown] = 0;
        Switch();
        Press(Messages, "m_rateUsBut");
        Assert.Equal(510, Players.GetMoney());
        Assert.True(Profile.Instance().IsRated);
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Assert.Single(EngineHost.OpenedUrls));
        Assert.True(GameWorld.RunUntil(() => Messages.IsActive(), 30));
        Ok("thanksRateUs");
        Clean();
    }

    [Fact]
    public void PromotionServer_CoinsBannerFreeLevel()
    {
        // A malformed reply changes nothing.
        using PromoServer server = new PromoServer("no reply here");
        Start(money: 10, progress: 14, online: true);
        Assert.True(Wait(() => GameWorld.Output.ToString().Contains("Can't fetch respond")));
        Assert.Equal(10, Players.GetMoney());
        Assert.Equal(0, Stats[Key.st_levels_free]);
        Assert.False(Messages.IsActive());

        // Points in tens: coins, on the main menu.
        server.Reply = "{\"Points\":\"20\"}";
        EngineHost.SendApplicationPause(false);
        Assert.True(Wait(() => Messages.IsActive()));
        Assert.Equal(30, Players.GetMoney());
        Ok("gotCoins", "20");

        // A banner reply, asked for by the locked level's banner: its image is fetched and cached,
        // and the free-level button shows the banner.
        server.Reply = "{\"Points\":\"0\",\"FeatureImage\":\"http:\\/\\/promo.test\\/img\\/promo.png\",\"FeatureLink\":\"http:\\/\\/promo.test\\/\",\"FeatureText\":\"Try it\"}";
        Press(Main, "m_playButton");
        PressLevel(14);
        BannerBuyFullTrio trio = Field<BannerBuyFullTrio>(Messages, "m_bannerBuyFullTrio");
        Assert.True(trio.IsActive);
        string cached = Path.Combine(EngineHost.PersistentDataPath, "cachedbanners", "promo.png");
        Assert.True(Wait(() => File.Exists(cached) && Field<bool>(CrossPromoHelper.Instance(), "m_hasBanner")));
        Press(Field<SimpleButton>(trio, "m_butFreelevel"));
        Banner banner = Field<Banner>(Messages, "m_banner");
        Assert.True(GameWorld.RunUntil(() => banner.IsActive, 60));
        Press(Field<SimpleButton>(banner, "m_noButton"));

        // A banner whose image can't be fetched: no banner, and nothing cached.
        server.Reply = server.Reply.Replace("promo.png", "missing.png");
        EngineHost.SendApplicationPause(false);
        Assert.True(Wait(() => server.Requests.Exists(r => r.Contains("missing.png")) && !Field<bool>(CrossPromoHelper.Instance(), "m_proccessingBanner")));
        Assert.False(Field<bool>(CrossPromoHelper.Instance(), "m_hasBanner"));
        Assert.False(File.Exists(Path.Combine(EngineHost.PersistentDataPath, "cachedbanners", "missing.png")));

        // Points ending in a non-zero digit: a free level, which then starts.
        server.Reply = "{\"Points\":\"1\"}";
        EngineHost.SendApplicationPause(false);
        Assert.True(Wait(() => Stats[Key.st_levels_free] == 1));
        Assert.True(Wait(() => Messages.IsActive()));
        Ok("thanksDownloading");
        Assert.Equal(30, Players.GetMoney());
        PressLevel(14);
        Assert.Equal(Menu.None, Current);
        Assert.Contains(server.Requests, r => r.StartsWith("GET http://promo.test/img/promo.png"));
        // The game's own requests go over TLS, to a server whose certificate the device trusts.
        Assert.Contains(server.Requests, r => r.StartsWith("CONNECT ") && r.Contains(":443 "));
        Assert.DoesNotContain(server.Requests, r => r.StartsWith("POST http://"));
        Assert.Contains(server.Requests, r => r.StartsWith("POST /"));
        // The malformed reply logged its parse error, as the game does.
        Assert.Empty(EngineHost.Exceptions);
    }

    // The promotion server's stand-in: a listener on 127.0.0.1 that HttpClient reaches through
    // its proxy setting, so every request the game makes ends here. A tunnel (CONNECT) to the
    // game's server is answered over TLS with a certificate for that host, which the device is set
    // to trust. It answers "missing.png" with 404, "<file>.png" with a blank image and anything
    // else with Reply; it stops itself after 40 requests or 60 s.
    private sealed class PromoServer : IDisposable
    {
        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly CancellationTokenSource m_stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        private readonly X509Certificate2 m_certificate;
        public readonly List<string> Requests = new List<string>();
        public volatile string Reply;

        public PromoServer(string reply)
        {
            Reply = reply;
            string host = new Uri((string)typeof(CrossPromoHelper).GetField("m_urlServer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Host;
            using RSA key = RSA.Create(2048);
            CertificateRequest request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddDnsName(host);
            request.CertificateExtensions.Add(names.Build());
            m_certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            EngineHost.TrustedRoot = m_certificate;
            m_listener.Start();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port);
            Task.Run(Serve);
        }

        // Reads a request's head and body; returns its first line, recorded.
        private async Task<string> Read(Stream stream)
        {
            string head = "";
            while (!head.EndsWith("\r\n\r\n"))
            {
                head += (char)stream.ReadByte();
            }
            int length = 0;
            foreach (string line in head.Split("\r\n"))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    length = int.Parse(line.Substring(15).Trim());
                }
            }
            await stream.ReadExactlyAsync(new byte[length], m_stop.Token);
            string request = head.Substring(0, head.IndexOf("\r\n"));
            lock (Requests)
            {
                Requests.Add(request);
            }
            return request;
        }

        private async Task Serve()
        {
            try
            {
                for (int n = 0; n < 40; n++)
                {
                    using TcpClient client = await m_listener.AcceptTcpClientAsync(m_stop.Token);
                    Stream stream = client.GetStream();
                    string request = await Read(stream);
                    if (request.StartsWith("CONNECT "))
                    {
                        await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"), m_stop.Token);
                        SslStream tls = new SslStream(stream);
                        await tls.AuthenticateAsServerAsync(m_certificate);
                        stream = tls;
                        request = await Read(stream);
                    }
                    bool missing = request.Contains("missing.png ");
                    byte[] body = missing ? new byte[0]
                        : request.Contains(".png ") ? File.ReadAllBytes(Path.Combine(EngineHost.DataPath, "Resources", "Graphics", "Upgrades", "Icons_0.png"))
                        : Encoding.UTF8.GetBytes(Reply);
                    byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + (missing ? "404 Not Found" : "200 OK") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(header, m_stop.Token);
                    await stream.WriteAsync(body, m_stop.Token);
                }
            }
            catch (Exception)
            {
                // Stopped, or a client went away: the stand-in ends.
            }
            finally
            {
                m_listener.Stop();
            }
        }

        public void Dispose()
        {
            m_stop.Cancel();
            m_listener.Stop();
            HttpClient.DefaultProxy = GameWorld.Offline;
            EngineHost.TrustedRoot = null;
        }
    }
}
