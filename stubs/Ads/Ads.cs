// Stand-in for the ad plug-ins (Tapjoy offer wall and video: TapJoyGame; Unity Ads: UnityAdsManager).
// Each call prints a line and grants nothing.
using UnityEngine;

public class TapJoyGame : MonoBehaviour
{
	public void showTapjoyOffers()
	{
		StandIn.Print("tapjoy: offer wall shown");
	}

	public void showTapjoyVideo()
	{
		StandIn.Print("tapjoy: video shown");
	}
}

public class UnityAdsManager : MonoBehaviour
{
	public void ShowAd(int zone)
	{
		StandIn.Print("ad shown: zone " + zone);
	}
}
