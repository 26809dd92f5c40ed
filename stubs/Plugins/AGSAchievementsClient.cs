// Stand-in for the Amazon GameCircle plugin's achievements client (AGSAchievementsClient). No
// service is reachable here: calls are taken, a request for the achievements fails.
using System;
using System.Collections.Generic;

#pragma warning disable 0067 // events this stand-in never raises (the service never answers so here)
public class AGSAchievementsClient
{
    public static event Action<string> UpdateAchievementSucceededEvent;
    public static event Action<string, string> UpdateAchievementFailedEvent;
    public static event Action<List<AGSAchievement>> RequestAchievementsSucceededEvent;
    public static event Action<string> RequestAchievementsFailedEvent;

    public static void UpdateAchievementProgress(string achievementId, float progress)
    {
    }

    public static void ShowAchievementsOverlay()
    {
    }

    public static void RequestAchievements()
    {
        RequestAchievementsFailedEvent?.Invoke("GameCircle is not available");
    }
}
