/*
 * Offers language buttons and switches the game language. Each time the panel is shown, the flag
 * texture and its atlas description are loaded from Resources and used to initialise the language
 * buttons; Hide unloads them whenever Tick leaves the panel. Which buttons are visible depends on
 * the localisation configuration. A language button maps its index to a language code. Only a code
 * different from the current language triggers the switch and an asset clean-up; either way the
 * panel returns to Options.
 */
using System;
using UnityEngine;

[Serializable]
public class ChooseLanguagePanel : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_backButton;
    [SerializeField]
    private DynamicButton[] m_langButtons;

    /// <summary>
    /// Held from Show until Hide so both assets can be unloaded when the panel is left.
    /// </summary>
    Texture2D               m_flagAtlas;
    TextAsset               m_flagAsset;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);
        m_backButton.Init(atlas, SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource());
    }
    public void DeInit()
    {

    }

    public override void Show()
    {
        m_backButton.SetState(false);

        m_flagAtlas = Resources.Load("Graphics/Frontend/Flag") as Texture2D;
        m_flagAsset = Resources.Load("Graphics/Frontend/Flag_xml") as TextAsset;

        // The language buttons are initialised here with this flag atlas rather than in Init with
        // the frontend atlas, and they are initialised again on every Show.
        TextureAtlas atlas = new TextureAtlas(m_flagAsset, m_flagAtlas);

        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        foreach (DynamicButton button in m_langButtons)
        {
            button.Init(atlas, source);
        }

        TextHelper.LocsConfig config = Singleton<TextHelper>.Instance().GetLocsConfig();
        // Under LC_FrEn only buttons 0 and 1 stay visible, which the switch in Tick maps to en and
        // fr.
        if (config == TextHelper.LocsConfig.LC_FrEn)
        {
            m_langButtons[2].SetVisible(false);
            m_langButtons[3].SetVisible(false);
            m_langButtons[4].SetVisible(false);
            m_langButtons[5].SetVisible(false);
        }
        else
        if (config == TextHelper.LocsConfig.LC_DeEn)
        {
            // Under LC_DeEn, button 4 (de) takes over button 1's place by copying its active and
            // normal image rects and its button rect. Buttons 1, 2, 3 and 5 are then hidden,
            // leaving en and de.
            SimpleImage activeEn = m_langButtons[1].GetActiveImage();
            SimpleImage normalEn = m_langButtons[1].GetNormalImage();
            SimpleImage activeDe = m_langButtons[4].GetActiveImage();
            SimpleImage normalDe = m_langButtons[4].GetNormalImage();

            activeDe.SetRect(activeEn.GetRect());
            normalDe.SetRect(normalEn.GetRect());

            m_langButtons[4].SetActiveImage(activeDe);
            m_langButtons[4].SetNormalImage(normalDe);

            Rect rect = m_langButtons[1].GetRect();

            m_langButtons[4].SetRect(rect);

            m_langButtons[1].SetVisible(false);
            m_langButtons[2].SetVisible(false);
            m_langButtons[3].SetVisible(false);
            m_langButtons[5].SetVisible(false);
        }
    }

    private void Hide()
    {
        // Releases both flag assets and clears their references; Show loads them again on the next
        // visit.
        Resources.UnloadAsset(m_flagAsset);

        Resources.UnloadAsset(m_flagAtlas);
        m_flagAtlas = null;

        m_flagAsset = null;
    }


    public override void Draw()
    {
        base.Draw();
        m_backButton.Draw();
        foreach (DynamicButton button in m_langButtons)
        {
            button.Draw();
        }
    }
    public override FrontendManager.Action Tick(float delta)
    {
        if (m_backButton.Tick(delta))
        {
            Hide();
            return FrontendManager.Action.Options;
        }

        for (int i = 0; i < m_langButtons.Length; ++i)
        {
            if (m_langButtons[i].Tick(delta))
            {
                Hide();
                string code = string.Empty;
                // Indices map to codes in button order: 0 en, 1 fr, 2 it, 3 es, 4 de, 5 ru. Any
                // further index falls back to en.
                switch (i)
                {
                    case 0:
                        code = "en";
                        break;
                    case 1:
                        code = "fr";
                        break;
                    case 2:
                        code = "it";
                        break;
                    case 3:
                        code = "es";
                        break;
                    case 4:
                        code = "de";
                        break;
                    case 5:
                        code = "ru";
                        break;
                    default:
                        code = "en";
                        break;
                }

                // Choosing the current language changes nothing. Otherwise SwitchLanguage is
                // followed by releasing unused assets and forcing a garbage collection.
                if (code != Singleton<TextHelper>.Instance().GetLanguage())
                {
                    Singleton<TextHelper>.Instance().SetLanguage(code);
                    SingletonGameObject<MainManager>.Instance().SwitchLanguage();
                    Resources.UnloadUnusedAssets();
                    GC.Collect();
                }
                return FrontendManager.Action.Options;
            }
        }

        return FrontendManager.Action.Default;
    }
}
