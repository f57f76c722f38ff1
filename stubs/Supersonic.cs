// Stand-in for the Supersonic (ironSource) ads plug-in: only the members that the game calls.
// No ad server is reachable here: init succeeds, a load answers on a later frame with no fill
// unless a test's own call has set fill, and a shown ad opens, then closes on a later frame.
using System;
using UnityEngine;

public class SupersonicError
{
	private string description;

	public SupersonicError(string description)
	{
		this.description = description;
	}

	public override string ToString()
	{
		return description;
	}
}

public static class SupersonicEvents
{
	public static Action onInterstitialInitSuccessEvent;
	public static Action<SupersonicError> onInterstitialInitFailedEvent;
	public static Action onInterstitialReadyEvent;
	public static Action<SupersonicError> onInterstitialLoadFailedEvent;
	public static Action onInterstitialShowSuccessEvent;
	public static Action<SupersonicError> onInterstitialShowFailedEvent;
	public static Action onInterstitialClickEvent;
	public static Action onInterstitialOpenEvent;
	public static Action onInterstitialCloseEvent;
}

public class Supersonic
{
	public static Supersonic Agent = new Supersonic();

	// Set only by a test's own call: the ad server has an ad.
	public bool fill;
	public bool isStarted, isPaused;
	private bool loaded;

	public void start()
	{
		isStarted = true;
	}

	public void initInterstitial(string appKey, string userId)
	{
		Engine.Later(() => {
			if (isStarted) {
				SupersonicEvents.onInterstitialInitSuccessEvent?.Invoke();
			}
			else {
				SupersonicEvents.onInterstitialInitFailedEvent?.Invoke(new SupersonicError("Not started"));
			}
		});
	}

	public void loadInterstitial()
	{
		Engine.Later(() => {
			loaded = fill;
			if (fill) {
				SupersonicEvents.onInterstitialReadyEvent?.Invoke();
			}
			else {
				SupersonicEvents.onInterstitialLoadFailedEvent?.Invoke(new SupersonicError("No fill"));
			}
		});
	}

	public void showInterstitial()
	{
		Engine.Later(() => {
			if (!loaded) {
				SupersonicEvents.onInterstitialShowFailedEvent?.Invoke(new SupersonicError("No ad loaded"));
				return;
			}
			loaded = false;
			SupersonicEvents.onInterstitialOpenEvent?.Invoke();
			SupersonicEvents.onInterstitialShowSuccessEvent?.Invoke();
			Engine.Later(() => SupersonicEvents.onInterstitialCloseEvent?.Invoke());
		});
	}

	public void onPause()
	{
		isPaused = true;
	}

	public void onResume()
	{
		isPaused = false;
	}
}
