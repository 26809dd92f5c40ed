/*
 * Init opens a Flurry analytics session and ends it when CrossPromoHelper raises OnDestroy.
 */
using UnityEngine;

public class FlurryHelper
{
	public static void Init()
	{
		string appId = "YOUR_FLURRY_API_KEY";
        FlurryAndroid.onStartSession(appId, false, false); 
        CrossPromoHelper.OnDestroy += () =>
        {
            FlurryAndroid.onEndSession();
        };
	}
}
