/*
 * Keeps a rectangle in resolution-independent units (fractions of the screen) and turns it into a
 * pixel Rect for GUI layout. ConvertToScreen must run before resultRect holds anything, and again
 * after a resolution change. It sets width, height and a centre point, then UpdateFromPos places
 * the rect around that centre. Setting resultPos or calling SetPos moves the pixel rect while
 * keeping the last computed size.
 */
using UnityEngine;

[System.Serializable]
public class ScreenRect
{
	//fields------------- 
    static float m_aspect16_9 = 16.0f/9.0f;
	Vector2 m_pos;						//positions and sizes in original resolution
    Vector2 m_size;
	
    Vector2 m_resPos;					
    Rect m_resRect;                      //result rect. Use this for UI.BeginArea, etc.
	//-------------
    public Vector2 position
    {
        get { return m_pos; }
        set { m_pos = value; }
    }

    public Vector2 size
    {
        get { return m_size; }
        set { m_size = value; }
    }
	
    public Rect resultRect
    {
        get { return m_resRect; }
    }

    public Vector2 resultPos
    {
        get { return m_resPos; }
        set 
        {
            m_resPos = value;
            UpdateFromPos();
        }
    }
    
	//functions---------
    public ScreenRect( float x, float y, float width, float heigth )
        :this( new Vector2( x, y ), new Vector2( width, heigth ), false )
    {
    }

	public ScreenRect()
		:this( Vector2.zero, Vector2.zero, false )
	{
	}
	
	public ScreenRect( ScreenRect srect )
	{		//copy constructor
		m_pos = srect.position;
		m_size = srect.size;
		m_resPos = srect.m_resPos;
		m_resRect = srect.resultRect;
	}
	
	public ScreenRect( Vector2 pos, Vector2 size, bool sizeOriginal )
	{
        // With sizeOriginal the size is given in pixels of the 1920x1080 reference and divided
        // down, so 960x540 becomes 0.5x0.5; the position is kept as passed.
        if( sizeOriginal )
        {
            m_pos = pos;
            m_size = new Vector2( size.x / Util.GetDefaultRes().x, size.y / Util.GetDefaultRes().y );
        }
        else
        {
            m_pos = pos;
            m_size = size;
        }
	}
    
    public ScreenRect( Rect rect )
    :this( new Vector2( rect.x, rect.y ), new Vector2( rect.width, rect.height ), false )
    {
    }
    
	public void SetPos( ScreenRect srect )
	{
		m_pos = srect.position;
		m_resPos = srect.m_resPos;
        UpdateFromPos();
	}

    public void ConvertToScreen()
    {
        Vector2 scrVect = Util.GetScreenVect();


        // Widths are stretched by the 16:9 aspect over the current one, and x spreads about the
        // screen centre. At 1440x1080 scale is 4/3 and deltaPos is 480, so width 0.5 gives 960 px
        // and x 0.5 maps to 720, the centre.
        float curRatio = scrVect.x / scrVect.y;
        float scale = m_aspect16_9 / curRatio;
        float deltaPos = (scale - 1) * scrVect.x;

        m_resRect.width = scale * m_size.x * scrVect.x;
        m_resRect.height = m_size.y * scrVect.y;

        m_resPos.x = m_pos.x * (scrVect.x + deltaPos)  - deltaPos / 2;
        m_resPos.y = m_pos.y * scrVect.y;

        UpdateFromPos();
    }
    
    void UpdateFromPos()
    {
        // m_resPos is the centre, so the rect is offset back by half its size.
        m_resRect.x = m_resPos.x - m_resRect.width / 2;
        m_resRect.y = m_resPos.y - m_resRect.height / 2;
    }

}
