using System;
using System.Collections;
using UnityEngine;

public class NorvitiaNetwork : MonoBehaviour
{
	// The feeds' addresses are settings of the scene; none set: nothing is fetched.
	public string promoFeedUrl = string.Empty;
	public string bannerFeedUrl = string.Empty;

	public static NorvitiaNetwork Instance
	{
		get
		{
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(NorvitiaNetwork)) as NorvitiaNetwork;
			}
			return s_Instance;
		}
	}
	private static NorvitiaNetwork s_Instance = null;

	/// <summary>
	/// Fetches the promo and banner feeds, skipping a promo that is already ready or showing.
	/// </summary>
	public void CheckFeed()
	{
		NorvitiaAdInterstitial interstitial = Globals.admin.norvitiaAdInterstitial;
		if (!string.IsNullOrEmpty(promoFeedUrl) && !interstitial.IsReady && !interstitial.IsActive) {
			StartCoroutine(DownloadFeed(promoFeedUrl, interstitial.ProcessTextFile));
		}
		NorvitiaAdBanner banner = Globals.admin.norvitiaAdBanner;
		if (!string.IsNullOrEmpty(bannerFeedUrl) && !banner.IsReady) {
			StartCoroutine(DownloadFeed(bannerFeedUrl, banner.ProcessTextFile));
		}
	}

	private IEnumerator DownloadFeed(string url, Action<string> processTextFile)
	{
		WWW feed = new WWW(url);
		yield return feed;
		if (feed.error == null) {
			processTextFile(feed.text);
		}
	}
}
