using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests;

using Assert = Xunit.Assert;

public class CutsceneTests
{
    readonly ITestOutputHelper m_out;
    public CutsceneTests(ITestOutputHelper o) { m_out = o; }

    static string Log() { return string.Join("\n", EngineHost.Exceptions) + GameWorld.Output; }

    static void Press(DynamicButton button)
    {
        Rect rect = new Rect(800, 450, 200, 100);
        EngineHost.GetField<ButtonArea>(button, "m_buttonArea").SetAreaRect(rect);
        GameWorld.Tap(rect);
        GameWorld.Frames(1);
    }

    string State()
    {
        var cm = CutsceneManager.Instance();
        return $"f{EngineHost.FrameCount} scene={EngineHost.LoadedScene} num={EngineHost.GetField<int>(cm, "m_curNum")} isActive={cm.m_isActive} cs={GameObject.Find("Cutscene") != null} playing={cm.IsActive()} fe={FrontendManager.Instance().IsActive()} menu={FrontendManager.Instance().CurrentMenu} gm={GameManager.IsAlive()} gmaudio={(GameManager.IsAlive() ? GameManager.Instance().audio.isPlaying : false)} exc={EngineHost.Exceptions.Count}";
    }

    [Fact]
    public void Explore2()
    {
        string save = GameWorld.Fresh();
        EngineHost.LoadScene("Frontend");
        GameWorld.Frames(1);
        Profile.Instance().Players().SetCurrentPlayer(0);
        Profile.Instance().CreatePlayer("Ann", 1, false);
        for (int i = 0; i < 15; i++) Profile.Instance().Progress().UnlockNextLevelWithStar();
        Profile.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played] = 1;
        Profile.Instance().ProfStatistics().Save();
        Profile.Instance().Save();
        GameWorld.Fresh(save);
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        Assert.True(GameWorld.RunUntil(() => EngineHost.LoadedScene == "Frontend", 30), Log());
        GameWorld.Frames(20);
        m_out.WriteLine(State());
        Press(EngineHost.GetField<DynamicButton>(UnityEngine.Object.FindObjectOfType<MainMenu>(), "m_playButton"));
        m_out.WriteLine(State() + " loc=" + MainManager.Instance().GetCurrentLocation() + " lvl=" + MainManager.Instance().GetCurrentLevel());
        GameWorld.Frames(2);
        m_out.WriteLine(State());
        Press(EngineHost.GetField<DynamicButton>(UnityEngine.Object.FindObjectOfType<PlayMenu>(), "m_playButton"));
        for (int i = 0; i < 340; i++)
        {
            string s = State();
            EngineHost.Frame(GameWorld.Step);
            string t = State();
            if (s.Substring(s.IndexOf(' ')) != t.Substring(t.IndexOf(' '))) m_out.WriteLine(t);
        }
        m_out.WriteLine(State() + " played15=" + Profile.Instance().Progress().IsLevelPlayed(15));
        m_out.WriteLine(Log());
    }
}
