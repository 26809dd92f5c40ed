/*
 * A serializable tutorial step. Game notifications call its On* methods, which pass through Check.
 * A matching start event activates the step, and the fail or end event closes it, raising
 * EventStarted, EventFailed or EventAchieved. A step whose end event is Default closes instead
 * when the last touch falls inside m_tapRect. An active step may pause the game through
 * Time.timeScale. Draw renders the arrow and text frame shifted by m_offset.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialMessage  {

	public enum Type
	{
		OnStartGame,
		OnShowPlayMenu,
		OnSpawn,	
		OnPrepared,
		OnCustomerCame,
		OnCustomerServed,
		OnTakeItem,
		OnItemReturn,
		OnDropItem,
		OnSpoiled,
		OnShowUpgradeMenu,
		OnButtonPressed,
		Default
	}
	
	[SerializeField]
	private string m_name;

	[SerializeField]
	private int m_arrowAngle;

	[SerializeField]
	private int m_number;
	
	[SerializeField]
	public Type m_startEvent;	
	
	[SerializeField]
	protected Type m_endEvent;  
	
	[SerializeField]
	protected Type m_failEvent;

	[SerializeField]
	private Label m_textLabel;   
	
	/// <summary>
	/// The meaning depends on the event. For OnStartGame it is level and location, for
	/// OnCustomerCame customer and level, for OnShowPlayMenu a level or 100, for OnShowUpgradeMenu
	/// a 0 or 1 branch. With OnTakeItem, -1 means finish on start.
	/// </summary>
	[SerializeField]
	protected int m_param;   
	
	[SerializeField]
	protected int m_param2;   
	
	[SerializeField]
	private bool m_pauseGame;

	[SerializeField]
	private Rect m_arrowPosition;
	
	[SerializeField]
	private bool m_inGame;

	protected Vector2 m_lastTouch;

	[SerializeField]
	protected bool m_config;


	private Rect m_textRect;
	private Rect m_arrowRect;

	/// <summary>
	/// The screen area tested against the last touch in Tick to close a step whose end event is
	/// Default.
	/// </summary>
	protected Rect m_tapRect;

	[SerializeField]
	protected Vector2 m_offset;

	[SerializeField]
	private float m_percentHeightOffset = 0.025f;

	/// <summary>
	/// Stored as screen fractions. ResetPosition turns it into pixels in m_offset.
	/// </summary>
	protected Vector2 m_startOffset = Vector2.zero;
    
	protected bool m_active = false;
	
	public virtual void Init()
	{
		m_textLabel.Init();
		
		m_textLabel.SetText(Util.Translate(m_textLabel.GetID()));
	   
	    // A zero arrow width means no arrow. The same test gates arrow drawing in Draw.
	    if (m_arrowPosition.width > 0)
		    m_arrowRect =  Util.ConvertToScreen(new Vector2(m_arrowPosition.x , m_arrowPosition.y), new Vector2(m_arrowPosition.width, m_arrowPosition.height));   
	}
  
	public virtual void DeInit()
	{		
	    //clear events
		EventStarted = null;
    	EventAchieved = null;
    	EventFailed = null;   
    	
    	m_active = false;
	}
	  
	public virtual void ResetPosition()
	{
		Init();

		m_offset = m_startOffset;
		m_offset.x *= Util.ResolutionCoef() * Screen.width;
		// Example on a 1000x600 screen: a start offset y of 0.2 gives 0.2 * (600 + 0.025 * 600) =
		// 123 px.
		m_offset.y *= Screen.height + m_percentHeightOffset * Screen.height; 
	}
	 
	public virtual void Tick()
	{  
	    if (Input.touchCount > 0)    
	    { 
	        m_lastTouch = Input.touches[0].position;	       
	    }
	   
		if (m_active && m_endEvent == Type.Default)
		{	
			
			Vector2 pos = Vector2.zero;
			
			pos = m_lastTouch;
			// Touch positions have their origin at the bottom-left and GUI rects at the top-left,
			// so y is flipped before Contains.
			pos.y = Screen.height - pos.y;
			
			
			if (m_tapRect.Contains(pos)) //press on tutorial indicator
			{   			   
			    if (m_startEvent == Type.OnStartGame)
			    {
			        if (SingletonGameObject<MainManager>.Instance().IsMiniGame())
			        {
						Achieve();
			        }
			        else if (!SingletonGameObject<ScheduleHelper>.Instance().HaveAction(Achieve))
			        {
    			        // Outside the mini game the start hint closes two seconds after the tap
    			        // rather than at once, scheduled once.
    			        Schedule.Action(Achieve, 2.0f);
			        }
			    }
			    else if (m_startEvent == Type.OnShowPlayMenu)
			    {
			        // On the play menu the tap counts only when SystemMessageManager reports
			        // WasActive as false.
			        if (!SingletonGameObject<SystemMessageManager>.Instance().WasActive())
			        {
			            Achieve();
			        }
			    }
			    else
			    {
				    Achieve();			       
			    }
			}
		}
	}

	public virtual void Draw()
	{
		// With m_config set, Init runs every frame, so the label text and arrow rect are re-read
		// from current values.
		if (m_config)
			Init();
		   
		if (m_active)
		{
			

			if (m_arrowPosition.width > 0)
			{
			    SimpleImage arrow = SingletonGameObject<TutorialManager>.Instance().GetArrow();
			
			    Rect rect = m_arrowRect;
			    rect.x +=  m_offset.x;
			    rect.y += m_offset.y;  
			
			    if (m_arrowAngle == 0)
			    {
			        arrow.Draw(rect);		
			    }
			    else
			    {
			        arrow.Draw(rect, m_arrowAngle, 1.0f, new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2), 1.0f);
			    }
			
			}
			
			SimpleImage textFrame = SingletonGameObject<TutorialManager>.Instance().GetBackground();
						
			
			
		    Rect textRect = m_textLabel.GetRect();
		    // The frame is widened by 0.02 of the screen width on each side. On a 1000 px screen
		    // it starts 20 px left of the text and is 40 px wider.
		    textRect.x +=  m_offset.x - 0.020f * Screen.width;
		    textRect.y += m_offset.y;
		    textRect.width += 0.040f * Screen.width;
		    
		    textFrame.Draw(textRect);
		    
		    textRect = m_textLabel.GetRect();
			textRect.x +=  m_offset.x;
			textRect.y += m_offset.y;
		    
		    m_textLabel.Draw(textRect);
		}
		   
	}

	public virtual void Reset()
	{
		m_active = false;		
	}
	
	public virtual void StartGame(int level, int location)
	{
		if (level == m_param && location == m_param2)
			Check(Type.OnStartGame);
	}
	
	public virtual void EndGame()
	{
		if (m_inGame)
			Fail();
	}

	public void OnShowPlayMenu()
	{
	    LevelProgress progress = SingletonGameObject<Profile>.Instance().Progress();
		int curlevel = progress.GetCurrentLevel(false);
		
		if (curlevel == m_param)
		{
		    Check(Type.OnShowPlayMenu);
		}  
		else if (m_param == 100 && curlevel > 0 && progress.IsComplitedInRelaxedMode(curlevel - 1) ) 
		{
		    Check(Type.OnShowPlayMenu);
		}   
	}

	public void OnShowUpgradeMenu()
	{
	    if (m_param == 0)
	    {	       
			int loc = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();		
	        if (!SingletonGameObject<UpgradesManager>.Instance().IsHaveAnyGrade())
	        {
	            // Fires only when no upgrade is owned and the player can afford one: 100 money in
	            // location 0, 150 in location 1.
	            if ((loc == 0 && SingletonGameObject<Profile>.Instance().Players().GetMoney() >= 100) || 
	            (loc == 1 && SingletonGameObject<Profile>.Instance().Players().GetMoney() >= 150))
	                Check(Type.OnShowUpgradeMenu);
	        }
	    } 
	    else if (m_param == 1)
	    {
	       if (SingletonGameObject<MainManager>.Instance().GetCurrentLevel() > 2 && SingletonGameObject<Profile>.Instance().Players().GetScoops() > 0)
	            Check(Type.OnShowUpgradeMenu);
	    }
	    
	}

	public virtual void OnSpawn()
	{
		Check(Type.OnSpawn);
	}
	

	public virtual void OnPrepared()
	{
		Check(Type.OnPrepared);
	}
	
	public virtual void OnCustomerCame(int customer, int level)
	{
		if (customer == m_param && level == m_param2)
			Check(Type.OnCustomerCame);
	}
	
	public virtual void OnButtonPressed()
	{
		Check(Type.OnButtonPressed);
	}
	

	public virtual void OnCustomerServed()
	{
		Check(Type.OnCustomerServed);
	}
	
	public virtual void OnTakeItem()
	{
		Check(Type.OnTakeItem);
	}
	
	public virtual void OnItemReturn()
	{
		Check(Type.OnItemReturn);
	}

	public virtual void OnDropItem()
	{
		Check(Type.OnDropItem);
	}

	public virtual void OnSpoiled(Vector2 pos, ActiveItem ai)
	{
        if (Check(Type.OnSpoiled))
        {
            if (ai != null)
            {
                 // The point comes from the item's collision rect, or else from pos. ResetPosition
                 // then rebuilds m_offset from m_startOffset.
                 m_startOffset = m_offset = ai.GetCollisionRect().position;
  	             m_offset.x *= Util.ResolutionCoef() * Screen.width;
		         m_offset.y *= Screen.height + m_percentHeightOffset * Screen.height;
            }
            else
            {
                 m_startOffset = m_offset = pos;	
                 m_offset.x *= Util.ResolutionCoef() * Screen.width;
		         m_offset.y *= Screen.height + m_percentHeightOffset * Screen.height;	
            }
            
            ResetPosition();     
        }
	}
	
	
	protected bool Check(Type type)
	{
	
		// Matches are tried in the order start, fail, end, and the first match wins. True means
		// the event was consumed.
		if (m_startEvent == type)
		{  
		    
		    // Spoiled hints are skipped once kitchen upgrade 2 is owned.
		    if (type == Type.OnSpoiled && SingletonGameObject<UpgradesManager>.Instance().GetKitchenUpgrade(2))
		        return false;
		        
		    Start();
		    
			return true;
		}
		
		
		if (m_failEvent == type)
		{			
			Fail();
			return true;
		}

		if (m_endEvent == type)
		{			
			Achieve();
			return true;
		}
		
		return false;
	}

	public void Achieve()
	{
		// The m_active guard makes repeat calls, such as the scheduled Achieve, raise the event
		// only once. Time scale and tutorial pause are restored.
		if (m_active)
		{   
			m_active = false;
			
			Time.timeScale = 1.0f;
			SingletonGameObject<TutorialManager>.Instance().SetTutorialPause(false);
			
			EventAchieved(this);	
			
		}
	}

	public void Fail()
	{
		if (m_active)
		{    
			m_active = false;	
			
			Time.timeScale = 1.0f;
			SingletonGameObject<TutorialManager>.Instance().SetTutorialPause(false);
			
			EventFailed(this);	
			
		}
	}
	
	
	public void Start()
	{
		// Clearing the last touch stops an earlier touch from closing the step at once in Tick.
		m_lastTouch = Vector2.zero;
		if (!m_active)
		{
			m_active = true;
			ResetPosition();
			if (m_pauseGame)
			{    
			    
				Time.timeScale = 0;
				SingletonGameObject<TutorialManager>.Instance().SetTutorialPause(true);
			}
			
			// Subclasses can react through ReCheck before listeners hear EventStarted. Starting a
			// step that is already active raises nothing.
			ReCheck();
			
			EventStarted(this);	
		}
		
		// Runs on every Start, so a step with end event OnTakeItem and m_param -1 finishes right
		// after it starts.
		if (m_endEvent == Type.OnTakeItem && m_param == -1)
			Achieve();
	}
	
	protected virtual void ReCheck()
	{}
	
	public virtual bool HandleInput()
	{
		return true;
	}
	
	public virtual void ResetText()
	{
		m_textLabel.SetText(Util.Translate(m_textLabel.GetID()));
	}
	
	
	public void ClearEventAchieved()
	{
		EventAchieved = null;
	}
	

	
	
	public event Action<TutorialMessage> EventStarted;
	public event Action<TutorialMessage> EventAchieved;
	public event Action<TutorialMessage> EventFailed;
	
	public string GetName()  
	{
		return m_name;
	}
	
	public int GetNumber()
	{
	   return m_number; 
	}
	
	public bool IsActive()
	{
		return m_active;
	}
	
	public Rect GetTapRect()
	{
	    return m_tapRect;
	}
}
