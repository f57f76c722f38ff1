/*
 * Shows a promo banner: NorvitiaNetwork.CheckFeed passes the feed text to ProcessTextFile, which
 * keeps the promo id and link and loads the image. A loaded image goes on the banner material,
 * sets IsReady and turns the banner panel on. A click logs the promo, records its id, hides the
 * banner and opens the link.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// In-house promo banner. Its feed has the lines 0 promo id, 1 link, 2 image url.
/// </summary>
public class NorvitiaAdBanner : MonoBehaviour
{
	public Material MaterialBannerAd;

	[HideInInspector]
	public bool IsReady;

	[HideInInspector]
	public string PromoId = string.Empty;

	private string openUrl = string.Empty;

	public void ProcessTextFile(string text)
	{
		string[] fields = text.Split(new string[] { "\n" }, StringSplitOptions.None);
		// A promo already clicked in the popup or the banner is skipped.
		if (fields.GetUpperBound(0) >= 2 && !(PlayerPrefs.GetString(NorvitiaAdInterstitial.KEY_ALREADYCLICKED) + "|").Contains("|" + fields[0].ToLower() + "|")) {
			PromoId = fields[0].ToLower();
			openUrl = fields[1];
			StartCoroutine(DownloadImage(fields[2]));
		}
	}

	private IEnumerator DownloadImage(string url)
	{
		WWW download = new WWW(Globals.GetHttpsUrl(url));
		yield return download;
		// After a failed download IsReady stays false, so the next CheckFeed fetches the banner
		// feed again.
		Texture2D texture = (download.error == null) ? download.textureNonReadable : null;
		if (texture != null) {
			MaterialBannerAd.mainTexture = texture;
			IsReady = true;
			Globals.admin.transformPanelNorvitiaAdBanner.gameObject.SetActive(true);
		}
	}

	public void ButtonClickedAd()
	{
		Globals.admin.AnalyticsLogEvent("Banner Ad Clicked", PromoId);
		// This appends "|id", and the check adds a trailing "|" before it looks. For example,
		// "|a|b" becomes "|a|b|", which contains "|b|".
		PlayerPrefs.SetString(NorvitiaAdInterstitial.KEY_ALREADYCLICKED, PlayerPrefs.GetString(NorvitiaAdInterstitial.KEY_ALREADYCLICKED) + "|" + PromoId);
		SetClicked();
		Application.OpenURL(openUrl);
	}

	public void SetClicked()
	{
		IsReady = false;
		Globals.admin.transformPanelNorvitiaAdBanner.gameObject.SetActive(false);
	}
}
