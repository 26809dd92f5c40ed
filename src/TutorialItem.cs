/*
 * Tutorial steps built on TutorialMessage: a composite that plays a list of child steps in order,
 * and a single step that waits for a tap inside a screen rectangle. The composite passes each game
 * event to the base class's Check and, while active, forwards it to the current child. Progress
 * follows the children's events: a child's EventStarted attaches the achieved and failed handlers,
 * achievement moves to the next child and starts it, and failure steps back one child and restarts
 * it. The composite achieves itself after its last child, or early in one case tied to a kitchen
 * upgrade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CompositeTutorialMessage : TutorialMessage
{
    [SerializeField]
    protected List<TutorialItem> m_tutorialMessages;

    /// <summary>
    /// Index of the child that receives events, draws and ticks; the handlers below keep it within
    /// the list.
    /// </summary>
    protected int m_currentMessage = 0;

    public override void Init()
    {
        foreach (TutorialItem i in m_tutorialMessages)
        {
            i.Init();
        }

        // Only the first child is watched at first; each later child gets its start handler when
        // the one before it is achieved.
        m_tutorialMessages[0].EventStarted += OnSubitemStarted;
        m_currentMessage = 0;

        // A child whose start event is Default begins at once instead of waiting for a game event.
        if (m_tutorialMessages[0].m_startEvent == Type.Default)
        {
            m_tutorialMessages[0].Start();
        }
    }

    protected override void ReCheck()
    {
        if (m_tutorialMessages[0].m_startEvent == Type.Default)
        {
            m_tutorialMessages[0].Start();
        }
    }

    public override void DeInit()
    {
        base.DeInit();
        m_tutorialMessages[0].EventStarted -= OnSubitemStarted;
        foreach (TutorialItem i in m_tutorialMessages)
        {
            i.DeInit();
        }
    }

    public override void ResetPosition()
    {
        foreach (TutorialItem i in m_tutorialMessages)
        {
            i.ResetPosition();
        }
    }

    public override void Draw()
    {
        // In config mode every child is re-initialised on each draw so its rectangle is
        // recomputed; only the current child is drawn.
        if (m_config)
        {
            foreach (TutorialItem i in m_tutorialMessages)
            {
                i.Init();
            }
        }

        m_tutorialMessages[m_currentMessage].Draw();
    }

    public override void Reset()
    {
        // An active child still has the achieved and failed handlers attached, so they are removed
        // before the reset, and the first child's start handler is restored for the next run.
        if (m_tutorialMessages[m_currentMessage].IsActive())
        {
            m_tutorialMessages[m_currentMessage].EventAchieved -= OnSubitemAchieved;
            m_tutorialMessages[m_currentMessage].EventFailed -= OnSubitemFailed;
            m_tutorialMessages[0].EventStarted += OnSubitemStarted;
        }

        foreach (TutorialItem i in m_tutorialMessages)
        {
            i.Reset();
        }

        m_currentMessage = 0;
    }

    public override void OnSpawn()
    {
        Check(Type.OnSpawn);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnSpawn();
        }
    }

    public override void OnPrepared()
    {
        Check(Type.OnPrepared);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnPrepared();
        }
    }

    public override void OnCustomerCame(int customer, int level)
    {
        // Only the customer and level pair held in m_param and m_param2 triggers this composite's
        // own check; while active, children still receive every arrival.
        if (m_param == customer && m_param2 == level)
        {
            Check(Type.OnCustomerCame);
        }

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnCustomerCame(customer, level);
        }
    }

    public override void OnCustomerServed()
    {
        Check(Type.OnCustomerServed);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnCustomerServed();
        }
    }

    public override void OnButtonPressed()
    {
        Check(Type.OnButtonPressed);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnButtonPressed();
        }
    }

    public override void OnDropItem()
    {
        Check(Type.OnDropItem);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnDropItem();
        }
    }

    public override void OnItemReturn()
    {
        Check(Type.OnItemReturn);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnItemReturn();
        }
    }

    public override void OnTakeItem()
    {
        Check(Type.OnTakeItem);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnTakeItem();
        }
    }

    public override void OnSpoiled(Vector2 pos, ActiveItem ai)
    {
        // With kitchen upgrade 2 owned, a composite that starts on a spoiled item also ends on
        // one.
        if (m_startEvent == Type.OnSpoiled &&
            SingletonGameObject<UpgradesManager>.Instance().GetKitchenUpgrade(2))
        {
            m_endEvent = Type.OnSpoiled;
        }

        Check(Type.OnSpoiled);

        if (m_active)
        {
            m_tutorialMessages[m_currentMessage].OnSpoiled(pos, ai);
        }
    }

    private void OnSubitemStarted(TutorialMessage item)
    {
        // Clears the child's earlier achieved subscribers before attaching this one, then stops
        // listening for its start so it is hooked only once.
        m_tutorialMessages[m_currentMessage].ClearEventAchieved();
        m_tutorialMessages[m_currentMessage].EventAchieved += OnSubitemAchieved;
        m_tutorialMessages[m_currentMessage].EventFailed += OnSubitemFailed;
        m_tutorialMessages[m_currentMessage].EventStarted -= OnSubitemStarted;
    }

    private void OnSubitemAchieved(TutorialMessage item)
    {
        m_tutorialMessages[m_currentMessage].EventAchieved -= OnSubitemAchieved;
        // Post-increment: the handlers come off the finished child, then the index moves to the
        // next one.
        m_tutorialMessages[m_currentMessage++].EventFailed -= OnSubitemFailed;

        if (m_tutorialMessages.Count == m_currentMessage)
        {
            // The index stays on the last child, so Reset, Draw and Tick still find one.
            m_currentMessage--;
            Achieve();
        }
        else if (m_param == 0 && m_param2 == 0 && m_currentMessage == 7 &&
                 SingletonGameObject<UpgradesManager>.Instance().GetKitchenUpgrade(0))
        {
            // Reached only when both params are 0, seven children are done and kitchen upgrade 0
            // is owned; the remaining children are skipped.
            Achieve();
        }
        else
        {
            m_tutorialMessages[m_currentMessage].EventStarted += OnSubitemStarted;
            m_tutorialMessages[m_currentMessage].Start();
        }
    }

    private void OnSubitemFailed(TutorialMessage item)
    {
        m_tutorialMessages[m_currentMessage].EventAchieved -= OnSubitemAchieved;
        // Post-decrement: the handlers come off the failed child and the index steps back. A
        // failure at child 0 is clamped back to 0 below, so the first child simply restarts.
        m_tutorialMessages[m_currentMessage--].EventFailed -= OnSubitemFailed;

        if (m_currentMessage < 0)
        {
            m_currentMessage++;
        }

        m_tutorialMessages[m_currentMessage].EventStarted += OnSubitemStarted;
        m_tutorialMessages[m_currentMessage].Start();
    }

    public override bool HandleInput()
    {
        return m_tutorialMessages[m_currentMessage].HandleInput();
    }

    public override void Tick()
    {
        base.Tick();
        m_tutorialMessages[m_currentMessage].Tick();
    }

    public override void ResetText()
    {
        foreach (TutorialItem i in m_tutorialMessages)
        {
            i.ResetText();
        }
    }
}
[System.Serializable]
public class TutorialItem : TutorialMessage
{
    [SerializeField]
    private Rect m_tapPosition;

    /// <summary>
    /// Set only in OnSpoiled, together with m_useExternalRect, so the external-rectangle branches
    /// always have an item to read.
    /// </summary>
    private ActiveItem m_ai;
    private bool m_useExternalRect = false;

    public override void Init()
    {
        base.Init();

        if (!m_useExternalRect)
        {
            // Util.ConvertToScreen turns the serialized rectangle into screen units.
            m_tapRect = Util.ConvertToScreen(new Vector2(m_tapPosition.x, m_tapPosition.y), new Vector2(m_tapPosition.width, m_tapPosition.height));
        }
        else
        {
            Rect ar = m_ai.GetCollisionRect().resultRect;
            // Trims 10% off the top and the bottom of the item's collision rectangle; e.g. y 50
            // with height 100 gives y 60 with height 80.
            m_tapRect = new Rect(ar.xMin, ar.yMin + 0.1f * ar.height, ar.width, ar.height * 0.8f);
        }
    }

    public override void DeInit()
    {
        base.DeInit();
    }

    public override void ResetPosition()
    {
        base.ResetPosition();

        if (!m_useExternalRect)
        {
            m_tapRect = Util.ConvertToScreen(new Vector2(m_tapPosition.x, m_tapPosition.y), new Vector2(m_tapPosition.width, m_tapPosition.height));
        }
        else
        {
            Rect ar = m_ai.GetCollisionRect().resultRect;
            m_tapRect = new Rect(ar.xMin, ar.yMin + 0.1f * ar.height, ar.width, ar.height * 0.8f);
        }
    }

    public override void Draw()
    {
        base.Draw();

        if (m_config)
        {
            Init();
            Rect r = m_tapRect;
            if (!m_useExternalRect)
            {
                // The offset applies only to the configured rectangle, not to one taken from an
                // item.
                r.x += m_offset.x;
                r.y += m_offset.y;
            }
            GUI.Box(r, string.Empty);
        }
    }

    public override void OnSpoiled(Vector2 pos, ActiveItem ai)
    {
        base.OnSpoiled(pos, ai);

        if (ai != null && (m_startEvent == Type.OnSpoiled || m_failEvent == Type.OnSpoiled || m_endEvent == Type.OnSpoiled))
        {
            m_ai = ai;
            Rect ar = ai.GetCollisionRect().resultRect;
            m_tapRect = new Rect(ar.xMin, ar.yMin + 0.1f * ar.height, ar.width, ar.height * 0.8f);
            m_useExternalRect = true;
        }
    }

    public override bool HandleInput()
    {
        if (!m_active || SingletonGameObject<MainManager>.Instance().IsPause())
        {
            return false;
        }

        // A step that ends on Default reports the input as handled anywhere on screen while a game
        // is in progress.
        if (m_endEvent == Type.Default)
        {
            if (Singleton<ProgressManager>.Instance().IsGameInProgress())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        Vector2 tp = Vector2.zero;

        tp = new Vector2(m_lastTouch.x, m_lastTouch.y + Singleton<ElementsManager>.Instance().GetYOffset());

        // Flips Y so the touch point is measured from the top, like the rectangle it is tested
        // against.
        tp.y = Screen.height - tp.y;

        Rect tr = m_tapRect;
        if (!m_useExternalRect)
        {
            tr.x += m_offset.x;
            tr.y += m_offset.y;
        }

        if (tr.Contains(tp))
        {
            return true;
        }
        return false;
    }
}
