using UnityEngine;

/// <summary>
/// Loads scenes behind a full-screen "loading" box. IsLoading holds from Load until the second
/// Update after it, which follows the end-of-frame load; ImitateLoading shows the box for a short
/// real-time while without loading, as when a level is rebuilt in place.
/// </summary>
public class LoadingScreen : SingletonGameObject<LoadingScreen>
{
	private const float sm_imitateTime = 0.5f;

	private bool m_loading;
	private int m_updates;
	private float m_imitateEnd = -1.0f;

	public void Load(string sceneName)
	{
		m_loading = true;
		m_updates = 0;
		Application.LoadLevel(sceneName);
	}

	public bool IsLoading()
	{
		return m_loading || Time.realtimeSinceStartup < m_imitateEnd;
	}

	public void ImitateLoading()
	{
		// Real time, since the game may be paused with a zero time scale.
		m_imitateEnd = Time.realtimeSinceStartup + sm_imitateTime;
	}

	void Update()
	{
		if (m_loading)
		{
			m_updates++;
			if (m_updates >= 2)
			{
				m_loading = false;
			}
		}
	}

	void OnGUI()
	{
		if (IsLoading())
		{
			GUI.depth = 0;
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), Util.Translate("lbl_loading"));
		}
	}
}
