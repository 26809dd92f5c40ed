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
}
