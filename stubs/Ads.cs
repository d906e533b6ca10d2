// Stand-in for the ad SDKs that the scripts call (BeeAdsSDK's AdsSDKManager and GoogleMobileAds' AdPosition):
// no ad is shown here; each call prints a line naming the ad.
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace BeeAdsSDK
{
	public class AdsSDKManager : MonoBehaviour
	{
		public void showBanner(AdPosition position) => Console.WriteLine("ad: banner " + position);
		public void ShowAdd() => Console.WriteLine("ad: interstitial");
	}
}

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }
}
