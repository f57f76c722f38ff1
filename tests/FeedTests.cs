using System.IO;
using UnityEngine;
using Xunit;

public class FeedTests
{
	private static string Feed(string folder, params string[] lines)
	{
		// A random file name lets several feeds share one folder.
		string path = Path.Combine(folder, Path.GetRandomFileName());
		File.WriteAllText(path, string.Join("\n", lines));
		return "file://" + path;
	}

	private static string Image(string folder, string name)
	{
		// The same bytes serve as every image in these tests.
		File.WriteAllBytes(Path.Combine(folder, name), App.PNG);
		return "file://" + Path.Combine(folder, name);
	}

	[Fact]
	public void ACachedPromoShowsAtStartUpOnceARun()
	{
		string data = App.NewFolder();
		Image(data, "http___cdn.invalid_promo.png");
		string feed = Feed(App.NewFolder(), "Promo1", "https://example.invalid/app", "http://cdn.invalid/promo.png", "NONE");
		Admin admin = App.Start(data, feed);
		NorvitiaAdInterstitial popup = admin.norvitiaAdInterstitial;
		Assert.True(popup.IsActive && admin.transformPanelNorvitiaAdInterstitial.gameObject.activeSelf && popup.SpriteBlackBackground.gameObject.activeSelf);
		// With this feed the popup's message is empty.
		Assert.Equal(string.Empty, popup.LabelMessage.text);
		Assert.Equal(0f, popup.TransformWindow.localPosition.y);
		NorvitiaAdSystem.Instance.ShowBannerAd();
		popup.Show();
		// Shown while a banner ad shows, the window sits at y 25 rather than 0.
		Assert.Equal(25f, popup.TransformWindow.localPosition.y);

		// Maybe Later, then a pause and resume, close the popup without recording the promo as
		// clicked.
		App.Input("norvitiaAdInterstitial ButtonMaybeLater", "pause", "resume");
		Assert.False(popup.IsActive);
		Assert.Equal(string.Empty, PlayerPrefs.GetString(NorvitiaAdInterstitial.KEY_ALREADYCLICKED));

		admin = App.Start(data, feed);
		App.Input("norvitiaAdInterstitial ButtonNo");
		// No records the promo's name in lower case after a '|'. The third start on the same data
		// folder then shows nothing.
		Assert.Contains("|promo1", PlayerPrefs.GetString(NorvitiaAdInterstitial.KEY_ALREADYCLICKED));
		Assert.False(App.Start(data, feed).norvitiaAdInterstitial.IsActive);
	}

	[Fact]
	public void AnImageNotCachedIsDownloadedForTheLanguage()
	{
		string data = App.NewFolder(), web = App.NewFolder();
		// The French line's address holds "de" as letters.
		string feed = Feed(web, "Promo2", "https://example.invalid/app", "file://" + web + "/missing.png", "Hello", "de=" + Image(web, "bild.png"), "Hallo\\nWelt", "fr=" + Image(web, "code.png"), "Bonjour");
		Admin admin = App.Start(data, feed, setOptions: o => o.language = "de");
		Assert.True(admin.norvitiaAdInterstitial.IsActive);
		// The feed's "\n" becomes a real line break in the label.
		Assert.Equal("Hallo\nWelt", admin.norvitiaAdInterstitial.LabelMessage.text);
		// The downloaded image is cached in the data folder under its address, with ':' and '/' as
		// '_'.
		Assert.True(File.Exists(Path.Combine(data, ("file://" + web + "/bild.png").Replace(':', '_').Replace('/', '_'))));

		// A resume while the image loads fetches the feed again; the popup still shows.
		admin = App.Start(App.NewFolder(), feed, setOptions: o => o.language = "de", seconds: 0.5f);
		Engine.Pause(true);
		Engine.Pause(false);
		Scene.Run(2f);
		Assert.True(admin.norvitiaAdInterstitial.IsActive);

		// English: the image at the feed's own address is missing, so nothing shows.
		admin = App.Start(App.NewFolder(), feed);
		Scene.Run(3f);
		Assert.False(admin.norvitiaAdInterstitial.IsActive);
	}

	[Fact]
	public void TheMacAppStoreHasItsButtonsAndNoPromoWhenPaid()
	{
		string web = App.NewFolder();
		string feed = Feed(web, "Promo3", "https://example.invalid/app", Image(web, "mac.png"), "Hi");
		// Start resets the platform to GooglePlay before calling setOptions, so setting it here is
		// what makes this start a MacAppStore one.
		Admin admin = App.Start(App.NewFolder(), feed, setOptions: o => NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.MacAppStore);
		Assert.True(admin.norvitiaAdInterstitial.ButtonsMacAppStore.activeSelf && !admin.norvitiaAdInterstitial.ButtonsNormal.activeSelf);

		StorePlugin.SetOwnedForTest(NorvitiaIapSystem.PRODUCT_ID_NO_ADS, true);
		try {
			admin = App.Start(App.NewFolder(), feed, setOptions: o => NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.MacAppStore);
			Assert.False(admin.norvitiaAdInterstitial.IsReady);
		}
		finally {
			// Ownership is not among what App.Start resets, so it is cleared even when an
			// assertion fails.
			StorePlugin.SetOwnedForTest(NorvitiaIapSystem.PRODUCT_ID_NO_ADS, false);
		}
	}

	[Fact]
	public void TheBannerShowsOpensItsLinkAndGoesWithAClickedPromo()
	{
		string web = App.NewFolder();
		// A banner feed holds a name, a link and an image address.
		string banner = Feed(web, "Promo4", "https://example.invalid/banner", Image(web, "banner.png"));
		Admin admin = App.Start(App.NewFolder(), "", banner);
		Assert.True(admin.norvitiaAdBanner.IsReady && admin.transformPanelNorvitiaAdBanner.gameObject.activeSelf);
		App.Input("admin ButtonNorvitiaBannerAd");
		Assert.False(admin.norvitiaAdBanner.IsReady || admin.transformPanelNorvitiaAdBanner.gameObject.activeSelf);
		Assert.Contains("OpenURL: https://example.invalid/banner", App.log.ToString());
		// The analytics parameter is the promo name in lower case.
		Assert.Contains("Unity Analytics event: Banner Ad Clicked [Parameter, promo4]", App.log.ToString());

		string data = App.NewFolder();
		string popup = Feed(web, "Promo5", "https://example.invalid/popup", Image(web, "popup.png"), "Hi");
		// Both feeds share the name Promo5, so clicking Yes on the popup also removes the banner.
		admin = App.Start(data, popup, Feed(web, "Promo5", "https://example.invalid/banner", Image(web, "banner.png")));
		Assert.True(admin.norvitiaAdBanner.IsReady && admin.norvitiaAdInterstitial.IsActive);
		App.Input("norvitiaAdInterstitial ButtonYes");
		Assert.False(admin.norvitiaAdBanner.IsReady || admin.norvitiaAdInterstitial.IsActive);
		Assert.Contains("OpenURL: https://example.invalid/popup", App.log.ToString());
		Assert.Contains("Unity Analytics event: Interstitial Ad Clicked [Parameter, promo5]", App.log.ToString());
	}
}
