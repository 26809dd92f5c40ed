// Part of the engine stand-in: Unity's serializer rules. A serialized field is a public or
// [SerializeField] instance field (walking base classes). When an object is created, a null
// serialized field of a [Serializable] class type gets a new instance and a null array or List an
// empty one, recursively (depth-limited, as Unity is, so cycles end).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Unity's own serialization depth limit is 10 levels, so nesting here stops sooner than in
        /// Unity.
        /// </summary>
        public const int MaxDepth = 7;
        private static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// Takes every public or [SerializeField] instance field that is not readonly, whatever its
        /// type, while Unity skips fields whose type it cannot serialize, such as a Dictionary.
        /// </summary>
        public static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (!s_fields.TryGetValue(type, out list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_fields[type] = list;
            }
            return list;
        }

        public static FieldInfo Field(Type type, string name)
        {
            return Fields(type).Find(f => f.Name == name);
        }

        // A plain [Serializable] class of the game's (or the engine's), which Unity stores by value.
        public static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        public static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        public static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        }

        // An array or List of type t holding the items.
        public static IList NewList(Type t, List<object> items)
        {
            IList list = t.IsArray ? Array.CreateInstance(t.GetElementType(), items.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < items.Count; i++)
            {
                if (t.IsArray)
                {
                    list[i] = items[i];
                }
                else
                {
                    list.Add(items[i]);
                }
            }
            return list;
        }

        public static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        public static void Fill(object obj)
        {
            Fill(obj, 0);
        }

        private static void Fill(object obj, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                Type ft = f.FieldType;
                if (v == null)
                {
                    if ((ft.IsArray && ft.GetArrayRank() == 1) || IsList(ft))
                    {
                        v = NewList(ft, new List<object>());
                    }
                    else if (IsSerializableClass(ft) && depth < MaxDepth)
                    {
                        v = New(ft);
                    }
                    f.SetValue(obj, v);
                }
                if (v != null && IsSerializableClass(v.GetType()))
                {
                    Fill(v, depth + 1);
                }
                Type et = v != null ? ElementType(ft) : null;
                if (et != null && IsSerializableClass(et))
                {
                    IList items = (IList)v;
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i] = items[i] ?? New(et);
                        Fill(items[i], depth + 1);
                    }
                }
            }
        }
    }
}
