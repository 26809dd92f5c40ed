/*
 * Summarises a finished day. Show snapshots today's profit and the money balance. Tick counts both
 * figures up on their labels, and on continue moves the player to the next location or finishes
 * the game. Draw paints the labels plus a coin effect at several vertical offsets. On the final
 * location, Show prepares the game-over cutscene and Tick plays it once.
 */
using System;
using UnityEngine;

[Serializable]
public class MiniGameResultScreen : FrontendPanel
{
    [SerializeField]
    private Label m_earnTodayTitle;
    [SerializeField]
    private Label m_earnTodayLabel;
    [SerializeField]
    private Label m_curBalanceTitle;
    [SerializeField]
    private Label m_curBalanceLabel;
    [SerializeField]
    private DynamicButton m_continueButton;
    [SerializeField]
    private Label m_label1;
    [SerializeField]
    private Label m_label2;

    [SerializeField]
    private Vector2 m_coinsPosition;
    [SerializeField]
    private Vector2 m_coinsSize;
    [SerializeField]
    private float[] m_coinsOffset;

    private int m_earnToday;
    /// <summary>
    /// Treated as the final balance; its label counts up to this value from m_curBalance -
    /// m_earnToday.
    /// </summary>
    private int m_curBalance;

    private CoinsEffect m_coins;
    private Rect m_coinsRect;

    private int m_curFrame;
    private float m_curTime;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        AudioSource effectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();

        m_earnTodayTitle.Init();
        m_earnTodayLabel.Init();
        m_curBalanceTitle.Init();
        m_curBalanceLabel.Init();

        m_continueButton.Init(atlas, effectSource);

        m_label1.Init();
        m_label2.Init();

        m_coinsRect = Util.ConvertToScreen(m_coinsPosition, m_coinsSize);
        m_coins = GameObject.Find("Coins").GetComponent<CoinsEffect>();
    }

    public void DeInit()
    {
        m_coins = null;
    }

    public override void Show()
    {
        m_earnToday = Singleton<ProgressManager>.Instance().GetProfit();
        m_curBalance = SingletonGameObject<Profile>.Instance().Players().GetMoney();
        
        m_curTime = 0;
        m_curFrame = 0;
        
        if (SingletonGameObject<MainManager>.Instance().GetCurrentLocation() == 4 && !SingletonGameObject<Profile>.Instance().Progress().GameEnded)
        {
            Singleton<CutsceneManager>.Instance().OnGameOver();
        }
    }

    public override FrontendManager.Action Tick(float delta)
    {
        m_curTime += delta;
        // Each tick with a positive delta adds 2 to both counters, whatever the delta. E.g. with
        // profit 50 and balance 300, the labels show 2 and 252 after the first tick, reach 50 and
        // 300 after 25 ticks, and then stay clamped.
        if (m_curTime > 0)
        {
            m_curFrame += 2;
            m_earnTodayLabel.SetText("$ " + Mathf.Clamp(m_curFrame, 0, m_earnToday));
            m_curBalanceLabel.SetText("$ " + Mathf.Clamp(m_curFrame + m_curBalance - m_earnToday, 0, m_curBalance));
        }

        if (m_continueButton.Tick(delta))
        {
            // Ordinary locations advance to the next one at level 0; the last location (4)
            // instead plays the ending cutscene once.
            if (SingletonGameObject<MainManager>.Instance().GetCurrentLocation() != 4)
            {
                SingletonGameObject<MainManager>.Instance().SetCurrentLocation((SingletonGameObject<MainManager>.Instance().GetCurrentLocation() + 1));
                SingletonGameObject<MainManager>.Instance().SetCurrentLevel(0);
            }
            else
            {
                if (!SingletonGameObject<Profile>.Instance().Progress().GameEnded)
                {
                    Singleton<CutsceneManager>.Instance().PlayCutscene();

                    // Saving the flag keeps this branch and the cutscene setup in Show from
                    // running again in later sessions.
                    SingletonGameObject<Profile>.Instance().Progress().GameEnded = true;
                    SingletonGameObject<Profile>.Instance().Progress().Save();
                }
            }

            // Every continue returns to the play menu, whichever branch ran.
            return FrontendManager.Action.PlayMenu;
        }

        return FrontendManager.Action.Default;
    }

    public override void Draw()
    {
        base.Draw();

        m_label1.Draw();
        m_label2.Draw();

        m_earnTodayTitle.Draw();
        m_earnTodayLabel.Draw();
        m_curBalanceTitle.Draw();
        m_curBalanceLabel.Draw();
        m_continueButton.Draw();

        float y = m_coinsRect.y;
        for (int i = 0; i < m_coinsOffset.Length; ++i)
        {
            // Each offset is a fraction of the screen height; e.g. 0.1 on a 720-pixel-high screen
            // moves the effect 72 pixels down. y is restored afterwards, so the offsets do not add
            // up.
            m_coinsRect.y += m_coinsOffset[i] * Screen.height;
            m_coins.Draw(m_coinsRect);
            m_coinsRect.y = y;
        }
    }
}
