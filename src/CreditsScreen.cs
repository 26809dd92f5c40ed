/*
 * Builds a static credits page. Init reads the "text" attribute of each "word" element in the XML
 * asset, in document order, and puts the i-th value on the i-th label. Draw paints those labels,
 * and Tick returns to the main menu on any left mouse release.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

[Serializable]
public class CreditsScreen : FrontendPanel
{
    [SerializeField]
    private TextAsset m_xml;

    [SerializeField]
    private Label[] m_staticTextItems;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        XmlTextReader reader = new XmlTextReader(new StringReader(m_xml.text));
        reader.WhitespaceHandling = WhitespaceHandling.None;

        // The loop below indexes this list by label position, so it must hold at least as many
        // entries as there are labels.
        List<string> credits = new List<string>(30);
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element &&
                reader.Name == "word")
            {
                credits.Add(reader.GetAttribute("text"));
            }
        }

        for (int i = 0; i < m_staticTextItems.Length; ++i)
        {
            m_staticTextItems[i].Init();

            // When no store is set, the sixth label gets an empty string, so that line shows
            // nothing.
            if (i == 5 && Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.NONE)
            {
                credits[i] = string.Empty;
            }

            m_staticTextItems[i].SetText(credits[i]);
        }
    }

    public void DeInit()
    {
    }

    public override FrontendManager.Action Tick(float delta)
    {
        if (Input.GetMouseButtonUp(0))
        {
            return FrontendManager.Action.MainMenu;
        }

        return FrontendManager.Action.Default;
    }

    public override void Draw()
    {
        foreach (Label item in m_staticTextItems)
        {
            item.Draw();
        }
    }
}
