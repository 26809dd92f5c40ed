using System;
using System.Reflection;
using UnityEngine;

// The blank stand-ins that builders give to asset references the code dereferences, where the
// scene's own art isn't written.
public static class Placeholders
{
    // An atlas with no sprites: an empty <TextureAtlas/> and a blank texture, so Init parses and
    // every GetEntry finds nothing to draw.
    public static TextureAtlas Atlas(TextureAtlas atlas)
    {
        EngineHost.SetField(atlas, "m_xml", new TextAsset("<TextureAtlas/>"));
        EngineHost.SetField(atlas, "m_atlas", Texture());
        return atlas;
    }

    public static Texture2D Texture()
    {
        return new Texture2D(4, 4);
    }

    // A silent clip, so a source given it "plays" (isPlaying) as the real music would.
    public static AudioClip Clip()
    {
        return new AudioClip();
    }

    public static AudioSource Audio(GameObject go)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Clip();
        return source;
    }

    // A font asset whose every screen-size slot holds a blank font (one that has every
    // character), for the text fields that ask the font which characters it can show.
    public static FontAsset Font()
    {
        FontAsset asset = ScriptableObject.CreateInstance<FontAsset>();
        foreach (FieldInfo f in typeof(FontAsset).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (f.FieldType == typeof(Font))
            {
                f.SetValue(asset, new Font());
            }
        }
        return asset;
    }

    // n entries for a serialized array, each filled as Unity's serializer fills a new entry: its
    // null [Serializable] class fields get instances and its null arrays empty ones.
    public static T[] Entries<T>(int n)
    {
        T[] items = new T[n];
        for (int i = 0; i < n; i++)
        {
            items[i] = (T)New(typeof(T), 0);
        }
        return items;
    }

    private static object New(Type type, int depth)
    {
        object obj = Activator.CreateInstance(type, true);
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                object v = f.GetValue(obj);
                if (!serialized || depth > 6)
                {
                    continue;
                }
                if (v == null && f.FieldType.IsArray)
                {
                    f.SetValue(obj, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                else if (v == null && IsSerializable(f.FieldType))
                {
                    f.SetValue(obj, New(f.FieldType, depth + 1));
                }
                else if (v is Array array && IsSerializable(f.FieldType.GetElementType()))
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(array.GetValue(i) ?? New(f.FieldType.GetElementType(), depth + 1), i);
                    }
                }
            }
        }
        return obj;
    }

    private static bool IsSerializable(Type t)
    {
        return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
            && t.Assembly.GetName().Name == "Game" && t.IsDefined(typeof(SerializableAttribute), false);
    }
}
