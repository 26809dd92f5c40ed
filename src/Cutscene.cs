using UnityEngine;

/// <summary>
/// The cutscene of a "cs_0N" scene, on GameObject "Cutscene" with its music on the same object's
/// AudioSource. It registers with CutsceneManager when the scene starts and waits to be played;
/// played through, it ends through CutsceneManager.UnloadCutscene, which destroys it.
/// </summary>
public class Cutscene : MonoBehaviour
{
	// How long the cutscene plays, in seconds.
	[SerializeField]
	private float m_length = 10.0f;
	// Drawn full screen, centred on the screen's central point, while it plays.
	[SerializeField]
	private Texture2D m_frame;

	private bool m_active;
	private bool m_paused;
	private float m_time;
	private Vector2 m_centralPoint;

	void Start()
	{
		ReCalcCentralPoint();
		Singleton<CutsceneManager>.Instance().RegisterCutscene(this);
	}

	void Update()
	{
		if (!m_active || m_paused)
		{
			return;
		}

		m_time += Time.deltaTime;
		if (m_time >= m_length)
		{
			m_active = false;
			audio.Stop();
			Singleton<CutsceneManager>.Instance().UnloadCutscene();
		}
	}

	void OnGUI()
	{
		if (m_active)
		{
			GUI.DrawTexture(new Rect(m_centralPoint.x - Screen.width / 2, m_centralPoint.y - Screen.height / 2, Screen.width, Screen.height), m_frame);
		}
	}

	public AudioSource GetSource()
	{
		return audio;
	}

	public void Play()
	{
		m_time = 0.0f;
		m_active = true;
		m_paused = false;
		audio.Play();
	}

	public void Pause()
	{
		if (m_active && !m_paused)
		{
			m_paused = true;
			audio.Pause();
		}
	}

	public void Resume()
	{
		if (m_paused)
		{
			m_paused = false;
			audio.Play();
		}
	}

	public bool IsPaused()
	{
		return m_paused;
	}

	public bool IsActive()
	{
		return m_active;
	}

	/// <summary>
	/// Called when the screen size changes.
	/// </summary>
	public void ReCalcCentralPoint()
	{
		m_centralPoint = new Vector2(Screen.width / 2, Screen.height / 2);
	}
}
