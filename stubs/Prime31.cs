// Stand-in for the Prime31 plug-ins (AdMob, Etcetera notifications, Flurry analytics): only the
// members that the game calls. No ad server is reachable here: each request answers on a later
// frame with no fill, unless a test's own call has set fill.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdMobAndroidAd { Banner }

public enum AdMobAdPlacement { BottomCenter }

namespace Prime31
{
	public static class AdMob
	{
		public static Action receivedAdEvent;
		public static Action interstitialReceivedAdEvent;
		public static Action<string> interstitialFailedToReceiveAdEvent;

		// Set only by a test's own call: the ad server has an ad.
		public static bool fill;

		internal static bool interstitialLoaded;

		public static bool isInterstitialReady()
		{
			return interstitialLoaded;
		}

		public static void displayInterstitial()
		{
			// The ad covers the app: it pauses, and resumes when the ad is closed.
			interstitialLoaded = false;
			Engine.Later(() => {
				Engine.Pause(true);
				Engine.Later(() => Engine.Pause(false));
			});
		}
	}

	public static class AdMobAndroid
	{
		public static bool isBannerHidden;

		// Set only by a test's own call: the next request throws it, as a broken native bridge would.
		public static Exception failure;

		// Cleared only by a test's own call: the SDK has not finished starting.
		public static bool isInitialized = true;

		public static void requestInterstitial(string adUnitId)
		{
			if (failure != null) {
				throw failure;
			}
			Engine.Later(() => {
				AdMob.interstitialLoaded = AdMob.fill;
				if (AdMob.fill) {
					AdMob.interstitialReceivedAdEvent?.Invoke();
				}
				else {
					AdMob.interstitialFailedToReceiveAdEvent?.Invoke("No fill");
				}
			});
		}

		public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
		{
			isBannerHidden = false;
			Engine.Later(() => {
				if (AdMob.fill) {
					AdMob.receivedAdEvent?.Invoke();
				}
			});
		}

		public static void hideBanner(bool shouldHide)
		{
			isBannerHidden = shouldHide;
		}
	}

	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title, subtitle, tickerText, extraData, smallIcon, largeIcon;
		public bool sound, vibrate;
		public int requestCode;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	public static class EtceteraAndroid
	{
		// The device's scheduled notifications by id, kept until cancelled.
		public static Dictionary<int, AndroidNotificationConfiguration> scheduledNotifications = new Dictionary<int, AndroidNotificationConfiguration>();
		private static int lastId;

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			scheduledNotifications[++lastId] = new AndroidNotificationConfiguration(config.secondsFromNow, config.title, config.subtitle, config.tickerText);
			return lastId;
		}

		public static void cancelNotification(int id)
		{
			scheduledNotifications.Remove(id);
		}

		public static void cancelAllNotifications()
		{
			scheduledNotifications.Clear();
		}
	}

	public static class FlurryAnalytics
	{
		public static void logEvent(string eventName, Dictionary<string, string> parameters)
		{
			Debug.Log("Flurry event: " + eventName + " " + string.Join(", ", parameters));
		}
	}
}
