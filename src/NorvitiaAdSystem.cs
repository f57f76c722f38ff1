using System;
using UnityEngine;

/// <summary>
/// Persistent singleton. For interstitials it tries ad networks in the order given by
/// OnlineOptions.interstitialsetup, a comma list such as "admob,ironsource,random". On failure
/// within TIME_CHECK it falls back to the next entry.
/// </summary>
public class NorvitiaAdSystem : MonoBehaviour
{
	public const string IRONSOURCE_APP_KEY_GOOGLEPLAY = "YOUR_IRONSOURCE_APP_KEY_GOOGLEPLAY";
	public const string IRONSOURCE_APP_KEY_AMAZON = "YOUR_IRONSOURCE_APP_KEY_AMAZON";
	public const string IRONSOURCE_APP_KEY_IOS = "YOUR_IRONSOURCE_APP_KEY_IOS";

	public const string ADMOB_INTERSTITIAL_ID_GOOGLEPLAY = "YOUR_ADMOB_INTERSTITIAL_ID_GOOGLEPLAY";
	public const string ADMOB_INTERSTITIAL_ID_AMAZON = "YOUR_ADMOB_INTERSTITIAL_ID_AMAZON";
	public const string ADMOB_INTERSTITIAL_ID_IOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";

	public const string ADMOB_BANNER_ID_GOOGLEPLAY = "YOUR_ADMOB_BANNER_ID_GOOGLEPLAY";
	public const string ADMOB_BANNER_ID_AMAZON = "YOUR_ADMOB_BANNER_ID_AMAZON";
	public const string ADMOB_BANNER_ID_IOS = "YOUR_ADMOB_BANNER_ID_IOS";

	public const float TIME_CHECK = 7f; // interstitial max time per ad system

	public const string AD_SYSTEM_ADMOB = "admob";
	public const string AD_SYSTEM_IRONSOURCE = "ironsource";
	public const string AD_SYSTEM_RANDOM = "random";

