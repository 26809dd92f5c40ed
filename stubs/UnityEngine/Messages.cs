// Part of the engine stand-in: finds a script's message methods (Awake, Update, OnGUI...) by name
// on its class and base classes, private or public, cached per type, and calls them as Unity
// does, logging an exception and carrying on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        // [0] the method without parameters, [1] the one with one parameter (either may be null).
        private static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] found;
            if (!s_cache.TryGetValue((type, name), out found))
            {
                found = new MethodInfo[2];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == name && n < 2 && found[n] == null && !m.IsGenericMethodDefinition)
                        {
                            found[n] = m;
                        }
                    }
                }
                s_cache[(type, name)] = found;
            }
            return found;
        }

        public static bool Has(Component c, string name)
        {
            MethodInfo[] m = Find(c.GetType(), name);
            return c is MonoBehaviour && (m[0] != null || m[1] != null);
        }

        // Calls the message if the component's script has it; true when it did.
        public static bool Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour))
            {
                return false;
            }
            MethodInfo[] m = Find(c.GetType(), name);
            MethodInfo method = (arg != null ? m[1] ?? m[0] : m[0] ?? m[1]);
            if (method == null)
            {
                return false;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.ReportException(e.InnerException);
            }
            return true;
        }
    }
}
