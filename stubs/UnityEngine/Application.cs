// Stands in for Unity's engine type UnityEngine.Application: paths and reachability come from
// EngineHost, the device's language is English; OpenURL opens nothing; levels are the scenes the
// host registered.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        public static string temporaryCachePath { get { return EngineHost.TemporaryCachePath; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            EngineHost.OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            EngineHost.Load(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            EngineHost.Load(name, true);
        }
    }
}
