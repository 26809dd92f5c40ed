/*
 * Lets the player set music and sound volume, game mode and language. Show loads the saved volumes
 * and mode into the widgets. Tick applies the bar values to the sound manager and stores them in
 * the profile settings. The back button also commits the mode before returning to the pause or
 * main menu.
 */
using System;
using UnityEngine;

[Serializable]
public class OptionsMenu : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_backButton;
    [SerializeField]
    private DynamicButton m_languageButton;
    [SerializeField]
    private Label m_musicLabel;
    [SerializeField]
    private Label m_soundLabel;
    [SerializeField]
    private FrontendProgressBar m_musicBar;
    [SerializeField]
    private FrontendProgressBar m_soundBar;
    [SerializeField]
    private SimpleImage m_box;
    private Rect m_boxPos;
    [SerializeField]
    private Color m_modeBoxColor;
    [SerializeField]
    private Rect m_modeBoxPos;
    [SerializeField]
    private Label m_normalModeLabel;
    [SerializeField]
    private Label m_relaxedModeLabel;
    [SerializeField]
    private RadioButton m_modeButton;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        AudioSource effectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();
        
        m_musicBar.Init(atlas);
        m_soundBar.Init(atlas);

        m_musicLabel.Init();
        m_soundLabel.Init();

        m_backButton.Init(atlas, effectSource);

        m_normalModeLabel.Init();
        m_relaxedModeLabel.Init();
        m_modeButton.Init(atlas, effectSource);

        m_box.Init(atlas);
        // The mode box rect is converted to screen coordinates once here, and Draw reuses it.
        m_boxPos = Util.ConvertToScreen(new Vector2(m_modeBoxPos.x, m_modeBoxPos.y), new Vector2(m_modeBoxPos.width, m_modeBoxPos.height));

        m_languageButton.Init(atlas, effectSource);

        if (Singleton<TextHelper>.Instance().GetLocsConfig() == TextHelper.LocsConfig.LC_One)
        {
            m_languageButton.SetVisible(false);
        }
    }

    public void DeInit()
    {
    }

    public override void Show()
    {
        m_backButton.SetState(false);
        m_languageButton.SetState(false);

        ProfileSettings settings = SingletonGameObject<Profile>.Instance().Settings();

        m_musicBar.SetProgress(settings.GetMusicVolume());
        m_soundBar.SetProgress(settings.GetSoundVolume());

        // Mode false maps to radio state 0, and true to state 1.
        m_modeButton.SetCurrentState(SingletonGameObject<Profile>.Instance().Players().GetMode() == false ? 0 : 1);
    }

    public override void Draw()
    {
        base.Draw();
        m_backButton.Draw();
        m_musicBar.Draw();
        m_soundBar.Draw();
        m_musicLabel.Draw();
        m_soundLabel.Draw();

        Color origColor = GUI.color;
        // The tint is set only for the box and restored right after, so the labels and buttons
        // drawn next keep the previous GUI colour.
        GUI.color = m_modeBoxColor;
        m_box.Draw(m_boxPos);
        GUI.color = origColor;
        m_relaxedModeLabel.Draw();
        m_normalModeLabel.Draw();
        m_modeButton.Draw();

        m_languageButton.Draw();
    }

    /// <summary>
    /// Reads the volumes back from the sound manager, not from the bars, so the sound manager must
    /// already hold the new values; Tick sets them first.
    /// </summary>
    private void SaveSettings()
    {
        ProfileSettings settings = SingletonGameObject<Profile>.Instance().Settings();

        settings.SetMusicVolume(Singleton<SoundManager>.Instance().GetMusicVolume());
        settings.SetSoundVolume(Singleton<SoundManager>.Instance().GetEffectVolume());
        settings.Save();
    }
    
    public override FrontendManager.Action Tick(float delta)
    {
        if (m_backButton.Tick(delta))
        {
            SaveSettings();

            // Only the back button writes the mode.
            SingletonGameObject<Profile>.Instance().Players().SetMode(m_modeButton.GetCurrentState());

            if (SingletonGameObject<MainManager>.Instance().IsPause() || SingletonGameObject<TutorialManager>.Instance().Active())
            {
                return FrontendManager.Action.Pause;
            }
            else
            {
                return FrontendManager.Action.MainMenu;
            }
        }

        // Bar values are pushed to the sound manager on every tick, so changes are heard while the
        // player adjusts them. The bars' own input is processed after this, so it is applied on
        // the next tick.
        Singleton<SoundManager>.Instance().SetMusicVolume(m_musicBar.GetProgress());
        Singleton<SoundManager>.Instance().SetEffectVolume(m_soundBar.GetProgress());

        SaveSettings();

        m_musicBar.Tick();
        m_soundBar.Tick();

        m_modeButton.Tick(delta);

        if (m_languageButton.Tick(delta))
        {
            SaveSettings();
            return FrontendManager.Action.ChooseLang;
        }

        return FrontendManager.Action.Default;
    }
}
