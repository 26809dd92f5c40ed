// Stand-in for the Tapjoy ads plugin (TapjoyPlugin): takes the call, does nothing.
public class TapjoyPlugin
{
    public static void RequestTapjoyConnect(string appId, string secretKey)
    {
    }
}
