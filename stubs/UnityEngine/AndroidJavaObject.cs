// Stands in for Unity's engine type UnityEngine.AndroidJavaObject. The only Java here is the
// device's UnityPlayer and its currentActivity, whose edit box (ShowEditBox, HideEditBox, SetText)
// is EngineHost's; anything else throws, as a missing Java class, field or method
// does.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        private const string Activity = "com.unity3d.player.UnityPlayerNativeActivity";
        private readonly string m_className;

        protected AndroidJavaObject(string className)
        {
            m_className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (m_className == Activity && methodName == "ShowEditBox")
            {
                EngineHost.EditBoxShown = true;
            }
            else if (m_className == Activity && methodName == "HideEditBox")
            {
                EngineHost.EditBoxShown = false;
            }
            else if (m_className == Activity && methodName == "SetText")
            {
                EngineHost.SetEditBoxText((string)args[0]);
            }
            else
            {
                throw NoSuch("method", methodName);
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_className == UnityPlayer && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(Activity);
            }
            throw NoSuch("field", fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw NoSuch("static method", methodName);
        }

        private Exception NoSuch(string kind, string name)
        {
            return new Exception("java.lang.NoSuch" + (kind == "field" ? "Field" : "Method") + "Error: no " + kind + " with name='" + name + "' in class " + m_className);
        }
    }
}
