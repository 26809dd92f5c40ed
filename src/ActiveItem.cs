using UnityEngine;

/// <summary>
/// Something on the game screen that ElementsManager hands touches to: it is tapped, carried,
/// dropped on another item, or takes a dropped item. Its collision rect is in screen pixels, y from
/// the top.
/// </summary>
public class ActiveItem
{
	protected ScreenRect m_rect = new ScreenRect();

	// Set for the frame when the item is hovered or can take the carried item; drawing clears it.
	protected bool m_highLight;

	public virtual bool isDraggable
	{
		get { return false; }
	}

	public virtual bool IsRegisterInput()
	{
		return true;
	}

	public ScreenRect GetCollisionRect()
	{
		return m_rect;
	}

	/// <summary>
	/// Extra lift while carried, in inches, over ElementsManager's own; no item has any.
	/// </summary>
	public Vector2 GetOffsetDiff()
	{
		return Vector2.zero;
	}

	public void Activate()
	{
		m_highLight = true;
	}

	public void HighLight()
	{
		m_highLight = true;
	}

	public virtual void Touch()
	{
	}

	/// <summary>
	/// The carried item follows the finger: position is its new centre in pixels.
	/// </summary>
	public void Drag(Vector2 position)
	{
		m_rect.resultPos = position;
	}

	/// <summary>
	/// Released where nothing took it.
	/// </summary>
	public virtual void Return()
	{
	}

	public virtual bool CanReceiveItem(ActiveItem item)
	{
		return false;
	}

	public virtual void ReceiveItem(ActiveItem item)
	{
	}
}
