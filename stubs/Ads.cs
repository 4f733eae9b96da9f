// Stand-in for the ads plug-in: a plain stand-in that shows no ads and only logs each request.
public class AdsHandler
{
    public static readonly AdsHandler Instance = new AdsHandler();

    public void LoadAd()
    {
        UnityEngine.Debug.Log("AdsHandler: ad requested");
    }
}
