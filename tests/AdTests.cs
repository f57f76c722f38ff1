/*
 * Checks the interstitial and banner rules of NorvitiaAdSystem by starting the app with chosen
 * options and network fills, then reading event names from the captured console log. Each test
 * begins with App.Start, which resets the shared statics and replaces the log, so counts only
 * cover output from that start onward. AskForInterstitial and Count both work on the single
 * ad-system instance and log that App.Start leaves behind.
 */
using System;
using System.Text.RegularExpressions;
using Prime31;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// The text is a regex searched over the whole log, so it also matches inside longer names:
	/// "LoadFailedEvent" matches "eventIronsourceInterstitialLoadFailedEvent".
	/// </summary>
	private static int Count(string text)
	{
		return Regex.Matches(App.log.ToString(), text).Count;
	}

	/// <summary>
	/// Zeroing lastShownInterstitial clears the minutes-since-last rule, which otherwise can block
	/// the request, as AnInterstitialIsSkippedByItsRules shows. The 1 s run then lets the chain's
	/// events reach the log before the caller reads it.
	/// </summary>
	private static void AskForInterstitial()
	{
		NorvitiaAdSystem.Instance.lastShownInterstitial = 0f;
		NorvitiaAdSystem.Instance.ShowInterstitial();
		Scene.Run(1f);
	}

	[Fact]
	public void StartUpQueuesTheInterstitialUntilIronSourceIsReady()
	{
		App.Start(App.NewFolder(), setOptions: o => { o.hasAskedRate = true; OnlineOptions.interstitialsetup = "ironsource"; });
		Assert.True(Supersonic.Agent.isStarted && SupersonicEvents.onInterstitialCloseEvent != null && AdMob.interstitialReceivedAdEvent != null);
		// "\s+" lets only whitespace lie between init success and the load failure. The failure
		// follows the init directly.
		Assert.Matches("eventIronsourceInterstitialInitSuccessEvent\\s+eventIronsourceInterstitialLoadFailedEvent", App.log.ToString());
		// A single failure means the start-up request ran once, after the init, not also before
		// it.
		Assert.Equal(1, Count("LoadFailedEvent"));
	}

	[Fact]
	public void AnInterstitialIsSkippedByItsRules()
	{
		App.Start(App.NewFolder(), setOptions: o => o.hasAskedRate = false);
		NorvitiaAdSystem ads = NorvitiaAdSystem.Instance;
		// Each of these requests is blocked by one rule in turn: the rate question not yet asked,
		// no network, and showad1 of 0.
		AskForInterstitial();
		Globals.options.hasAskedRate = true;
		Application.internetReachability = NetworkReachability.NotReachable;
		AskForInterstitial();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		OnlineOptions.showad1 = 0;
		AskForInterstitial();
		OnlineOptions.showad1 = 1;
		// Setting the last show one minute later than numminutesad1 allows leaves the time rule
		// still blocking. For example, with numminutesad1 of 5 at minute 1000, the last show is
		// 996, only 4 minutes back.
		ads.lastShownInterstitial = Globals.GetDateTimeNowAsMinutes() - OnlineOptions.numminutesad1 + 1f;
		ads.ShowInterstitial();
		Scene.Run(1f);
		Assert.Equal(0, Count("eventAdmob"));
		AskForInterstitial();
		// With no rule left, the request reaches AdMob, which fails because App.Start leaves
		// AdMob.fill false.
		Assert.Equal(1, Count("eventAdmobFailedToReceiveInterstitialAd"));
	}

	[Fact]
	public void TheChainFallsBackAndShowsWhatFills()
	{
		App.Start(App.NewFolder(), setOptions: o => o.hasAskedRate = true);
		// The default chain "admob,ironsource" set by App.Start makes the start-up request fail at
		// AdMob first, then at ironSource.
		Assert.Matches("eventAdmobFailedToReceiveInterstitialAd.*\\s+eventIronsourceInterstitialLoadFailedEvent", App.log.ToString());

		Supersonic.Agent.fill = true;
		AskForInterstitial();
		// "(?s)" lets ".*" cross lines. A preload must follow the ironSource close with only
		// whitespace between.
		Assert.Matches("(?s)eventIronsourceInterstitialAdOpenedEvent.*eventIronsourceInterstitialAdClosedEvent\\s+PreloadInterstitial", App.log.ToString());

		// An AdMob ad that loads after 7 s is cached; the next request displays it, and the resume
		// after it counts as its close.
		Supersonic.Agent.fill = false;
		AdMob.fill = true;
		NorvitiaAdSystem.Instance.lastShownInterstitial = 0f;
		NorvitiaAdSystem.Instance.ShowInterstitial();
		Engine.Frame(8f);
		Scene.Run(1f);
		// Still one preload: the AdMob ad is cached, not yet shown.
		Assert.Equal(1, Count("PreloadInterstitial"));
		AskForInterstitial();
		Assert.Equal(2, Count("PreloadInterstitial"));

		AdMob.fill = false;
		OnlineOptions.interstitialsetup = "random,ironsource";
		AskForInterstitial();
		// With nothing filling, a random first step still ends at ironSource, and its failure
		// brings the count to 3.
		Assert.Equal(3, Count("eventIronsourceInterstitialLoadFailedEvent"));
	}

	[Fact]
	public void NetworksThatDoNotStartArePassedOver()
	{
		// The ironSource plug-in is missing, so its start throws and it never initialises.
		App.Start(App.NewFolder(), setOptions: o => { o.hasAskedRate = true; Supersonic.Agent = null; });
		AdMob.fill = true;
		AskForInterstitial();
		Assert.Contains("eventAdmobReceivedInterstitialAd", App.log.ToString());

		// Neither network is initialised: the random pick moves on from its place and ends the chain.
		AdMobAndroid.isInitialized = false;
		OnlineOptions.interstitialsetup = "admob,ironsource,random";
		// Counting every "event" before and after shows this request logged no event at all.
		int events = Count("event");
		AskForInterstitial();
		Assert.Equal(events, Count("event"));
	}

	[Fact]
	public void TheBannerShowsByItsRules()
	{
		App.Start(App.NewFolder());
		NorvitiaAdSystem ads = NorvitiaAdSystem.Instance;
		// A banner that arrives while it may not show is hidden.
		AdMob.fill = true;
		// The false argument asks for a banner while it may not show. The banner is not hidden
		// until it arrives, 0.1 s later.
		ads.ShowBannerAd(false);
		Assert.False(AdMobAndroid.isBannerHidden);
		Scene.Run(0.1f);
		Assert.True(AdMobAndroid.isBannerHidden && !ads.isShowingBannerAd);

		OnlineOptions.showad2 = 0;
		ads.ShowBannerAd();
		Assert.False(ads.isShowingBannerAd);
		OnlineOptions.showad2 = 1;
		Globals.options.kulKar = true;
		ads.ShowBannerAd();
		Assert.False(ads.isShowingBannerAd);
		// The two-argument call shows the banner even with kulKar set, which blocks the
		// one-argument call.
		ads.ShowBannerAd(true, true);
		Assert.True(ads.isShowingBannerAd && !AdMobAndroid.isBannerHidden);
		ads.HideBannerAd();
		Assert.True(AdMobAndroid.isBannerHidden && !ads.isShowingBannerAd);
	}

	[Fact]
	public void PausesReachIronSourceAndAFailingNetworkIsLogged()
	{
		App.Start(App.NewFolder(), setOptions: o => o.hasAskedRate = true);
		Engine.Pause(true);
		Assert.True(Supersonic.Agent.isPaused);
		Engine.Pause(false);
		Assert.False(Supersonic.Agent.isPaused);
		// Setting a failure makes the AdMob call throw. The exception's type and message are
		// logged after the "Error: Interstitial Ad Exception" prefix.
		AdMobAndroid.failure = new InvalidOperationException("no bridge");
		AskForInterstitial();
		Assert.Contains("Error: Interstitial Ad Exception: System.InvalidOperationException: no bridge", App.log.ToString());
	}
}
