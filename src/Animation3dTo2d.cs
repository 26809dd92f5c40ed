/*
 * Draws an image with text labels in OnGUI, placed and turned by the animated transform. Init must
 * run first: it prepares the image, labels and firework, and it turns drawing on. Play restarts
 * the animation and chooses which labels appear. AnimationEnd calls AnimationEnded and stops
 * drawing. Tick moves the firework forward using real-time steps, and SetEnabled freezes or
 * resumes the "new_Open" clip along with drawing and ticking.
 */
using UnityEngine;

public class Animation3dTo2d : MonoBehaviour 
{
	[SerializeField]
	private SimpleImage m_image = null;
	
	[SerializeField]
	private Label m_line1 = null;
	
	[SerializeField]
	private Label m_line2 = null;
	
	[SerializeField]
	private Label m_line3 = null;
	
	[SerializeField]
	private Label m_line4 = null;
	
	[SerializeField]
	private Label m_lineLetsGo = null;
	
	[SerializeField]
	private Label m_lineTimeOut = null;
	
	[SerializeField]
	private Firework m_firework = null;
	
	public delegate void Delegate();
	public Delegate AnimationEnded;
	
	private Vector2 m_pivot = new Vector2();
	private Matrix4x4 m_matrix = new Matrix4x4();
	
	private Rect m_rect = new Rect();
	private Vector2 m_pos = new Vector2();
	
	private bool m_active = false;
	
	private float m_prevTime = 0;

	private bool m_open = false;
	
	private bool m_enabled = false;

	public void Init()
	{
		TextureAtlas atlas = HudManager.Instance().GetHudAtlas();
		m_image.Init(atlas);
		
		
		// The first screen rect comes from the zero position and is used only to scale the labels
		// below.
		m_rect = Util.ConvertToScreen(m_pos, m_image.GetSize());
		
	    m_firework.Init();
	    
	    m_line1.Init();  
		m_line2.Init();  
		m_line3.Init();   
		m_line4.Init();   
		
		m_lineLetsGo.Init();   
		m_lineTimeOut.Init();   
		  
		// Each label's stored position is a fraction of the image rect. For example, x 0.1 against
		// a 400 px wide image gives 40 px. That value is relative to the group opened in OnGUI.
		m_line1.SetRect(new Rect(m_line1.GetPosition().x * m_rect.width, m_line1.GetPosition().y * m_rect.height, m_line1.GetPosition().width * m_rect.width, m_line1.GetPosition().height * m_rect.height));
		m_line2.SetRect(new Rect(m_line2.GetPosition().x * m_rect.width, m_line2.GetPosition().y * m_rect.height, m_line2.GetPosition().width * m_rect.width, m_line2.GetPosition().height * m_rect.height));
		m_line3.SetRect(new Rect(m_line3.GetPosition().x * m_rect.width, m_line3.GetPosition().y * m_rect.height, m_line3.GetPosition().width * m_rect.width, m_line3.GetPosition().height * m_rect.height));
		m_line4.SetRect(new Rect(m_line4.GetPosition().x * m_rect.width, m_line4.GetPosition().y * m_rect.height, m_line4.GetPosition().width * m_rect.width, m_line4.GetPosition().height * m_rect.height));		  
	
		m_lineLetsGo.SetRect(new Rect(m_lineLetsGo.GetPosition().x * m_rect.width, m_lineLetsGo.GetPosition().y * m_rect.height, m_lineLetsGo.GetPosition().width * m_rect.width, m_lineLetsGo.GetPosition().height * m_rect.height));		  
		m_lineTimeOut.SetRect(new Rect(m_lineTimeOut.GetPosition().x * m_rect.width, m_lineTimeOut.GetPosition().y * m_rect.height, m_lineTimeOut.GetPosition().width * m_rect.width, m_lineTimeOut.GetPosition().height * m_rect.height));		  
		  
		  
		m_enabled = true;
	}
	
		
	private void Start ()
	{
		Singleton<SoundManager>.Instance().RegisterSound(audio, false);
	}
    
