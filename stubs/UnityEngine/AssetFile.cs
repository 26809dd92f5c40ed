// Part of the engine stand-in: reads an asset data file, the plain JSON form of a Unity .asset:
// { "type": "<class>", "fields": { "<field>": <value>, ... } }. A ScriptableObject type is created
// as such; a MonoBehaviour type is added to an inactive prefab object and the component returned.
// A field of a UnityEngine.Object type takes the Resources path of the asset to load for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetFile
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static Object Load(string file)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                JsonElement root = doc.RootElement;
                Type type = FindType(root.GetProperty("type").GetString());
                Object asset = typeof(Component).IsAssignableFrom(type)
                    ? new GameObject(Path.GetFileNameWithoutExtension(file), true).Attach(type)
                    : (Object)Activator.CreateInstance(type, true);
                JsonElement fields;
                if (root.TryGetProperty("fields", out fields))
                {
                    SetFields(asset, fields);
                }
                Serializer.Fill(asset);
                return asset;
            }
        }

        private static Type FindType(string name)
        {
            Type found;
            if (!s_types.TryGetValue(name, out found))
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = found ?? asm.GetType(name);
                }
                if (found == null)
                {
                    throw new TypeLoadException("Asset type '" + name + "' not found");
                }
                s_types[name] = found;
            }
            return found;
        }

        private static void SetFields(object target, JsonElement fields)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo f = Serializer.Field(target.GetType(), p.Name);
                if (f == null)
                {
                    // Unlike Unity, which drops a serialized field the class no longer has without
                    // a word, a field name this type lacks gives a warning here and is skipped.
                    Debug.LogWarning("Asset field '" + p.Name + "' not found on " + target.GetType().Name);
                    continue;
                }
                f.SetValue(target, Convert(p.Value, f.FieldType));
            }
        }

        private static object Convert(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (t == typeof(string))
            {
                return e.GetString();
            }
            if (t == typeof(bool))
            {
                return e.GetBoolean();
            }
            if (t.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive)
            {
                return System.Convert.ChangeType(e.GetDecimal(), t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object obj = Resources.Load(e.GetString());
                if (obj is Component && !t.IsInstanceOfType(obj))
                {
                    obj = t == typeof(GameObject) ? ((Component)obj).gameObject : (Object)((Component)obj).gameObject.GetComponent(t);
                }
                if (obj == null || !t.IsInstanceOfType(obj))
                {
                    Debug.LogWarning("Asset reference '" + e.GetString() + "' is not a " + t.Name);
                    return null;
                }
                return obj;
            }
            Type et = Serializer.ElementType(t);
            if (et != null)
            {
                List<object> items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    items.Add(Convert(item, et));
                }
                return Serializer.NewList(t, items);
            }
            // A struct (Vector2, Rect, Color...) or a [Serializable] class, field by field.
            object value = t.IsValueType ? Activator.CreateInstance(t) : Serializer.New(t);
            SetFields(value, e);
            if (!t.IsValueType)
            {
                Serializer.Fill(value);
            }
            return value;
        }
    }
}
