/*
 * Static shortcut that forwards the connectivity question to the InternetChecker singleton.
 */
using UnityEngine;

internal static class InternetConnection
{
    public static bool Have()
    {
        return SingletonGameObject<InternetChecker>.Instance().HaveInternet();
    }
}
