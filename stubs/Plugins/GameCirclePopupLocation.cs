// Stand-in for the Amazon GameCircle plugin's popup placement (GameCirclePopupLocation).
public enum GameCirclePopupLocation
{
    TOP_CENTER = 0,
}
