// Stand-in for the Google Play in-app billing plugin's product details (GoogleSkuInfo); the game
// only passes the list along, so it holds nothing.
public class GoogleSkuInfo
{
}
