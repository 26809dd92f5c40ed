/*
 * Tracks the one cutscene currently loaded: LoadScene loads its scene additively by number, the
 * scene's Cutscene registers itself through RegisterCutscene, and the other methods play, pause,
 * resume or unload it. Unloading destroys the cutscene object and then, by cutscene number,
 * continues to the game, brings back the front end or resumes game music; OnGameOver loads number
 * 5.
 */
using System;

using UnityEngine;

public class CutsceneManager : Singleton<CutsceneManager>
{

    #region Variables
    int                     m_curNum = -1;
    public bool             m_isActive;
    Cutscene                m_curCutscene;
	
    bool					m_noMusicRestart = false;
    #endregion
    
    #region Methods
    public void LoadScene(int n)
    {
        m_curNum = n;
        // The scene name is cs_0 followed by the number, for example cs_03 for 3; m_isActive is
        // set before the cutscene has registered itself.
        Application.LoadLevelAdditive("cs_0" + n);
        m_isActive = true;
    }
    
    public void RegisterCutscene(Cutscene cutscene)
    {
        m_curCutscene = cutscene;
		SoundManager.Instance().RegisterSound(m_curCutscene.GetSource(), true);
    }
	
	public void UnloadCutscene( bool noNeed = false )
	{	
		// Nothing happens while the cutscene is paused, so an unload requested during a pause is
		// dropped rather than deferred.
		if (m_isActive && !m_curCutscene.IsPaused())
		{
			SoundManager.Instance().DeregisterSound(m_curCutscene.GetSource(), true);
			m_curCutscene = null;
			GameObject currCutscene = GameObject.Find("Cutscene");
			GameObject.Destroy(currCutscene);
			m_isActive = false;
			
			// noNeed skips the follow-up action below.
			if (noNeed)
			{
				return;
			}

			if (m_curNum > 0 && m_curNum != 5 && !FrontendManager.Instance().IsActive())
			{
				MainManager.Instance().LoadGame();
			}
			else if (m_curNum == 0)
			{
				Schedule.Action(ActivateFrontend, 0.3f);
			}
			else if (m_curNum == 5 && GameManager.IsAlive())
			{
				GameManager.Instance().audio.Play();
			}
		}
	}
    
    private void ActivateFrontend()
    {
    	if (m_noMusicRestart)
		{
        	FrontendManager.Instance().SetActive(true, false);
		}
		else
		{
        	FrontendManager.Instance().SetActive(true, true);
		}
		m_noMusicRestart = false;
    }

    public void OnShowPlayMenu()
    {
        if (m_curNum != 5) {
			UnloadCutscene(true);
            int location = MainManager.Instance().GetCurrentLocation();
            // Loads the location's cutscene only if the first level of that location, location
            // times CLevel.LevelCount, has not been played; location 0 never gets one here.
            if (location > 0 && !Profile.Instance().Progress().IsLevelPlayed(location * CLevel.LevelCount))
            {
                LoadScene(MainManager.Instance().GetCurrentLocation());
            }
        }
    }
    
    public void OnGameOver()
    {
        LoadScene(5);
    }
    
    public bool OnGameStart()
    {
		if (!MainManager.Instance().IsMiniGame())
		{
			int currLevel = MainManager.Instance().GetRealLevel();
			// Plays the cutscene only before the unplayed first level of a location other than 0;
			// otherwise the loaded cutscene is unloaded with its follow-up action.
			if ( (!Profile.Instance().Progress().IsLevelPlayed(currLevel) && MainManager.Instance().GetCurrentLocation() > 0 && MainManager.Instance().GetCurrentLevel() == 0) )
			{
				PlayCutscene();
				return true;
			}
		}
		
		UnloadCutscene( false );
		return false;
    }

    public void PlayCutscene()
    {
        if (m_curCutscene != null)
        {
			if (GameManager.IsAlive())
				GameManager.Instance().audio.Stop();
            m_curCutscene.Play();
            FrontendManager.Instance().SetActive(false, true);
        }
    }
    
    public bool IsActive()
    {
        if (m_curCutscene == null)
        {
            return false;
        }
        return m_curCutscene.IsActive();
    }
    
    public void ReCalcCutscene()
    {
        if (m_curCutscene == null)
        {
            return;
        }
        m_curCutscene.ReCalcCentralPoint();
    }
	
	public void Pause()
	{
		if (m_curCutscene == null)
		{
			return;
		}
		
		m_curCutscene.Pause();
	}
	
	public void Resume()
	{
		if (m_curCutscene == null)
		{
			return;
		}
		
		m_curCutscene.Resume();
	}
	
	public void SetNoMusicRestardOnUnload(bool value)
	{
		m_noMusicRestart = value;
	}
	
    #endregion
}
