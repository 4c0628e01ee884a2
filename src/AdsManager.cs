/*
 * Plays Unity Ads rewarded videos. The first instance becomes the static singleton in Awake and
 * initializes the SDK in Start with a platform-chosen game ID. Callers either assign onAdResult
 * and call the parameterless ShowRewardedAds, or pass a callback to the overload. In both cases
 * the reward action runs only when the ad reports Finished.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first AdsManager to wake; any later instance leaves it unchanged.
	/// </summary>
	public static AdsManager instance = null;
	public Action onAdResult;
	public string androidId = "YOUR_ANDROID_GAME_ID";
	public string iosId = "YOUR_IOS_GAME_ID";
	string rewardedVideoZone = "rewardedVideo";
	// Use this for initialization
	void Awake () {
		if (instance == null)
		{
			instance = this;
		}
	}
	void Start () {
		// Only iPhone players get the iOS ID; every other platform, including the editor, gets the
		// Android ID.
		Advertisement.Initialize (SystemInfo.platform == RuntimePlatform.IPhonePlayer ? iosId : androidId);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.K))
		{
			ShowRewardedAds();
		}
	}
	// Know whether Unity Ads is ready or not !
	public bool GetRewardedUnityAdsReady()
	{
		if(Advertisement.IsReady(rewardedVideoZone))
		{
			return true;
		}
		if(Advertisement.IsReady())
		{
			return true;
		}
		return false;
	}

	// show unity rewarded videos !
	public void ShowRewardedAds()
	{
			Debug.Log("show Unity Rewarded ads video");
			if (Advertisement.IsReady(rewardedVideoZone))
			{
				Advertisement.Show(rewardedVideoZone, new ShowOptions()
				{
					resultCallback = result => 
					{
						// Only a finished ad gives the reward.
						if (result == ShowResult.Finished && onAdResult != null)
						{
							onAdResult();
						}
					}
				});
			}
			else
			{
				Debug.Log("Unity ads not ready");
			}
	}
	
	public void ShowRewardedAds(Action callback)
	{
		Debug.Log("show Unity Rewarded ads video");
		if (Advertisement.IsReady(rewardedVideoZone))
		{
			Advertisement.Show(rewardedVideoZone, new ShowOptions()
			{
				resultCallback = result => 
				{
					// Skipped or failed results, or a null callback, leave the reward uncalled.
					if (result == ShowResult.Finished && callback != null)
					{
						callback();
					}
				}
			});
		}
		else
		{
			Debug.Log("Unity ads not ready");
		}
	}
}
