/*
 * Holds the Google Play license key set on the component and keeps its object across scene loads.
 */
using UnityEngine;


public class GooglePlayKeyHolder : MonoBehaviour
{
	public string GooglePlayLicenseKey = string.Empty;
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