    void OnDestroy ()
    {
		Singleton<SoundManager>.Instance().DeregisterSound(audio, false);
    }
	
	private void OnGUI()
	{ 
		
		if (!m_enabled)
			return;
		  
		if (m_active)
		{
			// The screen anchor mirrors the transform and centres it. For example, localPosition.x
			// 0.2 with scale.x 0.4 gives 1 - 0.2 - 0.2 = 0.6.
			m_pos.Set(1.0f - transform.localPosition.x - transform.localScale.x / 2,  1.0f - transform.localPosition.y - transform.localScale.y / 2); 
			
			m_rect = Util.ConvertToScreen(m_pos, m_image.GetSize());
		
			GUI.depth = 3;
			
			// The quaternion's y part is the sine of half the turn about y: twice its arcsine, in
			// degrees.
			float angle = 2f * Mathf.Asin(transform.rotation.y) * Mathf.Rad2Deg;
			
		    m_pivot.Set(m_rect.x + m_rect.width / 2, m_rect.y + m_rect.height / 2);
			
		    // GUI.matrix is saved before the rotation and restored after EndGroup, so the turn
		    // does not spread to later GUI drawing, including the firework.
		    m_matrix = GUI.matrix;
		    GUIUtility.RotateAroundPivot(angle, m_pivot);
			
			m_image.Draw(m_rect);		    
		    
		    // The group makes the label rects, scaled in Init, relative to the image's top-left
		    // corner.
		    GUI.BeginGroup(m_rect); 
		    	    
			if (m_open)
		    {           
		        if (!SingletonGameObject<MainManager>.Instance().IsMiniGame())
		        {
		            m_line1.Draw();  
			        m_line2.Draw();  
			        m_line3.Draw();    
		        }
		        else
		        {
		            m_lineLetsGo.Draw(); 
		        }
		        
		    }
		    else
		    {				          
		        if (!SingletonGameObject<MainManager>.Instance().IsMiniGame())
		        {
			        m_line4.Draw(); 
		        }
		        else
		        {		           
		             m_lineTimeOut.Draw(); 
		        }
		    } 
			
		    GUI.EndGroup(); 
		    
		    GUI.matrix = m_matrix; 
			
			m_firework.Draw(); 
		}	
	}
	
	public void Play(bool open)
	{ 
		m_active = true;
		
		m_open = open;
		 
		// The firework and sound play only when closing and only if the star goal is met.
		// Resetting m_prevTime keeps the first Tick delta small.
		if (!open)
		{
		    if (Singleton<ProgressManager>.Instance().IsStarGoalAchieved())
		    {
		        m_firework.Play();
		        audio.Play();
			    m_prevTime = Time.realtimeSinceStartup;
		    }
		}
		
		// Stopping first means a second Play restarts the clip from its start.
		if (animation.isPlaying)
		    animation.Stop();
		animation.Play();
	}
    
    public void RetranslateLines()
    {
        m_line1.Retranslate();
		m_line2.Retranslate();
		m_line3.Retranslate();
		m_line4.Retranslate();
		
		m_lineLetsGo.Retranslate();
		m_lineTimeOut.Retranslate();
    }

	public void AnimationEnd()
	{ 
		AnimationEnded();
		m_active = false;
	}
	
	public void Tick()
	{
		if (!m_enabled)
			return;
			
		// Real time is used, so the firework keeps moving while Time.timeScale is 0.
		float deltaTime = Time.realtimeSinceStartup - m_prevTime;	
		
		// A gap longer than 0.1 s, such as after a 5 s stall, becomes 0 so the firework does not
		// jump ahead.
		if (deltaTime > 0.1f)
			deltaTime = 0;
			
		m_prevTime = Time.realtimeSinceStartup;
		 
		m_firework.Tick(deltaTime);
	}
	
	public void SetEnabled(bool enabled)
	{
		// A speed of 0 freezes the "new_Open" clip where it stands, and 1 resumes it.
		if (!enabled)
		    animation["new_Open"].speed = 0;
		else
		    animation["new_Open"].speed = 1;
		    
		m_enabled = enabled; 
	}
}
