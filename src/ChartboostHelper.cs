/*
 * Init starts the Chartboost Android plugin with an app identifier and an app signature.
 */
using UnityEngine;

public class ChartboostHelper
{
	public static void Init()
	{
		string appId = "YOUR_CHARTBOOST_APP_ID";
		string appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
		ChartBoostAndroid.init(appId, appSignature);
	}
}
