/*
 * Reports unlocked achievements to Amazon GameCircle. The constructor reads the current store from
 * StoreManager. On the Amazon store it swaps in the Amazon ID table and initialises the GameCircle
 * client. Once the service reports ready, the achievements already earned locally are collected
 * and the server's list is requested. IDs the server returns are dropped, and the rest are
 * submitted one at a time: each success or failure callback removes that ID and submits the next
 * one. On any other store, no call here reaches GameCircle.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterManager : Singleton<GameCenterManager>
{
    /// <summary>
    /// Indexed both by the id given to ReportAcievement and by position in AchievementManager's
    /// list, so entry order must match that list; the order here is not numeric, for example hc13
    /// is second.
    /// </summary>
    private string[] m_achIDs = new string[]
	{
		"grp.hc01",
		"grp.hc13",
		"grp.hc02",
		"grp.hc03",
		"grp.hc04",
		"grp.hc05",
		"grp.hc06",
		"grp.hc07",
		"grp.hc08",
		"grp.hc09",
		"grp.hc11",
		"grp.hc12",
		"grp.hc10",
		"grp.hc14",
		"grp.hc15",
		"grp.hc16",
		"grp.hc17",
		"grp.hc18",
		"grp.hc19",
		"grp.hc20",
	};

	/// <summary>
	/// Parallel to m_achIDs with the same 20 entries in the same order; the constructor replaces
	/// m_achIDs with it on the Amazon store.
	/// </summary>
	private string[] m_achIDsAmazon = new string[]
	{
		"hc01",
		"hc13",
		"hc02",
		"hc03",
		"hc04",
		"hc05",
		"hc06",
		"hc07",
		"hc08",
		"hc09",
		"hc11",
		"hc12",
		"hc10",
		"hc14",
		"hc15",
		"hc16",
		"hc17",
		"hc18",
		"hc19",
		"hc20",
	};

	/// <summary>
	/// 0 while GameCircle has not answered, 1 after OnServiceReady, -1 after OnServiceFailedReady;
	/// reporting and the overlay require exactly 1.
	/// </summary>
	private int m_authorised = 0;
	private StoreManager.Store m_store;
    /// <summary>
    /// Achieved IDs not yet pushed to the server; it is created in OnServiceReady, and every
    /// callback that reads it runs after that.
    /// </summary>
    List<string> m_achsToSubmit;

    public int IsAuthorized
	{
		get {return m_authorised;}
	}

	public GameCenterManager()
	{
		m_store = StoreManager.Instance().CurrentStore;

        if (m_store == StoreManager.Store.AMAZON_STORE)
        {
            m_achIDs = m_achIDsAmazon;
        }

        // Authenticate branches on m_store, so the store must be read before it.
        Authenticate();
	}

	void Authenticate()
	{
        if (m_store == StoreManager.Store.AMAZON_STORE)
		{
			AGSClient.ServiceReadyEvent += OnServiceReady;
			AGSClient.ServiceNotReadyEvent += OnServiceFailedReady;
			
			bool enableGameCircleNativePopups = false;
			bool enableGameCircleBanners = true;
			bool enableAds = false;
			AGSClient.Init(enableGameCircleNativePopups, enableGameCircleBanners, enableAds);
		}
	}

	/// <summary>
	/// id indexes the 20-entry table, so valid values are 0 to 19.
	/// </summary>
	public void ReportAcievement(int id)
	{
		ReportAcievement(m_achIDs[id]);	
	}

	private void ReportAcievement(string aid)
	{
		if (m_store == StoreManager.Store.AMAZON_STORE)
		{
			if (m_authorised == 1)
			{
				// Progress 100 reports the achievement as fully complete.
				AGSAchievementsClient.UpdateAchievementProgress(aid, 100);
			}
		}
	}

	public void ShowAcievementsPanel()
	{
        if (m_store == StoreManager.Store.AMAZON_STORE)
		{
			if (m_authorised == 1)
			{
				AGSAchievementsClient.ShowAchievementsOverlay();
			}
        }
    }

	public void ResetAchievs()
	{
	}

    void OnServiceReady()
	{
		m_authorised = 1;

		// now add our event listeners if the services is ready
		AGSAchievementsClient.UpdateAchievementSucceededEvent += OnUpdateAchievementSucceeded;
		AGSAchievementsClient.UpdateAchievementFailedEvent += OnUpdateAchievementFailed;

        // Position i in this list maps to m_achIDs[i], so the list must not have more entries than
        // the ID table.
        List<Achievement> achievements = SingletonGameObject<AchievementManager>.Instance().GetAchievements();
        int achCount = achievements.Count;
        m_achsToSubmit = new List<string>(20);
        for (int i = 0; i < achCount; i++)
        {
            if (achievements[i].IsAchieved())
            {
                m_achsToSubmit.Add(m_achIDs[i]);
            }
        }

		AGSClient.SetPopUpLocation(GameCirclePopupLocation.TOP_CENTER);
        // Submission starts only after the server list arrives, so achievements the server already
        // knows are not sent again.
        RequestAchievements();
	}
	
	void OnServiceFailedReady(string error)
	{
        m_authorised = -1;
	}

	void OnUpdateAchievementSucceeded(string achievementId)
	{
        CheckList(achievementId);
	}
	
	void OnUpdateAchievementFailed(string achievementId, string error)
	{
        CheckList(achievementId);
	}

    /// <summary>
    /// Removes the ID just handled and submits whichever ID is now first. Example: pending [hc01,
    /// hc05]; success for hc01 leaves [hc05] and reports it, and its success empties the list,
    /// which ends the chain. An empty string removes nothing, which is how the request callbacks
    /// start the chain.
    /// </summary>
    void CheckList(string lastAchId)
    {
        m_achsToSubmit.Remove(lastAchId);
        if (m_achsToSubmit.Count > 0)
        {
            ReportAcievement(m_achsToSubmit[0]);
        }
    }

    void RequestAchievements()
    {
        AGSAchievementsClient.RequestAchievementsFailedEvent += OnRequestAchievementsFailed;
        AGSAchievementsClient.RequestAchievementsSucceededEvent += OnRequestAchievementsSucceeded;

        AGSAchievementsClient.RequestAchievements();
    }

    /// <summary>
    /// Removes every ID the server returns and leaves only the others to submit.
    /// </summary>
    void OnRequestAchievementsSucceeded(List<AGSAchievement> achievements)
    {
        foreach(AGSAchievement ach in achievements)
        {
            m_achsToSubmit.Remove(ach.id);
        }
        CheckList(string.Empty);
    }

    /// <summary>
    /// When the request fails, the whole pending list is submitted anyway.
    /// </summary>
    void OnRequestAchievementsFailed(string error)
    {
        Debug.Log("GameCenter: Amazon OnRequestAchievementsFailed:" + error);
        CheckList(string.Empty);
    }
}
