// Stand-in for the ad service: shows no ad, only logs that one was asked for.
public class AdsManager
{
	public static AdsManager Instance = new AdsManager();

	public void ShowAds()
	{
		UnityEngine.Debug.Log("Ad asked for (no ad service here)");
	}
}
