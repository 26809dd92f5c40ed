// Stand-in for the Chartboost ads plugin (ChartBoostAndroid): takes the call, does nothing.
public class ChartBoostAndroid
{
    public static void init(string appId, string appSignature)
    {
    }
}
