/*
 * Runs the game's tutorial messages. Load gathers the serialized composite and single messages
 * whose numbers the profile has not marked complete, initializes them and listens for each one to
 * start. Game and UI events are forwarded to every pending message. Once a message starts, it
 * becomes the current tutorial, and only that one is ticked, drawn and given input. An achieved
 * message is recorded in the profile and removed on the next Update; a failed one is reset and
 * waits to start again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : SingletonGameObject<TutorialManager>
{
    private List<TutorialMessage> m_tutorialList;
    private TutorialMessage m_currentTutorial;
    /// <summary>
    /// Holds an achieved message until Update removes it from m_tutorialList. OnAchieved may be
    /// raised while a broadcast loop is enumerating that list, and removing from it there would
    /// break the enumeration.
    /// </summary>
    private TutorialMessage m_messageToDelete;
    /// <summary>
    /// Only stored and returned here; nothing in this class reads it.
    /// </summary>
    private bool m_tutorialPause;
    [SerializeField] private CompositeTutorialMessage[] m_multiTutorialMessages;
    [SerializeField] private TutorialItem[] m_tutorialMessages;
    [SerializeField] private SimpleImage m_background;
    [SerializeField] private SimpleImage m_arrow;

    /// <summary>
    /// Gates only Update and OnGUI; event broadcasts to the messages still run while disabled.
    /// </summary>
    private bool m_enabled = true;

    /// <summary>
    /// Both images share the frontend atlas and are flagged for manual destruction.
    /// </summary>
    protected override void Init()
    {
        m_background.Init(SingletonGameObject<FrontendManager>.Instance().GetFrontendAtlas());
        m_arrow.Init(SingletonGameObject<FrontendManager>.Instance().GetFrontendAtlas());
        ResolutionHelper.OnResolutionChanged += ResetPosition;
        m_background.IsManualDestroy = true;
        m_arrow.IsManualDestroy = true;
    }

    /// <summary>
    /// Detaches the start handler and deinitializes each message, then drops the list, so Load must
    /// run before any broadcast is used again.
    /// </summary>
    protected override void DeInit()
    {
        if (m_tutorialList != null)
        {
            foreach (TutorialMessage msg in m_tutorialList)
            {
                msg.EventStarted -= OnStarted;
                msg.DeInit();
            }
            m_tutorialList.Clear();
            m_tutorialList = null;
        }
        ResolutionHelper.OnResolutionChanged -= ResetPosition;
    }

    /// <summary>
    /// Rebuilds the pending list, first deinitializing any previous messages so they stop calling
    /// OnStarted. Composite messages are added before single ones, which fixes the broadcast order.
    /// The 35 is only an initial capacity.
    /// </summary>
    public void Load()
    {
        if (m_tutorialList != null)
        {
            foreach (TutorialMessage msg in m_tutorialList)
            {
                msg.EventStarted -= OnStarted;
                msg.DeInit();
            }
        }

        m_tutorialList = new List<TutorialMessage>(35);

        ProfileTutorial tutorialStorage = SingletonGameObject<Profile>.Instance().Tutorial();
        foreach (CompositeTutorialMessage message in m_multiTutorialMessages)
        {
            if (!tutorialStorage.IsTutorialItemComplited(message.GetNumber()))
            {
                m_tutorialList.Add(message);
            }
        }

        foreach (TutorialItem message in m_tutorialMessages)
        {
            if (!tutorialStorage.IsTutorialItemComplited(message.GetNumber()))
            {
                m_tutorialList.Add(message);
            }
        }

        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.Init();
            msg.EventStarted += OnStarted;
        }
    }

    /// <summary>
    /// DeInit removes the resolution handler, so it is re-added after Load. Clearing the current
    /// tutorial stops Update and OnGUI from using a message that is no longer listed.
    /// </summary>
    public void Reset()
    {
        DeInit();
        Load();
        ResolutionHelper.OnResolutionChanged += ResetPosition;
        m_currentTutorial = null;
    }

    public void ResetText()
    {
        foreach (TutorialMessage tutorialMessage in m_tutorialList)
        {
            tutorialMessage.ResetText();
        }
    }

    public void ResetPosition()
    {
        if (m_tutorialList != null)
        {
            foreach (TutorialMessage tutorialMessage in m_tutorialList)
            {
                tutorialMessage.ResetPosition();
            }
        }
    }

    public void SetEnabled(bool enabled)
    {
        m_enabled = enabled;
    }

    /// <summary>
    /// Swaps the start listener for the outcome listeners, so a message is watched either for
    /// starting or for its result, never both.
    /// </summary>
    public void OnStarted(TutorialMessage item)
    {
        m_currentTutorial = item;
        item.EventStarted -= OnStarted;
        item.EventAchieved += OnAchieved;
        item.EventFailed += OnFailed;
    }

    /// <summary>
    /// Persists completion first, so a later Load skips this message's number.
    /// </summary>
    public void OnAchieved(TutorialMessage item)
    {
        SingletonGameObject<Profile>.Instance().Tutorial().CompliteTutorialItem(item.GetNumber());
        item.EventAchieved -= OnAchieved;
        item.EventFailed -= OnFailed;
        m_messageToDelete = item;
        m_currentTutorial = null;
    }

    /// <summary>
    /// The message stays in the list; after Reset it listens for start again, so it can be retried.
    /// </summary>
    public void OnFailed(TutorialMessage item)
    {
        item.EventAchieved -= OnAchieved;
        item.EventFailed -= OnFailed;
        item.Reset();
        m_currentTutorial = null;
        item.EventStarted += OnStarted;
    }

    /// <summary>
    /// Must be paired with EndGame. Calling it twice without EndGame subscribes the customer
    /// handlers twice, and each customer event is then forwarded twice.
    /// </summary>
    public void StartGame(int level, int location)
    {
        CustomerManager.Instance().EventCustomerCame += OnCustomerCame;
        CustomerManager.Instance().EventCustomerServed += OnCustomerServed;
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.StartGame(level, location);
        }
    }

    public void OnShowPlayMenu()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnShowPlayMenu();
        }
    }

    public void OnShowUpgradeMenu()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnShowUpgradeMenu();
        }
    }

    public void OnButtonPressed()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnButtonPressed();
        }
    }

    public void EndGame()
    {
        CustomerManager.Instance().EventCustomerCame -= OnCustomerCame;
        CustomerManager.Instance().EventCustomerServed -= OnCustomerServed;

        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.EndGame();
        }
    }

    public void OnSpawn()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnSpawn();
        }
    }

    public void OnPrepared()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnPrepared();
        }
    }

    public void OnCustomerCame(int customer, int level)
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnCustomerCame(customer, level);
        }
    }

    /// <summary>
    /// The statistics key is not passed on; messages only learn that a customer was served.
    /// </summary>
    public void OnCustomerServed(Statistics.Key key)
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnCustomerServed();
        }
    }

    /// <summary>
    /// Spoilage outside a running game is ignored.
    /// </summary>
    public void OnSpoiled(Vector2 pos, ActiveItem ai)
    {
        if (!Singleton<ProgressManager>.Instance().IsGameInProgress())
        {
            return;
        }

        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnSpoiled(pos, ai);
        }
    }

    public void OnDropItem()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnDropItem();
        }
    }

    public void OnTakeItem()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnTakeItem();
        }
    }

    public void OnReturnItem()
    {
        foreach (TutorialMessage msg in m_tutorialList)
        {
            msg.OnItemReturn();
        }
    }

    /// <summary>
    /// The tick comes before the removal, so a message achieved during its own Tick is removed in
    /// that same frame.
    /// </summary>
    private void Update()
    {
        if (!m_enabled)
        {
            return;
        }

        if (m_currentTutorial != null)
        {
            m_currentTutorial.Tick();
        }

        if (m_messageToDelete != null)
        {
            m_tutorialList.Remove(m_messageToDelete);
            m_messageToDelete = null;
        }
    }

    public void OnGUI()
    {
        if (!m_enabled)
        {
            return;
        }

        if (m_currentTutorial != null)
        {
            // In Unity's immediate-mode GUI, a lower depth draws on top of GUI calls made with a
            // higher depth.
            GUI.depth = 4;
            m_currentTutorial.Draw();
        }
    }

    /// <summary>
    /// Returns true when no tutorial is active; otherwise the active message decides.
    /// </summary>
    public bool HandleInput()
    {
        if (m_currentTutorial == null)
        {
            return true;
        }

        return m_currentTutorial.HandleInput();
    }

    public bool IstutorialPause()
    {
        return m_tutorialPause;
    }

    public void SetTutorialPause(bool pause)
    {
        m_tutorialPause = pause;
    }

    public TutorialMessage GetCurrentTutorial()
    {
        return m_currentTutorial;
    }

    /// <summary>
    /// Requires an active tutorial (see Active); m_currentTutorial is dereferenced without a check.
    /// </summary>
    public void StopCurrentTutorial()
    {
        m_currentTutorial.Fail();
    }

    /// <summary>
    /// Counts every serialized message, completed ones included. For example, 3 composite plus 10
    /// single gives 13, even if only 2 are still pending.
    /// </summary>
    public int GetMessageCount()
    {
        return (m_multiTutorialMessages.Length + m_tutorialMessages.Length);
    }

    public SimpleImage GetBackground()
    {
        return m_background;
    }

    public SimpleImage GetArrow()
    {
        return m_arrow;
    }

    public bool Active()
    {
        return (null != m_currentTutorial);
    }
}
