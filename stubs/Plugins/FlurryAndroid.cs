// Stand-in for the Flurry analytics plugin (FlurryAndroid): takes the calls, does nothing.
public class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool a, bool b)
    {
    }

    public static void onEndSession()
    {
    }
}
