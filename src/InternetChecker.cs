/*
 * Answers connectivity checks as a scene singleton, treating any reachability other than
 * NotReachable as online.
 */
using UnityEngine;

public class InternetChecker : SingletonGameObject<InternetChecker>
{
    protected override void Init()
    {
        Check();
    }

    public void Check()
    {
    }

    public bool HaveInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    void Update()
    {
    }
}
