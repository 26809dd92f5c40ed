/*
 * Creates a new player entry from a name, an avatar choice and a mode choice. Show proposes a
 * default name made of the translated "lbl_player" text plus the lowest free number, and opens the
 * Android edit box through the current Unity activity. Each Tick passes the keyboard text through
 * the TextArea, writes the result back, and opens or closes the keyboard when the active or
 * inactive area is pressed. The OK button is enabled only while the name is not empty. Confirming
 * with OK or Enter shows a message for a duplicate name; otherwise it creates and saves the player
 * and returns to the main menu.
 */
using UnityEngine;

[System.Serializable]
public class CreatePlayer : FrontendPanel
{
    [SerializeField]
    private RadioButton m_avatarButtons;
    [SerializeField]
    private RadioButton m_modeButtons;
    [SerializeField]
    private TextArea    m_textArea;
    [SerializeField]
    private DynamicButton m_backButton;
    [SerializeField]
    private DynamicButton m_okButton;
    [SerializeField]
    private SimpleImage[] m_avatarImages;
    [SerializeField]
    private SimpleImage m_modeBack;
    [SerializeField]
    private SimpleImage m_nameBack;
    [SerializeField]
    private Label       m_choosePlayerLabel;
    [SerializeField]
    private Label       m_normalLabel;
    [SerializeField]
    private Label       m_relaxedLabel;
    [SerializeField]
    private ButtonArea  m_activeArea;
    [SerializeField]
    private ButtonArea  m_inactiveArea;

    /// <summary>
    /// Set in Draw from a Return or KeypadEnter key-down event and consumed in Tick, because
    /// Event.current is read only in Draw.
    /// </summary>
    private bool m_enterPressed;
    /// <summary>
    /// True while the name text is not empty; gates drawing and ticking of the OK button.
    /// </summary>
    private bool m_choosed;

    /// <summary>
    /// Non-null exactly while the edit box is open. ShowKeyboard, HideKeyboard and IsKeyboardActive
    /// all use it as the open flag.
    /// </summary>
    private AndroidJavaObject m_integrationActivity = null;
    private AndroidListener m_androidListener;

    public void ShowKeyboard(string text)
    {
        // Does nothing if the box is already open, so OnTextChanged is subscribed at most once per
        // opening.
        if (m_integrationActivity == null)
        {
            m_androidListener.OnTextChangedEvent += OnTextChanged;
            m_androidListener.ShowKeyboard(m_textArea.GetText());
            
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_integrationActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            m_integrationActivity.Call("ShowEditBox", 0, -Screen.height, Screen.width, 0);

            // Runs after m_integrationActivity is set, because SetKeyboardText does nothing while
            // the keyboard is inactive.
            SetKeyboardText(text);
        }
    }
    public void HideKeyboard()
    {
        if (m_integrationActivity != null)
        {
            // Undoes the subscription made in ShowKeyboard; clearing m_integrationActivity
            // afterwards marks the keyboard closed.
            m_androidListener.OnTextChangedEvent -= OnTextChanged;
            m_androidListener.HideKeyboard(m_textArea.GetText());

            m_integrationActivity.Call("HideEditBox");
            m_integrationActivity = null;            
        }
    }

