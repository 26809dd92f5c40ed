// Part of the engine stand-in: Object.Instantiate. A GameObject (or a component's GameObject) is
// copied into a new live one: each component gets a copy of the serialized fields ([Serializable]
// class instances, arrays and Lists copied deeply; references to the original's own object and
// components point to the copy's), then the serializer fill and Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.ShallowCopy();
                CopyFields(original, copy, new Dictionary<object, object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = go ?? comp.gameObject;
            GameObject dst = new GameObject(src.name + "(Clone)");
            Dictionary<object, object> map = new Dictionary<object, object>();
            map[src] = dst;
            map[src.transform] = dst.transform;
            List<Component> made = new List<Component>();
            foreach (Component c in src.m_components)
            {
                if (c != src.transform)
                {
                    Component n = dst.Attach(c.GetType());
                    map[c] = n;
                    made.Add(n);
                }
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.rotation = src.transform.rotation;
            foreach (Component c in src.m_components)
            {
                if (c != src.transform)
                {
                    Component n = (Component)map[c];
                    CopyFields(c, n, map, 0);
                    Serializer.Fill(n);
                }
            }
            foreach (Component n in made)
            {
                EngineHost.Awaken(n);
            }
            return go != null ? (Object)dst : (Object)map[comp];
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Serializer.Fields(src.GetType()))
            {
                object v;
                if (Copy(f.GetValue(src), f.FieldType, map, depth, out v))
                {
                    f.SetValue(dst, v);
                }
            }
        }

        // False for what Unity does not serialize (the copy keeps its own default).
        private static bool Copy(object v, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            Type et = Serializer.ElementType(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                object mapped;
                if (v != null && map.TryGetValue(v, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (type.IsValueType || type == typeof(string))
            {
                return true;
            }
            if (v == null)
            {
                return et != null || Serializer.IsSerializableClass(type);
            }
            if (et != null)
            {
                List<object> items = new List<object>();
                foreach (object from in (IList)v)
                {
                    object item;
                    Copy(from, et, map, depth, out item);
                    items.Add(item);
                }
                result = Serializer.NewList(type, items);
                return true;
            }
            // Goes by the value's own class, so a subclass instance is copied whole; Unity copies
            // by the field's declared type.
            if (Serializer.IsSerializableClass(v.GetType()))
            {
                result = null;
                if (depth < Serializer.MaxDepth)
                {
                    result = Serializer.New(v.GetType());
                    CopyFields(v, result, map, depth + 1);
                }
                return true;
            }
            return false;
        }
    }
}
