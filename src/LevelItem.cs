using UnityEngine;

/// <summary>
/// The scene object that shows one kitchen item. GameManager holds the proto; each kitchen item
/// makes a copy when it enters the kitchen and destroys it when it leaves.
/// </summary>
public class LevelItem : MonoBehaviour
{
	private KitchenItem m_item;

	public void SetItem(KitchenItem item)
	{
		m_item = item;
	}

	void OnGUI()
	{
		if (m_item == null || Event.current.type != EventType.Repaint)
			return;

		GUI.depth = (int)GUIDepth.Game;
		m_item.Draw();
	}
}