    public string GetKeyboardText()
    {
        if (IsKeyboardActive())
        {
            return m_androidListener.GetCurText();
        }
        return string.Empty;
    }
    public void SetKeyboardText(string text)
    {
        // Skips the Java call when the edit box already holds this text, so Tick and OnTextChanged
        // do not resend the same string.
        if (IsKeyboardActive() && GetKeyboardText() != text)
        {
            m_integrationActivity.Call("SetText", text);
        }
    }
    public bool IsKeyboardActive()
    {
        return m_integrationActivity != null;
    }

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);
        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_avatarButtons.Init(atlas, source);
        m_textArea.Init();
        m_modeButtons.Init(atlas, source);
        // Mode state 0 becomes false and any other state becomes true when the player is created.
        m_modeButtons.SetCurrentState(0);

        m_backButton.Init(atlas, source);
        m_okButton.Init(atlas, source);

        foreach (SimpleImage image in m_avatarImages)
        {
            image.Init(atlas);
        }

        m_choosePlayerLabel.Init();
        m_normalLabel.Init();
        m_relaxedLabel.Init();

        m_modeBack.Init(atlas);
        m_nameBack.Init(atlas);

        m_activeArea.Init();
        m_inactiveArea.Init();

        // Needs a scene object named "AndroidListener" carrying an AndroidListener component.
        m_androidListener = GameObject.Find("AndroidListener").GetComponent<AndroidListener>();
    }
    public void DeInit()
    {

    }

    public override void Show()
    {
        m_choosed = false;

        m_avatarButtons.SetCurrentState(0);
        // Finds the lowest free default name: when names[k] equals name plus i, i grows and k is
        // reset to -1, so the scan restarts at slot 0. With label "P" and slots holding "P1" and
        // "P2", the result is "P3".
        int i = 1;

        string[] names = SingletonGameObject<Profile>.Instance().Players().GetPlayerNames();

        string name = Util.Translate("lbl_player");

       
        for (int k = 0; k < names.Length; ++k)
        {
            if (names[k] == name + i)
            {
                i++;
                k = -1;
            }
        }

        name += i;
        
        m_textArea.SetText(name);

        m_backButton.SetState(false);
        m_okButton.SetState(false);

        ShowKeyboard(name);

        m_textArea.SetFirstTick();
    }
    public override void Draw()
    {
        base.Draw();        

        m_avatarButtons.Draw();
        m_backButton.Draw();
        if (m_choosed)
        {
            m_okButton.Draw();
        }
        
        foreach (SimpleImage image in m_avatarImages)
        {
            image.Draw();
        }

        m_modeBack.Draw();
        m_nameBack.Draw();

        // In a frame where Enter is caught, the text field is neither drawn nor focused.
        // Otherwise, while the frontend is active, the text area is drawn under the control name
        // "TextField" and focus is forced to it every frame.
        if (Event.current.type == EventType.KeyDown &&
            (Event.current.keyCode == KeyCode.Return || Input.GetKeyDown(KeyCode.KeypadEnter)))
        {
            m_enterPressed = true;
        }
        else if (SingletonGameObject<FrontendManager>.Instance().IsActive())
        {
            GUI.SetNextControlName("TextField");
            m_textArea.Draw();
            GUI.FocusControl("TextField");
        }

        m_choosePlayerLabel.Draw();
        m_normalLabel.Draw();
        m_relaxedLabel.Draw();
        m_modeButtons.Draw();
    }
    public override FrontendManager.Action Tick(float delta)
    {
        // The text area processes the current keyboard text, and its return value is pushed back
        // to the edit box so that any change it makes shows in the native box.
        SetKeyboardText(m_textArea.Tick(GetKeyboardText(), IsKeyboardActive()));

        // When the listener reports the native keyboard closed, the local open state is closed as
        // well.
        if (m_integrationActivity != null && !m_androidListener.IsKeyboardActive())
        {
            HideKeyboard();
        }

        m_activeArea.Tick();

        // A press on the active area opens the keyboard. The inactive area is ticked only when the
        // active area is not pressed, and a press there closes the keyboard.
        if (m_activeArea.GetState() == ButtonArea.State.Pressed)
        {
            ShowKeyboard(m_textArea.GetText());
        }
        else
        {
            m_inactiveArea.Tick();
            if (m_inactiveArea.GetState() == ButtonArea.State.Pressed)
            {
                HideKeyboard();
            }
        }

        // m_choosed follows the text every frame: non-empty text enables OK and empty text
        // disables it.
        if (!m_choosed && m_textArea.GetText() != string.Empty)
        {
            m_choosed = true;
        }

        if (m_choosed && m_textArea.GetText() == string.Empty)
        {
            m_choosed = false;
        }

        if (m_backButton.Tick(delta))
        {
            HideKeyboard();
            Singleton<CutsceneManager>.Instance().SetNoMusicRestardOnUnload(true);
            return FrontendManager.Action.ChangePlayer;
        }

        if (m_choosed)
        {
            // m_enterPressed is consumed only here, while a name is present.
            if (m_okButton.Tick(delta) || m_enterPressed)
            {
                m_enterPressed = false;
                HideKeyboard();
                string[] names = SingletonGameObject<Profile>.Instance().Players().GetPlayerNames();
                bool alreadyExist = false;
                // Exact, case-sensitive comparison against every slot name, empty slots included.
                foreach (string str in names)
                {
                    if (str == m_textArea.GetText())
                    {
                        alreadyExist = true;
                    }
                }

                if (alreadyExist)
                {
                    SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.nameAlreadyExist);
                }
                else
                {
                    // The order is: create the player, load upgrades, start the cutscene, mark the
                    // first launch, then save the profile.
                    SingletonGameObject<Profile>.Instance().CreatePlayer(m_textArea.GetText(),  m_avatarButtons.GetCurrentState(),
                                                                                                m_modeButtons.GetCurrentState() == 0 ? false : true);
                    SingletonGameObject<UpgradesManager>.Instance().Load();
                    Singleton<CutsceneManager>.Instance().PlayCutscene();
                    SingletonGameObject<FrontendManager>.Instance().SetFirstLounch(true);
                    SingletonGameObject<Profile>.Instance().Save();
                    return FrontendManager.Action.MainMenu;
                }
            }
        }

        if (m_avatarButtons.Tick(delta))
        {
        }
        if (m_modeButtons.Tick(delta))
        {

        }
        
        return FrontendManager.Action.Default;
    }

    /// <summary>
    /// Called by the listener while the edit box is open; performs the same round trip as the start
    /// of Tick.
    /// </summary>
    void OnTextChanged(string text)
    {
        string keyboardText = GetKeyboardText();
        SetKeyboardText(m_textArea.Tick(keyboardText, IsKeyboardActive()));
    }
}
