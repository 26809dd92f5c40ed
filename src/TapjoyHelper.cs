/*
 * On Android, attaches the current thread to the JVM, then requests a Tapjoy connection with an
 * app ID and secret key.
 */
using UnityEngine;

public class TapjoyHelper
{
	public static void Init()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJNI.AttachCurrentThread();
		}
		string appId = "YOUR_TAPJOY_APP_ID";
		string secretKey = "YOUR_TAPJOY_SECRET_KEY";
		TapjoyPlugin.RequestTapjoyConnect(appId, secretKey);
	}
}
