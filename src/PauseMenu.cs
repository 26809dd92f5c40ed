/*
 * Handles the pause screen buttons. Resume clears the pause, while restart and main menu clear it
 * and end the running game before switching screens. Options and help open those panels without
 * clearing the pause.
 */
using System;
using UnityEngine;

public class PauseMenu : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_resumeButton;
    [SerializeField]
    private DynamicButton m_restartButton;
    [SerializeField]
    private DynamicButton m_optionsButton;
    [SerializeField]
    private DynamicButton m_helpButton;
    [SerializeField]
    private DynamicButton m_mainMenuButton;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        AudioSource effectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_resumeButton.Init(atlas, effectSource);
        m_restartButton.Init(atlas, effectSource);
        m_optionsButton.Init(atlas, effectSource);
        m_helpButton.Init(atlas, effectSource);
        m_mainMenuButton.Init(atlas, effectSource);
    }

    public void DeInit()
    {
    }

    public override void Draw()
    {
        base.Draw();
        m_resumeButton.Draw();
        m_restartButton.Draw();
        m_optionsButton.Draw();
        m_helpButton.Draw();
        m_mainMenuButton.Draw();
    }

    public override FrontendManager.Action Tick(float delta)
    {
        // Resume is not part of the else-if chain and returns nothing, so this tick still reports
        // Default unless another button was also pressed.
        if (m_resumeButton.Tick(delta))
        {
            HudManager.Instance().PauseButtonPressed(false);
        }
        
        if (m_restartButton.Tick(delta))
        {
            // The pause is cleared and OnGameEnd is called before the action is returned, so the
            // game has already ended when the next screen takes over.
            HudManager.Instance().PauseButtonPressed(false);
            SingletonGameObject<GameManager>.Instance().OnGameEnd();
            return FrontendManager.Action.Retry;
        }
        else if (m_optionsButton.Tick(delta))
        {
            return FrontendManager.Action.Options;
        }
        else if (m_helpButton.Tick(delta))
        {
            return FrontendManager.Action.Help;
        }
        else if (m_mainMenuButton.Tick(delta))
        {
            HudManager.Instance().PauseButtonPressed(false);
            SingletonGameObject<GameManager>.Instance().OnGameEnd();
            return FrontendManager.Action.MainMenu;
        }

        return FrontendManager.Action.Default;
    }
}