	public static NorvitiaAdSystem Instance
	{
		get
		{
			// Looked up lazily and then cached; an object found first wins.
			if( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(NorvitiaAdSystem)) as NorvitiaAdSystem;
				if(s_Instance == null && Application.isEditor)
				{
					Debug.Log("Could not locate a NorvitiaAdSystem object. You have to have exactly one NorvitiaAdSystem in the scene.");
				}
			}

			return s_Instance;
		}
	}
	private static NorvitiaAdSystem s_Instance = null;

	public bool isShowingBannerAd;

	private bool createdBannerAd;
	private bool canShowBannerAd;

	public float lastShownInterstitial;

	private bool showInterstitialAfterLoad;
	private string lastAdSystem;
	private float timeRequestedInterstitial;
	private bool isLoadingInterstitial;
	private bool isShowingInterstitial;
	private bool queuedStartupInterstitial;
	private bool ironsourceHasRunInit;
	private bool ironsourceInterstitialInit;
	private bool ironsourceCachedInterstitial;
	private bool admobCachedInterstitial;

	void Awake ()
	{
		// Kept across scene loads so the SDK event subscriptions in Setup stay attached to one
		// live object.
		DontDestroyOnLoad(gameObject);
	}

	void Start ()
	{
		// Runs once, when the app starts: this object lives for the whole app.
		Setup();
		ShowStartupInterstitial();
	}

	public void Setup()
	{
		// skip in editor
		if (Application.isEditor) {
			return;
		}

		try {
			// The Google Play key is the default for every platform not matched below.
			string appKey = IRONSOURCE_APP_KEY_GOOGLEPLAY;
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay) {
				appKey = IRONSOURCE_APP_KEY_GOOGLEPLAY;
			}

			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon) {
				appKey = IRONSOURCE_APP_KEY_AMAZON;
			}

			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.AppleAppStore) {
				appKey = IRONSOURCE_APP_KEY_IOS;
			}

			// interstitial and rewarded video
			Prime31.AdMob.receivedAdEvent += eventAdmobReceivedBannerAd;
			Prime31.AdMob.interstitialReceivedAdEvent += eventAdmobReceivedInterstitialAd;
			Prime31.AdMob.interstitialFailedToReceiveAdEvent += eventAdmobFailedToReceiveInterstitialAd;

			// If start or init throws, the ironsource listeners below are never subscribed.
			// ironsourceInterstitialInit then stays false and every ironsource request falls
			// through to the next system.
			Supersonic.Agent.start();
			Supersonic.Agent.initInterstitial(appKey, KxNativeLib.GetAdvertisingID() );
		
			// interstitial listeners
			SupersonicEvents.onInterstitialInitSuccessEvent += eventIronsourceInterstitialInitSuccessEvent;
			SupersonicEvents.onInterstitialInitFailedEvent += eventIronsourceInterstitialInitFailEvent;
			SupersonicEvents.onInterstitialReadyEvent += eventIronsourceInterstitialReadyEvent;
			SupersonicEvents.onInterstitialLoadFailedEvent += eventIronsourceInterstitialLoadFailedEvent;
			SupersonicEvents.onInterstitialShowSuccessEvent += eventIronsourceInterstitialShowSuccessEvent;
			SupersonicEvents.onInterstitialShowFailedEvent += eventIronsourceInterstitialShowFailEvent;
			SupersonicEvents.onInterstitialClickEvent += eventIronsourceInterstitialAdClickedEvent;
			SupersonicEvents.onInterstitialOpenEvent += eventIronsourceInterstitialAdOpenedEvent;
			SupersonicEvents.onInterstitialCloseEvent += eventIronsourceInterstitialAdClosedEvent;
		}
		catch (Exception) { }
	}

	private bool IsNotSupported()
	{
		// not supported ad systems
		if (SystemInfo.operatingSystem.Contains("Android OS 2.")) {
			// Android 2.2/2.3 is an older system that is not supported by admob sdk
			return true;
		}

		return false;
	}

	/// <summary>
	/// Gives "admobironsource,random" with no separator between the first two. Callers test
	/// membership with Contains, so this works as a substring check.
	/// </summary>
	private string GetSupportedSystems()
	{
		string s = string.Empty;

		// admob
		s += AD_SYSTEM_ADMOB;

		// ironsource
		s += AD_SYSTEM_IRONSOURCE;

		// required to use a random ad system
		s += "," + AD_SYSTEM_RANDOM;

		return s.Trim().ToLower();
	}

	private string GetNextAdSystem(string current)
	{
		string supportedSystems = GetSupportedSystems();
		// Empty entries are dropped, so "admob,,ironsource" yields two systems.
		string[] settings = OnlineOptions.interstitialsetup.Trim().ToLower().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
		if (string.IsNullOrEmpty(current)) {
			// get first available system
			foreach (string setting in settings)
			{
				if (supportedSystems.Contains(setting)) {
					return setting;
				}
			}
		}
		else {
			// get next available system
			bool found = false;
			// Returns the first supported entry after current. For "admob,ironsource", current
			// "admob" gives "ironsource". A current that is last or not listed gives empty, which
			// ends the chain.
			foreach (string setting in settings)
			{
				if (found) {
					if (supportedSystems.Contains(setting)) {
						return setting;
					}
				}
				else if (setting == current) {
					found = true;
				}
			}
		}

		return string.Empty;
	}

	private string GetRandomAdSystem()
	{
		string supportedSystems = GetSupportedSystems();
		string[] settings = OnlineOptions.interstitialsetup.Trim().ToLower().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

		// Up to 30 random picks. If none is a supported non-"random" entry, the result is empty
		// and CallNextAdSystem's default uses admob.
		for (int i = 0; i < 30; i++)
		{
			string system = settings[UnityEngine.Random.Range(0, settings.GetUpperBound(0)+1)];
			if (supportedSystems.Contains(system) && system != AD_SYSTEM_RANDOM) {
				return system;
			}
		}

		return string.Empty;
	}

	private void CallNextAdSystem(string current)
	{
		string nextAdSystem = GetNextAdSystem(current);
		if (string.IsNullOrEmpty(nextAdSystem)) {
			AfterInterstitial();
		}
		else {
			// lastAdSystem keeps "random" rather than the resolved system, so a picked system that
			// fails or is not initialised moves on from random's place in the list.
			lastAdSystem = nextAdSystem;
			if (nextAdSystem == AD_SYSTEM_RANDOM) {
				nextAdSystem = GetRandomAdSystem();
			}

			try {
				switch (nextAdSystem)
				{
				case AD_SYSTEM_ADMOB:
					ShowInterstitialAdmob();
					break;

				case AD_SYSTEM_IRONSOURCE:
					ShowInterstitialIronsource();
					break;

				// An unknown name, or empty from GetRandomAdSystem, falls back to admob.
				default:
					ShowInterstitialAdmob();
					break;
				}
			}
			catch (Exception e) {
				AfterInterstitial();
				NorvitiaExceptionHandler.instance.CrashLog("Interstitial Ad Exception", e.ToString(), string.Empty);
			}
		}
	}

	/// <summary>
	/// Clearing showInterstitialAfterLoad makes any load still in flight only cache its ad instead
	/// of showing it.
	/// </summary>
	public void AfterInterstitial()
	{
		// do something after the interstitial ad completely
		showInterstitialAfterLoad = false;
	}

	public void ShowStartupInterstitial()
	{
		// NOTE this can only be called once upon game startup
		if (IsNotSupported() || Globals.options.kulKar || Application.internetReachability == NetworkReachability.NotReachable) {
			AfterInterstitial();
			return;
		}

		if (! Globals.options.firstLaunch && OnlineOptions.showad1 == 1) {
			// to show at startup we must either init or queue the showing until ad system is initialized
			if (GetNextAdSystem(string.Empty) == AD_SYSTEM_IRONSOURCE && !ironsourceHasRunInit) {
				// init ironsource in startup

				// set to queue interstitial until the system has been initialized
				// the interstitial will be shown in the eventIronsourceInterstitialInitSuccessEvent callback method
				// if init fails, then the eventIronsourceInterstitialInitFailEvent callback method
				// requests it from the next system
				queuedStartupInterstitial = true;

				// set up AfterInterstitial functionality
				AfterInterstitial();
			}
			else {
				// attempt to show interstitial
				ShowInterstitial();
			}
		}
		else {
			AfterInterstitial();
		}
	}

	public void ShowInterstitial()
	{
		if (OnlineOptions.showad1 != 1) {
			AfterInterstitial();
			return;
		}

		// Skipped until 3 games (Deal1 plus Deal3) have been played, unless the rating popup has
		// already been asked.
		if (Globals.goalManager != null && Globals.goalManager.NumDeal1GamesPlayed + Globals.goalManager.NumDeal3GamesPlayed < 3 && !Globals.options.hasAskedRate) {
			// don't show very first interstitial ad until we get the rating popup
			// cases where currently does not bother with ratings - after getting all 3 stars, playing a free game's daily challenge
			AfterInterstitial();
			return;
		}

		// don't show to Kindle Fire
		if (IsNotSupported() || (Globals.options != null && Globals.options.kulKar) || Application.internetReachability == NetworkReachability.NotReachable) {
			AfterInterstitial();
			return;
		}

		// Cooldown in minutes. It is stamped at request time, not at a successful show, so a
		// failed attempt also starts it. For example, last at 100 with numminutesad1 5 allows the
		// next at 105.
		if (Globals.GetDateTimeNowAsMinutes() - lastShownInterstitial < OnlineOptions.numminutesad1) {
			AfterInterstitial();
			return;
		}

		showInterstitialAfterLoad = true;
		lastShownInterstitial = Globals.GetDateTimeNowAsMinutes();
		// Starts the TIME_CHECK window. It is not reset when falling back, so all systems in one
		// chain share the same 7 s.
		timeRequestedInterstitial = Time.time;
		CallNextAdSystem(string.Empty);
	}

	private void PreloadInterstitial()
	{
		// don't show to Kindle Fire
		if (IsNotSupported() || (Globals.options != null && Globals.options.kulKar) || Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		Globals.Log("PreloadInterstitial");

		// Loads without showing; the ready callbacks then only mark the ad as cached.
		showInterstitialAfterLoad = false;
		timeRequestedInterstitial = Time.time;
		CallNextAdSystem(string.Empty);
	}

	//--- IRONSOURCE ---//

	public void ShowInterstitialIronsource(bool forceShow = false)
	{
		// Not initialised, so move on to the entry after ironsource, or after random when picked
		// from it.
		if (!ironsourceInterstitialInit) {
			CallNextAdSystem(lastAdSystem == AD_SYSTEM_RANDOM ? AD_SYSTEM_RANDOM : AD_SYSTEM_IRONSOURCE);
			return;
		}

		if (forceShow) {
			showInterstitialAfterLoad = true;
			timeRequestedInterstitial = Time.time;
		}

		try {
			// Cached and wanted: show now. Not cached and no load running: load, and the ready
			// callback decides whether to show. A load already running is left to finish.
			if (ironsourceCachedInterstitial && showInterstitialAfterLoad) {
				ShowLoadedInterstitialIronsource();
			}
			else if (! isLoadingInterstitial && ! ironsourceCachedInterstitial) {
				LoadInterstitialIronsource();
			}
		}
		catch (Exception) { }
	}

	//--- ADMOB ---//
	
	public void ShowInterstitialAdmob(bool forceShow = false)
	{
		if (!Prime31.AdMobAndroid.isInitialized) {
			CallNextAdSystem(lastAdSystem == AD_SYSTEM_RANDOM ? AD_SYSTEM_RANDOM : AD_SYSTEM_ADMOB);
			return;
		}

		if (forceShow) {
			showInterstitialAfterLoad = true;
			timeRequestedInterstitial = Time.time;
		}

		if (admobCachedInterstitial && showInterstitialAfterLoad) {
			ShowLoadedInterstitialAdmob();
		}
		else if (! isLoadingInterstitial && ! admobCachedInterstitial) {
			LoadInterstitialAdmob();
		}
	}

	//--- RAW ---//

	private void ShowLoadedInterstitialIronsource()
	{
		isShowingInterstitial = true;
		showInterstitialAfterLoad = false;
		isLoadingInterstitial = false;
		// A cached ad is shown only once, so the cache flag is cleared here.
		ironsourceCachedInterstitial = false;

		try {
			Supersonic.Agent.showInterstitial();
		}
		catch (Exception) { }
	}

	private void ShowLoadedInterstitialAdmob()
	{
		isShowingInterstitial = true;
		showInterstitialAfterLoad = false;
		isLoadingInterstitial = false;
		admobCachedInterstitial = false;

		try {
			if (Prime31.AdMob.isInterstitialReady()) {
				Prime31.AdMob.displayInterstitial();
			}
		}
		catch (Exception) { }
	}

	private void LoadInterstitialIronsource()
	{
		try {
			isLoadingInterstitial = true;
			Supersonic.Agent.loadInterstitial();
		}
		catch (Exception) { isLoadingInterstitial = false; }
	}

	private void LoadInterstitialAdmob()
	{
		isLoadingInterstitial = true;
		// Only Google Play and Amazon have AdMob interstitial ids.
		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay) {
			Prime31.AdMobAndroid.requestInterstitial(ADMOB_INTERSTITIAL_ID_GOOGLEPLAY);
		}
		else if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon) {
			Prime31.AdMobAndroid.requestInterstitial(ADMOB_INTERSTITIAL_ID_AMAZON);
		}
	}

	private void ClosedInterstitial()
	{
		isShowingInterstitial = false;
		showInterstitialAfterLoad = false;
		AfterInterstitial();
		// Preloads straight away so the next request can show a cached ad without waiting.
		PreloadInterstitial();
	}

	void OnApplicationPause(bool paused)
	{
		// skip in editor
		if (Application.isEditor) {
			return;
		}

		if (paused) {
			try {
				Supersonic.Agent.onPause();
			}
			catch (Exception) { }
		}
		else {
			try {
				Supersonic.Agent.onResume();
			}
			catch (Exception) { }

			// Resuming while an interstitial is flagged as showing counts as that interstitial
			// being closed.
			if (isShowingInterstitial) {
				ClosedInterstitial();
			}
		}
	}

	private void FailedLoadInterstitial(string fromAdSystem)
	{
		float timeSinceRequest = Time.time - timeRequestedInterstitial;
		isLoadingInterstitial = false;
		// A failed preload does not fall back to other systems.
		if (showInterstitialAfterLoad) {
			// if more time has passed, then don't bother trying to show it anymore
			if (timeSinceRequest < TIME_CHECK) {
				// if last shown from random, then load from random (should be).. one or the other will load
				if (lastAdSystem == AD_SYSTEM_RANDOM) {
					CallNextAdSystem(AD_SYSTEM_RANDOM);
				}
				else {
					CallNextAdSystem(fromAdSystem);
				}
			}
			else {
				AfterInterstitial();
			}
		}
	}

	//--- BANNER ---//

	public void ShowBannerAd(bool setCanShowBannerAd = true, bool forceShow = false)
	{
		if (IsNotSupported()) {
			return;
		}

		if (isShowingBannerAd) {
			return;
		}

		// don't show if Kindle is active
		if (Globals.options.kulKar && ! forceShow) {
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		if (OnlineOptions.showad2 != 1) {
			return;
		}

		if (Prime31.AdMobAndroid.isInitialized) {
			// The banner is created once; later calls only unhide it.
			if (! createdBannerAd) {
				string adUnitId = ADMOB_BANNER_ID_GOOGLEPLAY;
				if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon) {
					adUnitId = ADMOB_BANNER_ID_AMAZON;
				}

				try {
					Prime31.AdMobAndroid.createBanner(adUnitId, AdMobAndroidAd.Banner, AdMobAdPlacement.BottomCenter);
				}
				catch (Exception) { }

				createdBannerAd = true;
			}
			else {
				try {
					Prime31.AdMobAndroid.hideBanner(false);
				}
				catch (Exception) { }
			}
		}

		// Not showing while AdMob is not initialised, so a later call can still show it.
		isShowingBannerAd = Prime31.AdMobAndroid.isInitialized;

		// if set to false from code, then animate it in later
		canShowBannerAd = setCanShowBannerAd;
	}

	public void HideBannerAd()
	{
		// Cleared even when no banner is showing, so a banner that arrives later gets hidden.
		canShowBannerAd = false;
		if (! isShowingBannerAd) {
			return;
		}

		try {
			Prime31.AdMobAndroid.hideBanner(true);
		}
		catch (Exception) { }

		isShowingBannerAd = false;
	}

	//--- IRONSOURCE ---//

	private void eventIronsourceInterstitialInitSuccessEvent()
	{
		Globals.Log("eventIronsourceInterstitialInitSuccessEvent");
		
		ironsourceHasRunInit = true;
		ironsourceInterstitialInit = true;
		
		// Preloads only when ironsource is first in the list, so its ad is the one a request will
		// use.
		if (GetNextAdSystem(string.Empty) == AD_SYSTEM_IRONSOURCE && ! isLoadingInterstitial) {
			// preload interstitial or show it if queuedStartupInterstitial is true
			if (queuedStartupInterstitial) {
				queuedStartupInterstitial = false;
				ShowInterstitial();
			}
			else {
				LoadInterstitialIronsource();
			}
		}
	}
	
	private void eventIronsourceInterstitialInitFailEvent(SupersonicError error)
	{
		Globals.Log("eventIronsourceInterstitialInitFailEvent: " + error.ToString());
		
		ironsourceHasRunInit = true;
		ironsourceInterstitialInit = false;
		
		if (queuedStartupInterstitial) {
			// NOTE ironsource is not initialised, so the queued interstitial falls through to the next system
		 	queuedStartupInterstitial = false;
			ShowInterstitial();
		}
	}
	
	private void eventIronsourceInterstitialReadyEvent() 
	{
		float timeSinceRequest = Time.time - timeRequestedInterstitial;
		Globals.Log("eventIronsourceInterstitialReadyEvent");

		// Cached even when too late to show, so the next request can show it at once.
		ironsourceCachedInterstitial = true;
		if (showInterstitialAfterLoad) {
			// show the interstitial if time to load has not been too long
			if (timeSinceRequest < TIME_CHECK) {
				ShowLoadedInterstitialIronsource();
			}
			else {
				AfterInterstitial();
			}
		}

		isLoadingInterstitial = false;
		// Reset so a later ready event without a new request counts as outside the window.
		timeRequestedInterstitial = 0;
	}
	
	private void eventIronsourceInterstitialLoadFailedEvent(SupersonicError error)
	{
		float timeSinceRequest = Time.time - timeRequestedInterstitial;
		Globals.Log("eventIronsourceInterstitialLoadFailedEvent: " + timeSinceRequest + ", " + error.ToString() );

		ironsourceCachedInterstitial = false;
		FailedLoadInterstitial(AD_SYSTEM_IRONSOURCE);
	}
	
	private void eventIronsourceInterstitialShowSuccessEvent() 
	{
		Globals.Log("eventIronsourceInterstitialShowSuccessEvent");
	}

	private void eventIronsourceInterstitialShowFailEvent(SupersonicError error )
	{
		Globals.Log("eventIronsourceInterstitialShowFailEvent: " + error.ToString());

		ironsourceCachedInterstitial = false;
		// A failed show is handled like a failed load, falling through to the next system.
		FailedLoadInterstitial(AD_SYSTEM_IRONSOURCE);
	}
	
	private void eventIronsourceInterstitialAdClickedEvent()
	{
		Globals.Log("eventIronsourceInterstitialAdClickedEvent");
	}
	
	private void eventIronsourceInterstitialAdOpenedEvent()
	{
		Globals.Log("eventIronsourceInterstitialAdOpenedEvent");
	}

	private void eventIronsourceInterstitialAdClosedEvent()
	{
		Globals.Log("eventIronsourceInterstitialAdClosedEvent");

		// if showing ad, then advance to next ad now
		if (isShowingInterstitial) {
			ClosedInterstitial();
		}
	}

	//--- ADMOB ---//

	private void eventAdmobReceivedBannerAd()
	{
		Globals.Log("eventAdmobReceivedBannerAd");
		
		// hide it if it should not be shown yet
		if (!canShowBannerAd) {
			HideBannerAd();
		}
	}

	private void eventAdmobReceivedInterstitialAd()
	{
		float timeSinceRequest = Time.time - timeRequestedInterstitial;
		Globals.Log("eventAdmobReceivedInterstitialAd: " + timeSinceRequest);

		admobCachedInterstitial = true;
		if (showInterstitialAfterLoad) {
			// show the interstitial if time to load has not been too long
			if (Prime31.AdMob.isInterstitialReady() && timeSinceRequest < TIME_CHECK) {
				ShowLoadedInterstitialAdmob();
			}
			else {
				AfterInterstitial();
			}
		}

		isLoadingInterstitial = false;
		timeRequestedInterstitial  = 0;
	}

	private void eventAdmobFailedToReceiveInterstitialAd(string error)
	{
		float timeSinceRequest = Time.time - timeRequestedInterstitial;
		Globals.Log("eventAdmobFailedToReceiveInterstitialAd: " + timeSinceRequest + ", " + error );

		admobCachedInterstitial = false;
		FailedLoadInterstitial(AD_SYSTEM_ADMOB);
	}
}
