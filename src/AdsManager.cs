/*
 * Wraps Unity Ads: initializes on Awake, shows a plain ad when one is ready, and shows the
 * rewarded zone with a result callback.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : Singleton<AdsManager>
{
	string rewardedZoneID = "rewardedVideo";
	void Awake()	{
		Advertisement.Initialize("YOUR_GAME_ID");
	}

	public void ShowAd()	{
		if(Advertisement.IsReady())
			Advertisement.Show();
	}

	public bool IsRewardedVideoReady()	{
		return Advertisement.IsReady(rewardedZoneID);
	}

	public void ShowRewardedVideo(Action<ShowResult> callback)	{
		// When the zone is not ready, the callback is never invoked.
		if(Advertisement.IsReady(rewardedZoneID))	{
			var option = new ShowOptions();
			option.resultCallback = callback;
			Advertisement.Show(rewardedZoneID, option);
		}
	}
}
