using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The harness every test uses: a fresh world (engine, game statics, save folder, scenes), and
// drivers that feed the engine frames, taps, keys and typed text.
public static class GameWorld
{
    public const float Step = 1f / 30f;

    // No test sends a request off this machine: HttpClient goes through a proxy on this machine,
    // where nothing listens unless a test's own stand-in server does.
    public static readonly System.Net.IWebProxy Offline = new System.Net.WebProxy("http://127.0.0.1:9");

    // The console (Debug.Log and its kin) since the last Fresh.
    public static StringWriter Output { get; private set; }

    // A fresh world on a new save folder, or on the given one (the game started again on its
    // save). Returns the save folder.
    public static string Fresh(string save = null)
    {
        EngineHost.Reset();
        ResetStatics();
        if (!(System.Net.Http.HttpClient.DefaultProxy is System.Net.WebProxy))
        {
            System.Net.Http.HttpClient.DefaultProxy = Offline;
        }
        save = save ?? Path.Combine(Path.GetTempPath(), "gameworld", Guid.NewGuid().ToString("N"));
        EngineHost.DataPath = SceneBuilders.FindAssets();
        EngineHost.PersistentDataPath = save;
        EngineHost.TemporaryCachePath = Path.Combine(save, "cache");
        Directory.CreateDirectory(EngineHost.TemporaryCachePath);
        SceneBuilders.RegisterAll();
        Output = new StringWriter();
        Console.SetOut(Output);
        return save;
    }

    // Every static of the game's types, of the closed singleton bases they derive from, and of
    // the plugin stand-ins (global namespace of the engine's assembly) back to the value its static
    // constructor gave it. A static constructor can't be run again (.NET runs it once, also when
    // invoked by reflection), so those values are taken once, at the first Fresh, before the game
    // has run; arrays and collections are restored as copies of their first contents.
    private static Dictionary<FieldInfo, object> s_initial;

    private static void ResetStatics()
    {
        if (s_initial == null)
        {
            Type[] game = typeof(Profile).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
            Type[] plugins = typeof(GoogleIAB).Assembly.GetTypes().Where(t => t.Namespace == null && !t.ContainsGenericParameters).ToArray();
            Type[] all = game.Concat(plugins).ToArray();
            foreach (Type t in all)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
            s_initial = new Dictionary<FieldInfo, object>();
            foreach (Type t in all.Concat(game.SelectMany(Bases).Distinct()))
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        s_initial[f] = Copy(f.GetValue(null));
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> field in s_initial)
        {
            field.Key.SetValue(null, Copy(field.Value));
        }
    }

    private static object Copy(object v)
    {
        return v is Array array ? array.Clone() : v is IEnumerable && !(v is string) ? Activator.CreateInstance(v.GetType(), v) : v;
    }

    private static Type[] Bases(Type t)
    {
        return t.BaseType == null ? new Type[0]
            : t.BaseType.IsGenericType && t.BaseType.Assembly == t.Assembly ? Bases(t.BaseType).Append(t.BaseType).ToArray()
            : Bases(t.BaseType);
    }

    public static void Frames(int n, float step = Step)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.Frame(step);
        }
    }

    // Frames until the condition holds; false if it still doesn't after maxFrames.
    public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            EngineHost.Frame(Step);
        }
        return condition();
    }

    // A finger on the middle of a GUI rect (y from the top) for one frame, lifted there the next.
    public static void Tap(Rect guiRect)
    {
        Vector2 at = new Vector2(guiRect.x + guiRect.width / 2, Screen.height - (guiRect.y + guiRect.height / 2));
        Input.SetTouches(new Touch(at, TouchPhase.Began));
        EngineHost.Frame(Step);
        Input.SetTouches(new Touch(at, TouchPhase.Ended));
        EngineHost.Frame(Step);
    }

    public static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        EngineHost.Frame(Step);
    }

    // The user types into the device's edit box; the text reaches the game on that frame.
    public static void Type(string text)
    {
        EngineHost.Type(text);
        EngineHost.Frame(Step);
    }

    public static T Field<T>(object owner, string field) => EngineHost.GetField<T>(owner, field);

    // The frontend loaded directly, after what the first scene makes: the managers that live on
    // from it, then the profile (LogoMenu.Start).
    public static void LoadFrontend()
    {
        FrontendScene.Managers();
        Profile.Instance();
        EngineHost.LoadScene("Frontend");
    }

    // The component of the scene object with that name.
    public static T Panel<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    // The button gets a rect, as a scene gives it, for one tap; then it has none again.
    public static void Press(SimpleButton button)
    {
        Rect rect = new Rect(100, 100, 200, 100);
        button.SetRect(rect);
        Tap(rect);
        button.SetRect(new Rect());
    }

    public static void Press(object owner, string button) => Press(Field<SimpleButton>(owner, button));

    // The exceptions and the console, for a failed assertion's message.
    public static string Log() => string.Join("\n", EngineHost.Exceptions) + Output;

    // No exception thrown and no error logged.
    public static void Clean()
    {
        Xunit.Assert.True(EngineHost.Exceptions.Count == 0, Log());
        Xunit.Assert.DoesNotContain("Error", Output.ToString());
    }

    // Player Ann made in the frontend of a first run, past the tutorial unless told, and saved
    // (`profile` adds to her profile before the save). Returns the save folder.
    public static string SaveWithPlayer(Action profile = null, bool tutorial = true)
    {
        string save = Fresh();
        LoadFrontend();
        Frames(1);
        Profile.Instance().Players().SetCurrentPlayer(0);
        Profile.Instance().CreatePlayer("Ann", 1, false);
        for (int i = 0; tutorial && i < TutorialManager.Instance().GetMessageCount(); i++)
        {
            Profile.Instance().Tutorial().CompliteTutorialItem(i);
        }
        profile?.Invoke();
        Profile.Instance().Save();
        return save;
    }

    // The game started again on that save: the logos, then the frontend, which takes input half a
    // second after it loads. `scene` sets the first scene's values before its objects start.
    public static void StartOn(string save, Action scene = null)
    {
        Fresh(save);
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        scene?.Invoke();
        Xunit.Assert.True(RunUntil(() => EngineHost.LoadedScene == "Frontend", 200), Log());
        Frames(20);
    }
}
