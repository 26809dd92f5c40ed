using UnityEngine;

/// <summary>
/// A location's minigame (level index 15): coin piles lie at fixed places, a tap takes one for its
/// value and it comes back after a while, until the time is over.
/// </summary>
public class MiniGameConfig : MonoBehaviour
{
	// Seconds the minigame lasts.
	public float m_gameTime = 30f;

	// Top-left corners of the piles, in screen fractions.
	public Vector2[] m_coinPositions;

	// Size of a pile, in screen fractions.
	public Vector2 m_coinSize;

	// Coins earned by one tap.
	public int m_coinValue = 10;

	// Seconds before a taken pile shows again.
	public float m_respawnTime = 2f;
}
