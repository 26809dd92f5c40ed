/*
 * Starts every HUD animation it is given, advances them on each Tick and draws them from OnGUI at
 * GUI depth 98.
 */
using UnityEngine;

public class BackgroundAnimation : MonoBehaviour
{
	public void Tick(float delta)
	{
		foreach (HudAnimation hudAnimation in this.m_animations)
		{
			hudAnimation.Tick(delta);
		}
	}

	private void OnGUI()
	{
		GUI.depth = 98;
		// SetAnimations must run before the first Tick or OnGUI, since m_animations stays null
		// until then.
		foreach (HudAnimation hudAnimation in this.m_animations)
		{
			hudAnimation.Draw();
		}
	}

	public void SetAnimations(HudAnimation[] animations)
	{
		this.m_animations = animations;
		foreach (HudAnimation hudAnimation in this.m_animations)
		{
			hudAnimation.Play();
		}
	}

	private HudAnimation[] m_animations;
}
