/*
 * Routes touch input to registered items each tick: it derives an input state from whether a touch
 * is present now and was present in the previous tick, flips the touch position vertically,
 * hit-tests every item and lets HandleInput act on each hit. One carried item at a time is
 * tracked; its hit-test point is lifted above the finger by an offset that eases in each tick, and
 * on release it goes to the first item that accepts it or is returned. Items are added and removed
 * through queues applied at the end of Tick.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ElementsManager : Singleton<ElementsManager>
{
    public enum InputState
    {
        IN_Move,
        IN_ClickIn,
        IN_Drag,
        IN_ClickOut
    };

    #region Variables
    List<ActiveItem>        m_elements;
    List<ActiveItem>        m_elementsToAdd;
    List<ActiveItem>        m_elementsToDelete;
    bool                    m_wasClicked = false;
    bool                    m_isCarryingItem = false;
    ActiveItem              m_carryingItem;
    InputState              m_inputState = InputState.IN_Move;
    Vector2                 m_lastTouch;
    float                   m_offsetY = 0;
    float                   m_offsetX = 0;
    /// <summary>
    /// Evaluated once at construction from Screen.dpi; for example 160 dpi gives 56 pixels of lift.
    /// </summary>
    float                   m_offsetYmax = 0.35f * Screen.dpi;
    float                   m_velocity = 8;
    #endregion

    #region Methods
	protected override void Init()
	{
        if (m_elements == null)
        {
            m_elements = new List<ActiveItem>();
        }
        if (m_elementsToAdd == null)
        {
            m_elementsToAdd = new List<ActiveItem>(2);
        }
        if (m_elementsToDelete == null)
        {
            m_elementsToDelete = new List<ActiveItem>(2);
        }
        m_offsetY = 0;
        m_offsetX = 0;
    }
    
    protected override void DeInit()
    {
        Clean();
    }
    
    public void Clean()
    {
        m_elements.Clear();
		m_elementsToAdd.Clear();
		m_elementsToDelete.Clear();
        m_carryingItem = null;
        m_wasClicked = false;
        m_isCarryingItem = false;
        m_inputState = InputState.IN_Move;
    }

    public void RegisterItem(ActiveItem dobj)
    {
        m_elementsToAdd.Add(dobj);
    }
    
    public void DeregisterItem(ActiveItem dobj)
    {
        m_elementsToDelete.Add(dobj);
    }
    
    public void Tick(float delta)
    {
        if (!ProgressManager.Instance().IsGameInProgress() || MainManager.Instance().IsPause())
        {
            return;
        }
    
        // Starts off-screen so that, with no touch, the position normally lies outside every
        // item's rect.
        Vector2 mPos = new Vector2(-200, 0);
        bool gotTouch = false;

        if (Input.touchCount > 0)
        {
            mPos = Input.touches[0].position;
			gotTouch = true;
            m_lastTouch = mPos;

        }
        
        // m_wasClicked remembers a touch in the previous tick: a new touch gives ClickIn, a
        // continuing touch gives Drag while carrying, and a released touch gives ClickOut at the
        // last touch position while carrying.
        if (m_wasClicked)
        {
            if (gotTouch)
            {
                if (m_isCarryingItem)
                {
                    m_inputState = InputState.IN_Drag;
                }
                else
                {
                    m_inputState = InputState.IN_Move;
                }
            }
            else
            {
                if (m_isCarryingItem)
                {
                    m_inputState = InputState.IN_ClickOut;
                    mPos = m_lastTouch;
                }
                else
                {
                    m_inputState = InputState.IN_Move;
                }
                m_wasClicked = false;
            }
        }
        else
        {
            if (gotTouch)
            {
                m_inputState = InputState.IN_ClickIn;
                m_wasClicked = true;
            }
            else 
            {
                m_inputState = InputState.IN_Move;
            }
        }
        
        // Flips y against the screen height before hit-testing against item rects.
        mPos = new Vector2(mPos.x, Util.GetScreenVect().y - mPos.y);

        // Decided before the item loop, because that loop may clear m_isCarryingItem when an item
        // receives the carried one.
        bool clearCarry = (m_isCarryingItem && m_inputState == InputState.IN_ClickOut) ? true : false;

        if (m_isCarryingItem)
        {
	        float deltaTime = delta;
    
        	// Clamping the step to 0.016 s keeps the lift from advancing slower than at 60 fps;
        	// with m_velocity 8 each tick moves it at least 7.68 pixels, so 56 pixels takes about
        	// 8 ticks.
        	if (deltaTime < 0.016f)    // 60 fps - min time value
	        	deltaTime = 0.016f;	
	        	
            float offsetX = 0;
            float offsetYmax = m_offsetYmax;
            if (m_carryingItem != null)
            {
                // The item's offset difference is multiplied by dpi into pixels, shifting x and
                // the lift target.
                offsetX += m_carryingItem.GetOffsetDiff().x * Screen.dpi;
                offsetYmax += m_carryingItem.GetOffsetDiff().y * Screen.dpi;
            }
            
            m_offsetX = offsetX;
            
            if (offsetYmax > 0)
            {
	            m_offsetY = Mathf.Min(offsetYmax, m_offsetY + deltaTime * 60 * m_velocity);
            }
            else
            {
	            m_offsetY = Mathf.Max(offsetYmax, m_offsetY - deltaTime * 60 * m_velocity);
            }
            
            // Moves the hit-test point right by the x offset and up by the lift, so the point
            // tested lies above the finger.
            mPos += Vector2.right * m_offsetX - Vector2.up * m_offsetY;
        }
        
        foreach (ActiveItem itm in m_elements)
        {
			if (itm.IsRegisterInput())
            {
                if (itm.GetCollisionRect().resultRect.Contains(mPos))
                {
                    HandleInput(itm, mPos);
                }
            }
        }
        
        if (m_isCarryingItem)
        {
            // Still carrying after a release means no item accepted it, so it is returned and the
            // offsets are reset.
            if (clearCarry)
            {
                m_carryingItem.Return();
                m_isCarryingItem = false;
                m_carryingItem = null;
                m_offsetY = 0;
                m_offsetX = 0;
            }
            else
            {
                m_carryingItem.Drag(mPos);
            }
        }

        // Additions are applied before removals, and both happen only after iteration, so items
        // registered or deregistered during input handling take effect on the next tick.
        if (m_elementsToAdd.Count > 0)
        {
    
            for (int i = 0; i < m_elementsToAdd.Count; i++)
            {
                m_elements.Add(m_elementsToAdd[i]);
            }
        
            m_elementsToAdd.Clear();
        }
        if (m_elementsToDelete.Count > 0)
        {
            
            for (int i = 0; i < m_elementsToDelete.Count; i++)
            {
                m_elements.Remove(m_elementsToDelete[i]);
            }
            
            m_elementsToDelete.Clear();
        }
    }
    
    void HandleInput(ActiveItem itm, Vector2 inputPos)
    {
        if (!ProgressManager.Instance().IsGameInProgress() || MainManager.Instance().IsPause())
        {
            return;
        }
    
        switch (m_inputState)
        {
            case InputState.IN_Move:
                itm.Activate();
                break;
            
            case InputState.IN_Drag:
                if (itm != m_carryingItem)
                {
                    // Highlighting marks possible targets while dragging; the carried item itself
                    // is skipped.
                    if (itm.CanReceiveItem(m_carryingItem))
                    {
                        itm.HighLight();
                    }
                }
                break;
        
			case InputState.IN_ClickIn:
				// When TutorialManager returns false, the touch is ignored and nothing is picked
				// up or touched.
				if (TutorialManager.Instance().HandleInput())
				{
	                if (itm.isDraggable)
	                {
	                    if (m_isCarryingItem)
	                    {
	                        return; // cannot carry more than one item
	                    }
	                    itm.Touch();
	                    m_carryingItem = itm;
	                    m_isCarryingItem = true;
	                    itm.Drag(inputPos);
	                    m_offsetY = 0;
	                    m_offsetX = 0;
	                }
	                else
	                {
	                    itm.Touch();
	                }
				}
                break;
            
            case InputState.IN_ClickOut:
				if (TutorialManager.Instance().HandleInput())
				{
	                if (m_isCarryingItem)
	                {
	                    // The first accepting item in m_elements takes the carried item; later
	                    // items in the same tick see m_isCarryingItem false and do nothing.
	                    if (itm != m_carryingItem)
	                    {
	                        if (itm.CanReceiveItem(m_carryingItem))
	                        {
	                            itm.ReceiveItem(m_carryingItem);
	                            m_carryingItem = null;
	                            m_isCarryingItem = false;
	                            m_offsetY = 0;
	                            m_offsetX = 0;
	                        }
	                    }
	                }
				}
                break;
    	}
    }
    
    public void SetCarryingItem(ActiveItem itm)
    {
        // Starts a carry without a ClickIn; m_wasClicked is left as it is, so the next tick's
        // state still follows the current touch.
        m_inputState = InputState.IN_Drag;
        m_isCarryingItem = true;
        m_carryingItem = itm;
    }
    
    public bool IsCarryingItem()
    {
        return m_isCarryingItem;
    }
    
    public void DropCurrentItem()
    {
        if (m_isCarryingItem)
        {
            m_carryingItem.Return();
            m_isCarryingItem = false;
            m_carryingItem = null;
            m_offsetY = 0;
            m_offsetX = 0;
        }
    }
    
    public float GetYOffset()
    {
        return m_offsetY;
    }
    #endregion
}
