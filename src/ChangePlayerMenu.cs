/*
 * Lets the user pick, create or delete one of the profile's player slots. Each slot has a player
 * button, a delete button and an avatar rectangle, which Init converts to screen space. Show
 * labels the buttons from the profile's name list and hides the delete button of empty slots; Draw
 * shows an avatar only for named slots. In Tick, an empty slot leads to player creation, and a
 * named slot is loaded before returning to the main menu. Delete asks for confirmation through
 * SystemMessageManager and finishes in OnDeletePlayerMessage.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangePlayerMenu : FrontendPanel
{
    [SerializeField]
    private SimpleImage[]   m_avatars;
    /// <summary>
    /// Init loops over m_playerButtons.Length and indexes the delete buttons, avatar positions and
    /// m_rects with the same i, so each of those arrays must be at least that long.
    /// </summary>
    [SerializeField]
    private DynamicButton[] m_playerButtons = new DynamicButton[CProfile.MAX_PLAYERS];
    [SerializeField]
    private DynamicButton[] m_deleteButtons = new DynamicButton[CProfile.MAX_PLAYERS];
    [SerializeField]
    private Rect[]          m_avatarPositions = new Rect[CProfile.MAX_PLAYERS];

    /// <summary>
    /// Slot chosen for deletion, held between the delete press and the confirmation callback.
    /// </summary>
    private int m_selectedPlayer;

    private Rect[] m_rects = new Rect[CProfile.MAX_PLAYERS];

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);
        AudioSource source = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        for (int i = 0; i < m_playerButtons.Length; ++i)
        {
            m_playerButtons[i].Init(atlas, source);
            m_deleteButtons[i].Init(atlas, source);

            m_rects[i] = Util.ConvertToScreen(  new Vector2(m_avatarPositions[i].x, m_avatarPositions[i].y),
                                                        new Vector2(m_avatarPositions[i].width, m_avatarPositions[i].height));
        }

        foreach (SimpleImage image in m_avatars)
        {
            image.Init(atlas);
        }
    }
    public void DeInit()
    {

    }

    public override void Show()
    {
        base.Show();
        string[] names = SingletonGameObject<Profile>.Instance().Players().GetPlayerNames();
        for (int i = 0; i < names.Length; ++i)
        {
            // An empty name marks an unused slot: its delete button is hidden and the player
            // button shows its default text.
            if (names[i] == string.Empty)
            {
                m_deleteButtons[i].SetVisible(false);
                m_playerButtons[i].SetDefaultText();
            }
            else
            {
                m_deleteButtons[i].SetVisible(true);
                m_playerButtons[i].SetText(names[i]);
            }
        }
    }
    public override void Draw()
    {
        base.Draw();

        string[] names = SingletonGameObject<Profile>.Instance().Players().GetPlayerNames();
        for (int i = 0; i < m_playerButtons.Length; ++i)
        {
            m_playerButtons[i].Draw();
            m_deleteButtons[i].Draw();

            if (names[i] != string.Empty)
            {
                // GetAvatars()[i] is the avatar index stored for slot i. It selects which
                // m_avatars image is drawn in that slot's rectangle, so it must be below
                // m_avatars.Length.
                m_avatars[SingletonGameObject<Profile>.Instance().Players().GetAvatars()[i]].Draw(m_rects[i]);
            }
        }
    }
    public override FrontendManager.Action Tick(float delta)
    {
        for (int i = 0; i < m_playerButtons.Length; ++i)
        {
            if (m_playerButtons[i].Tick(delta))
            {
                // An empty slot is only made current before going to creation. A named slot is
                // switched to with ChangePlayer and its upgrades are loaded before returning to
                // the main menu.
                if (SingletonGameObject<Profile>.Instance().Players().GetPlayerNames()[i] == string.Empty)
                {
                    SingletonGameObject<Profile>.Instance().Players().SetCurrentPlayer(i);
                    SingletonGameObject<FrontendManager>.Instance().SetFirstLounch(true);
                    return FrontendManager.Action.CreatePlayer;
                }
                else
                {
                    SingletonGameObject<Profile>.Instance().ChangePlayer(i);
                    SingletonGameObject<UpgradesManager>.Instance().Load();
                    SingletonGameObject<FrontendManager>.Instance().SetFirstLounch(true);
                    return FrontendManager.Action.MainMenu;
                }
            }
            else if (m_deleteButtons[i].Tick(delta))
            {
                m_selectedPlayer = i;
                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.deletePlayer);
                // A handler is subscribed on each delete press and removes itself on its first
                // callback, so each confirmation answers one request.
                SingletonGameObject<SystemMessageManager>.Instance().OnSelected += OnDeletePlayerMessage;
            }
        }

        return FrontendManager.Action.Default;
    }

    void OnDeletePlayerMessage(int action)
    {
        SingletonGameObject<SystemMessageManager>.Instance().OnSelected -= OnDeletePlayerMessage;
        // Only action 1 deletes. After deletion the profile is saved and Show runs again to
        // refresh the slot labels.
        if (action == 1)
        {
            SingletonGameObject<Profile>.Instance().DeletePlayer(m_selectedPlayer);
            SingletonGameObject<Profile>.Instance().Save();
            Show();
        }
    }
}
