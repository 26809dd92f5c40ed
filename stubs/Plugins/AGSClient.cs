// Stand-in for the Amazon GameCircle plugin's sign-in client (AGSClient). No service is reachable
// here: Init reports the service not ready.
using System;

#pragma warning disable 0067 // events this stand-in never raises (the service never answers so here)
public class AGSClient
{
    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    public static void Init(bool a, bool b, bool c)
    {
        ServiceNotReadyEvent?.Invoke("GameCircle is not available");
    }

    public static void SetPopUpLocation(GameCirclePopupLocation location)
    {
    }
}
