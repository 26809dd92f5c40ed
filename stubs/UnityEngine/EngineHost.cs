// The engine stand-in's host-facing side: the world of live objects, the frame loop, scenes and
// the device's edit box. The host and the tests drive the engine through this class only.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<string, bool>> s_pendingLoads = new List<KeyValuePair<string, bool>>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static bool s_inFrame;

        public static string DataPath;
        public static string PersistentDataPath;
        public static string TemporaryCachePath;
        public static NetworkReachability InternetReachability = NetworkReachability.NotReachable;
        // A root the device trusts beside the system's, as a user installs one: a test's stand-in
        // server signs with it, and sets it while it runs (as it sets HttpClient's proxy).
        public static System.Security.Cryptography.X509Certificates.X509Certificate2 TrustedRoot;
        public static List<string> OpenedUrls = new List<string>();
        // Exceptions thrown by scripts' messages and coroutines; logged and passed over, as Unity does.
        public static List<Exception> Exceptions = new List<Exception>();

        public static string LoadedScene { get; private set; }
        public static int FrameCount { get { return Time.frameCount; } }
        public static bool QuitRequested { get; internal set; }
        public static bool EditBoxShown { get; internal set; }

        // The device's edit box: its text, and whether it has yet to report that text (a text the
        // game sets reaches "AndroidListener" on the next frame, as the Java side's message does).
        private static string s_editBoxText;
        private static bool s_editBoxReport;

        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
            }
            foreach (Component c in s_components)
            {
                c.m_destroyed = true;
            }
            s_objects.Clear();
            s_components.Clear();
            s_pendingDestroy.Clear();
            s_pendingLoads.Clear();
            s_scenes.Clear();
            s_inFrame = false;
            Coroutine.Clear();
            Resources.Clear();
            Input.Reset();
            GUI.Reset();
            Time.Reset();
            Screen.Reset();
            QuitRequested = false;
            InternetReachability = NetworkReachability.NotReachable;
            OpenedUrls.Clear();
            Exceptions.Clear();
            EditBoxShown = false;
            s_editBoxReport = false;
            LoadedScene = null;
        }

        public static void RegisterScene(string name, Action builder)
        {
            s_scenes[name] = builder;
        }

        public static void LoadScene(string name)
        {
            Load(name, false);
        }

        internal static void Load(string name, bool additive)
        {
            if (!s_scenes.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' is not registered");
            }
            if (s_inFrame)
            {
                s_pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in s_objects.ToArray())
                {
                    if (!go.m_dontDestroyOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                LoadedScene = name;
            }
            s_scenes[name]();
        }

        /// <summary>
        /// A frame sends Start, Update and OnGUI but never LateUpdate or FixedUpdate, unlike Unity,
        /// which sends LateUpdate after each Update pass and FixedUpdate on its fixed time step.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            ReportEditBox();
            s_inFrame = true;
            List<MonoBehaviour> scripts = Scripts(false);
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.m_started && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    Messages.Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.m_destroyed)
                {
                    Messages.Send(mb, "Update");
                }
            }
            Coroutine.StepAll();
            scripts = Scripts(true);
            // Each pressed key reaches OnGUI as a KeyDown event with no Layout event ahead of it,
            // unlike Unity, which runs a Layout pass before each event it hands to OnGUI.
            foreach (KeyCode key in Input.PressedKeys())
            {
                OnGUI(scripts, EventType.KeyDown, key);
            }
            OnGUI(scripts, EventType.Layout, KeyCode.None);
            OnGUI(scripts, EventType.Repaint, KeyCode.None);
            s_inFrame = false;
            while (s_pendingDestroy.Count > 0)
            {
                Object obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            KeyValuePair<string, bool>[] loads = s_pendingLoads.ToArray();
            s_pendingLoads.Clear();
            foreach (KeyValuePair<string, bool> load in loads)
            {
                Load(load.Key, load.Value);
            }
            Input.EndFrame();
        }

        private static void OnGUI(List<MonoBehaviour> scripts, EventType type, KeyCode key)
        {
            Event.current = new Event(type, key);
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.m_destroyed && Messages.Has(mb, "OnGUI"))
                {
                    GUI.BeginScript();
                    Messages.Send(mb, "OnGUI");
                }
            }
        }

        // The awoken scripts of live objects, in creation order; started ones only if asked.
        private static List<MonoBehaviour> Scripts(bool startedOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in s_components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken && (mb.m_started || !startedOnly))
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Scripts(false))
            {
                Messages.Send(mb, "OnApplicationPause", paused);
            }
        }

        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in Scripts(false))
            {
                Messages.Send(mb, "OnApplicationQuit");
            }
        }

        // The user typing in the device's edit box, which then holds that text; the Java side
        // reports it to "AndroidListener", after a text the game set before.
        public static void Type(string text)
        {
            ReportEditBox();
            SetEditBoxText(text);
            ReportEditBox();
        }

        internal static void SetEditBoxText(string text)
        {
            s_editBoxText = text;
            s_editBoxReport = true;
        }

        private static void ReportEditBox()
        {
            if (!s_editBoxReport)
            {
                return;
            }
            s_editBoxReport = false;
            GameObject listener = GameObject.Find("AndroidListener");
            if (listener == null)
            {
                Debug.Log("SendMessage: object AndroidListener not found!");
                return;
            }
            listener.SendMessage("OnTextChanged", s_editBoxText);
        }

        // n entries for a serialized array, as the editor adds them: each filled by the serializer.
        public static T[] Entries<T>(int n)
        {
            T[] items = new T[n];
            for (int i = 0; i < n; i++)
            {
                items[i] = (T)Serializer.New(typeof(T));
                Serializer.Fill(items[i]);
            }
            return items;
        }

        public static void SetField(object target, string field, object value)
        {
            FindField(target.GetType(), field).SetValue(target, value);
        }

        public static T GetField<T>(object target, string field)
        {
            return (T)FindField(target.GetType(), field).GetValue(target);
        }

        private static FieldInfo FindField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, field);
        }

        internal static void ReportException(Exception e)
        {
            Console.WriteLine(e);
            Exceptions.Add(e);
        }

        internal static void AddObject(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void AddComponent(Component c)
        {
            if (!c.gameObject.m_prefab)
            {
                s_components.Add(c);
            }
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.m_awoken && !c.gameObject.m_prefab)
            {
                mb.m_awoken = true;
                Messages.Send(mb, "Awake");
            }
        }

        internal static GameObject FindObject(string name)
        {
            return s_objects.Find(go => go.name == name);
        }

        internal static void RequestDestroy(Object obj)
        {
            if (!s_inFrame)
            {
                DestroyNow(obj);
            }
            else if (!s_pendingDestroy.Contains(obj))
            {
                s_pendingDestroy.Add(obj);
            }
        }

        // Destroys at once: OnDisable and OnDestroy for each awoken script, then it is gone.
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            List<Component> parts = go != null ? new List<Component>(go.m_components) : new List<Component>();
            if (comp != null)
            {
                parts.Add(comp);
            }
            foreach (Component c in parts)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken && !mb.m_destroyed)
                {
                    Messages.Send(mb, "OnDisable");
                    Messages.Send(mb, "OnDestroy");
                    Coroutine.StopAll(mb);
                }
            }
            foreach (Component c in parts)
            {
                c.gameObject.m_components.Remove(c);
                s_components.Remove(c);
                c.m_destroyed = true;
            }
            if (go != null)
            {
                s_objects.Remove(go);
            }
            obj.m_destroyed = true;
        }
    }
}
