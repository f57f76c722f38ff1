/*
 * Shows a promo interstitial described by a line-based text file. ProcessTextFile picks the image
 * and message, preferring an entry for the current language, and skips any promo whose id is
 * already in the PlayerPrefs clicked list. It then loads the image from a cache file, or downloads
 * it through two coroutines that share downloadingFile. Once the texture is on the material, Show
 * opens the panel with fade and scale tweens, unless loading took more than TIME_MAX seconds. The
 * Yes and No buttons record the id as clicked, while Maybe Later only hides the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using tk2dInternal;

public class NorvitiaAdInterstitial : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key holding every clicked promo id, each preceded by "|".
	/// </summary>
	public const string KEY_ALREADYCLICKED = "InterstitialAlreadyClicked";
	/// <summary>
	/// Show gives up if more than this many seconds passed since timeStarted, so a slow load never
	/// pops the ad up late.
	/// </summary>
	public const int TIME_MAX = 3; // seconds

	public Material MaterialInterstitialAd;
	public tk2dSlicedSprite SpriteBlackBackground;
	public Transform TransformWindow;
	public tk2dTextMesh LabelMessage;
	public GameObject ButtonsNormal;
	public GameObject ButtonsMacAppStore;

	[HideInInspector]
	public bool IsReady;

	[HideInInspector]
	public bool IsActive;

	/// <summary>
	/// Set by DownloadFile and polled, then cleared, by WaitForDownloadImage.
	/// </summary>
	private WWW downloadingFile;
	private string openUrl = string.Empty;
	private string imageUrl = string.Empty;
	private string messageText = string.Empty;
	private string promoId = string.Empty;
	/// <summary>
	/// Set when image loading begins in ProcessTextFile. For example, if it starts at 10.0 and the
	/// polled download is seen at 14.0, then 4 &gt; 3 and Show returns without displaying.
	/// </summary>
	private float timeStarted;

	public void Show()
	{
		if (Time.time - timeStarted > TIME_MAX) {
			return;
		}

		IsActive = true;

		// Any casing of "none" means the promo has no message text.
		if (messageText.ToLower() == "none") {
			messageText = string.Empty;
		}

		LabelMessage.text = messageText;
		// Sizes the label's character capacity to the message, so the whole text is committed.
		LabelMessage.maxChars = LabelMessage.text.Length;
		LabelMessage.Commit();

		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal) {
			ButtonsNormal.SetActive(false);
			ButtonsMacAppStore.SetActive(true);
		}
		else {
			ButtonsNormal.SetActive(true);
			ButtonsMacAppStore.SetActive(false);
		}

		// if the banner ad is showing, then move window up
		float posy = 0f;
		if (NorvitiaAdSystem.Instance != null && NorvitiaAdSystem.Instance.isShowingBannerAd) {
			posy = 25f;
		}
		// The window is raised 25 units when a banner ad is visible.
		TransformWindow.SetY(posy);

		FadeInBlack();

		// Starting from zero scale lets the tween grow the window into view over 0.3 seconds.
		TransformWindow.localScale = Vector3.zero;
		TransformWindow.DOScale(Vector3.one, 0.3f).SetAutoKill();
		Globals.admin.transformPanelNorvitiaAdInterstitial.SetWithCurrentZ(Vector3.zero);
		Globals.admin.transformPanelNorvitiaAdInterstitial.gameObject.SetActive(true);
	}

	private void Hide()
	{
		Globals.admin.transformPanelNorvitiaAdInterstitial.gameObject.SetActive(false);
		Globals.admin.transformPanelNorvitiaAdInterstitial.SetWithCurrentZ(Admin.POSITION_COMPLETELY_HIDDEN);
		IsActive = false;
	}

	public void FadeInBlack()
	{
		SpriteBlackBackground.color = new Color(0, 0, 0, 0);
		SpriteBlackBackground.gameObject.SetActive(true);
		SpriteBlackBackground.DOColor(new Color(0, 0, 0, 0.5f), 0.3f).SetAutoKill();
	}

	public void FadeOutBlack()
	{
		SpriteBlackBackground.DOColor(new Color(0, 0, 0, 0f), 0.3f).SetAutoKill().OnComplete(TweenFadeOutBlackCompleted);
	}

	public void TweenFadeOutBlackCompleted()
	{
		SpriteBlackBackground.gameObject.SetActive(false);
	}

	private void ButtonYes()
	{
		Hide();
		Globals.admin.AnalyticsLogEvent("Interstitial Ad Clicked", promoId.Trim());
		SetAsClicked();
		Application.OpenURL(openUrl);
	}

	private void ButtonNo()
	{
		Hide();
		SetAsClicked();
	}

	/// <summary>
	/// The id is not recorded, so the same promo can be offered again by a later ProcessTextFile.
	/// </summary>
	private void ButtonMaybeLater()
	{
		Hide();
	}

	private void SetAsClicked()
	{
		string alreadyClickedStr = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
		// Ids are appended with a "|" separator and never removed. ProcessTextFile looks for the
		// whole id between separators in this list.
		alreadyClickedStr += "|" + promoId;
		PlayerPrefs.SetString(KEY_ALREADYCLICKED, alreadyClickedStr);

		// if the banner test has also been downloaded, then mark it as clicked
		if (Globals.admin.norvitiaAdBanner.IsReady && Globals.admin.norvitiaAdBanner.PromoId == promoId) {
			Globals.admin.norvitiaAdBanner.SetClicked();
		}
	}

	public void ProcessTextFile(string text)
	{
		if (Globals.options.kulKar) {
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal) {
				// do nothing
				return;
			}
		}

		string[] fields = text.Split(new string[] { "\n" }, StringSplitOptions.None);
		// The file must have at least four lines: id, open URL, image URL and message.
		if (fields.GetUpperBound(0) >= 3) {
			string alreadyClickedStr = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
			promoId = fields[0].ToLower();
			// Appending "|" lets the last stored id match too. With stored "|a|bc" and promoId
			// "b", the search for "|b|" in "|a|bc|" fails, so "b" counts as not clicked.
			if (!(alreadyClickedStr + "|").Contains("|" + promoId + "|")) {
				// first check if current is clicked, note that promoId is never empty

				openUrl = fields[1];
				imageUrl = fields[2];
				messageText = fields[3];

				// see if we have a definition for the current language
				if (fields.GetUpperBound(0) >= 4 && !string.IsNullOrEmpty(Globals.options.language)) {
					// Language entries come in pairs, "lang=imageUrl" then a message. The i <
					// upper-bound test skips a final unpaired line, and a later match overwrites
					// an earlier one.
					for (int i = 4; i < fields.GetUpperBound(0) + 1; i=i+2) {
						if (i < fields.GetUpperBound(0) && fields[i].ToLower().StartsWith(Globals.options.language.ToLower() + "=")) {
							// The "lang=" prefix is removed; the URL keeps its case.
							imageUrl = fields[i].Substring(Globals.options.language.Length + 1);
							messageText = fields[i+1].Replace("\\n", "\n");
						}
					}
				}

				if (!string.IsNullOrEmpty(imageUrl)) {
					timeStarted = Time.time;
					string filename = GetCachedPath(imageUrl);
					if (System.IO.File.Exists(filename)) {
						byte[] bytes = System.IO.File.ReadAllBytes(filename);
						// The 1x1 texture is only a placeholder; LoadImage replaces its size and
						// contents with the decoded file.
						Texture2D theTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
						theTexture.LoadImage(bytes);
						ProcessImageFile(theTexture);
					}
					else {
						// Order matters: DownloadFile sets downloadingFile before its first yield,
						// so the wait loop starting next finds it non-null and does not exit at
						// once.
						StartCoroutine(DownloadFile(imageUrl));
						StartCoroutine(WaitForDownloadImage());
					}
				}
			}
		}
	}

	private void ProcessImageFile(Texture2D image)
	{
		// Without an assigned material, the ad is neither marked ready nor shown.
		if (MaterialInterstitialAd != null) {
			MaterialInterstitialAd.mainTexture = image;
			IsReady = true;
			Show();
		}
	}

	private IEnumerator DownloadFile(string file)
	{
		downloadingFile = new WWW(Globals.GetHttpsUrl(file));
		yield return downloadingFile;
	}

	private IEnumerator WaitForDownloadImage()
	{
		bool finished = false;
		// A later ProcessTextFile's wait may take the download first, which ends this one.
		while (!finished && downloadingFile != null) {
			if (downloadingFile != null) {
				yield return new WaitForSeconds(1);
				if (downloadingFile != null && downloadingFile.isDone) {
					// We keep local copies of the values (because downloadingFile will be made null below)
					string theError = downloadingFile.error;
					var theTexture = string.IsNullOrEmpty(theError) ? downloadingFile.textureNonReadable : null;
					var theBytes = string.IsNullOrEmpty(theError) ? downloadingFile.bytes : null;
					finished = true;
					downloadingFile = null;
					if (theError == null && theTexture != null) {
						string path = GetCachedPath(imageUrl);
						System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
						// A failed cache write is ignored; the downloaded texture is still shown.
						try {
							System.IO.File.WriteAllBytes(path, theBytes);
						}
						catch (Exception) { }
						theBytes = null;

						ProcessImageFile(theTexture);
					}
				}
			}
		}
	}

	private string GetCachedPath(string URL)
	{
		// The cache key is the whole URL, so promos whose images share a file name keep their own
		// cached file.
		return Application.persistentDataPath + "/" + URL.Replace(':', '_').Replace('/', '_');
	}
}
