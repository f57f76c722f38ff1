/*
 * Admin acts as the scene's central coordinator for the card game: Awake registers it in
 * Globals.admin, sizes the drag threshold to the screen, computes panel positions, loads saves
 * once, applies options, reschedules notifications and saves. Start then runs the LateStart
 * coroutine, which reapplies resolution scaling, reruns anchor setup and orientation handlers, and
 * on startup either deals a first random game with tips or loads the saved game and opens the game
 * menu. Each frame Update polls keys and watches Screen.orientation. A change starts
 * ThreadWaitResize, which waits for the camera to report the new shape and then calls
 * ResizedWindow to rerun LateStart without the startup work. The static POSITION_* vectors and
 * Globals.options are shared state: SetupPositions rewrites the former, and the options are read
 * and written throughout and saved on pause and quit.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

/// <summary>
/// Awake overwrites Globals.admin with itself, so if several instances exist, the last one to wake
/// is the one other code reaches.
/// </summary>
public class Admin : MonoBehaviour
{
	/// <summary>
	/// Bar menu size in world units; SetupPositions pushes the bar panel off screen by this amount
	/// plus 10.
	/// </summary>
	public const float BAR_MENU_WIDTH = 180f;

	public const float BAR_MENU_HEIGHT = 180f;

	/// <summary>
	/// Bounds, in pixels, for the EventSystem drag threshold that Awake derives from the screen's
	/// short side.
	/// </summary>
	public const int DRAG_THRESHOLD_MIN = 15;

	public const int DRAG_THRESHOLD_MAX = 50;

	/// <summary>
	/// All of these start at zero. Only the bar, main, bottom-small and top-small HIDE positions
	/// are rewritten, by SetupPositions; the others keep zero in this class.
	/// </summary>
	public static Vector3 POSITION_BAR_PANEL_SHOW = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_BAR_PANEL_HIDE = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_MAIN_PANEL_SHOW = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_MAIN_PANEL_HIDE = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_SPECIAL_PANEL_SHOW = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_SPECIAL_PANEL_HIDE = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0f, 0f, 0f);

	public static Vector3 POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Far above the view; HidePanelFinished parks the finished window here after deactivating it.
	/// </summary>
	public static Vector3 POSITION_COMPLETELY_HIDDEN = new Vector3(0f, 5000f, 0f);

	public GameObject prefabLoadAdmin;

	public Camera cameraGame;

	public tk2dCamera tk2dCameraGame;

	public EventSystem eventSystem;

	public Board board;

	public GoalList goalList;

	public OptionsBehaviour optionsBehaviour;

	public CreditsBehaviour creditsBehaviour;

	public GameMenuBehaviour gameMenuBehaviour;

	public MessageBoxBehaviour messageBoxBehaviour;

	public TipsBoxBehaviour tipsBoxBehaviour;

	public HelpBehaviour helpBehaviour;

	public PopupMessageBehaviour popupMessageBehaviour;

	public StarsBehaviour starsBehaviour;

	public NorvitiaAdInterstitial norvitiaAdInterstitial;

	public NorvitiaAdBanner norvitiaAdBanner;

	public ShareListBehaviour shareListBehaviour;

	public ItemDownloadManager itemDownloadManager;

	public BuyBehaviour buyBehaviour;

	public FinishedBehaviour finishedBehaviour;

	public PlayScreenBehaviour playScreenBehaviour;

	public DailyScreenBehaviour dailyScreenBehaviour;

	public tk2dSpriteCollectionData scDataBackground;

	public tk2dSpriteCollectionData scDataCardFront;

	public SoundCore soundCore;

	public Transform transformPanelMainOptions;

	public Transform transformPanelMainGoals;

	public Transform transformPanelMainCredits;

	public Transform transformPanelMainHelp;

	public Transform transformPanelMainShare;

	public Transform transformPanelMainPlay;

	public Transform transformPanelMainDaily;

	public Transform transformPanelBarGameMenu;

	public Transform transformPanelFps;

	public Transform transformPanelMessageBox;

	public Transform transformPanelTipsBox;

	public Transform transformPanelPopupMessage;

	public Transform transformPanelStars;

	public Transform TransformPanelFinishedWindow;

	public Transform transformPanelNorvitiaAdBanner;

	public Transform transformPanelNorvitiaAdInterstitial;

	public tk2dSlicedSprite spriteBlackBackground;

	public tk2dSlicedSprite spriteOverlayBlackBackground;

	public tk2dSprite spriteBackground;

	public tk2dTextMesh textTime;

	public tk2dTextMesh textTimeShadow;

	public tk2dTextMesh textMoves;

	public tk2dTextMesh textMovesShadow;

	public tk2dTextMesh textScore;

	public tk2dTextMesh textScoreShadow;

	public BoxCollider colliderButtonMenu;

	public GameObject goButtonAutoComplete;

	/// <summary>
	/// Last orientation seen. UpdateResize compares it with Screen.orientation every frame, and
	/// SetupPositions, SetBackgroundScale and ThreadWaitResize read it.
	/// </summary>
	public ScreenOrientation currentOrientation;

	public NorvitiaPanel currentBarPanel = null;

	public NorvitiaPanel currentExtraBarPanel = null;

	/// <summary>
	/// While set, the S/H/U shortcuts in UpdateKeys are off, and Escape calls Activate(-1f) on this
	/// panel instead of the game menu.
	/// </summary>
	public NorvitiaPanel currentMainPanel = null;

	/// <summary>
	/// Set in Awake and consumed once by LateStart, which clears it before showing the message.
	/// </summary>
	private bool showUpdateMessage;

	/// <summary>
	/// Escape presses on non-PC builds with no panel or message box open; reaching 2 quits, and
	/// InvokeResetExitTaps zeroes it 5 seconds after a press.
	/// </summary>
	private int numBackExitTapped;

	/// <summary>
	/// Captured before Awake clears options.firstLaunch and saves, so LateStart can still run
	/// first-launch setup.
	/// </summary>
	private bool wasFirstLaunch;

	/// <summary>
	/// ResizedWindow restarts LateStart only once this is true, so a resize during the first run
	/// can't stop it and replace it with a non-startup run.
	/// </summary>
	private bool hasRunStartup;

	private void Awake()
	{
		// Assigned first, so anything later in Awake that goes through Globals.admin finds this
		// instance.
		Globals.admin = this;
		SimpleRNG.SetSeedFromSystemTime();
		DOTween.Init(true, true, LogBehaviour.ErrorsOnly);
		tk2dUIManager.KxCheckForModification();
		Globals.cameraGame = cameraGame;
		if (this.eventSystem != null)
		{
			int shortSide = Math.Min(Screen.width, Screen.height);
			int pixelDragThreshold = DRAG_THRESHOLD_MIN;
			if (shortSide > 640)
			{
				// Threshold grows linearly from 15 px at a 640 px short side to 50 px at 1440.
				// Example: a 1040 px short side gives 15 + (400 / 800 * 35) = 15 + 17 = 32. The
				// 35 is DRAG_THRESHOLD_MAX less DRAG_THRESHOLD_MIN and must change with them.
				pixelDragThreshold = DRAG_THRESHOLD_MIN + (int)((shortSide - 640) / 800f * 35f);
			}
			// These checks pin the ends of the range: 640 px or less gives 15, and 1440 px or more
			// gives 50. The last two clamps bound whatever the formula yields in between.
			if (shortSide <= 640)
			{
				pixelDragThreshold = DRAG_THRESHOLD_MIN;
			}
			if (shortSide >= 1440)
			{
				pixelDragThreshold = DRAG_THRESHOLD_MAX;
			}
			if (pixelDragThreshold < DRAG_THRESHOLD_MIN)
			{
				pixelDragThreshold = DRAG_THRESHOLD_MIN;
			}
			if (pixelDragThreshold > DRAG_THRESHOLD_MAX)
			{
				pixelDragThreshold = DRAG_THRESHOLD_MAX;
			}
			this.eventSystem.pixelDragThreshold = pixelDragThreshold;
		}
		// Read before scaling and SetupPositions, because both depend on the orientation.
		this.currentOrientation = Screen.orientation;
		Globals.SetGameResolutionScale(this.cameraGame, this.tk2dCameraGame, this.currentOrientation);
		this.SetupPositions();
		// Globals is static, so a saveManager already present means saves, language and texts were
		// set up by an earlier Awake and are not reloaded.
		if (Globals.saveManager == null)
		{
			Globals.saveManager = new NorvitiaSaveManager();
			Globals.saveManager.Load(NorvitiaSave.SaveType.Local);
			// The cloud load runs after the local load, so its data is applied last. The flag is
			// cleared so it runs only once per scheduling.
			if (Globals.scheduledCloudLoad)
			{
				Globals.saveManager.Load(NorvitiaSave.SaveType.Cloud);
				Globals.scheduledCloudLoad = false;
			}
			Globals.SetGameLanguage();
			Globals.textManager.Refresh();
			Globals.ReplacePcBuildText();
		}
		this.FadeOutOverlayBlack();
		if (NorvitiaAdSystem.Instance != null)
		{
			NorvitiaAdSystem.Instance.AfterInterstitial();
		}
		NorvitiaIapSystem.Instance.UpdatePurchasedItems();
		this.SetBackgroundScale();
		this.SetupOptions();
		NorvitiaNetwork.Instance.CheckFeed();
		// Saved here, because firstLaunch is cleared further down, before LateStart runs.
		if (Globals.options.firstLaunch)
		{
			this.wasFirstLaunch = true;
		}
		this.ProcessNotifications();
		// Destroyed at every start, so transformPanelFps refers to nothing afterwards.
		UnityEngine.Object.Destroy(this.transformPanelFps.gameObject);
		// The marker is written in both branches. A first launch therefore records it too, and the
		// update message is not shown on the next launch either.
		if (Globals.HasUpdateMessage() && !Globals.options.firstLaunch && Globals.options.shownUpdateMessage != "d")
		{
			Globals.options.shownUpdateMessage = "d";
			this.showUpdateMessage = true;
		}
		else
		{
			Globals.options.shownUpdateMessage = "d";
		}
		if (Globals.options.firstLaunch)
		{
			Globals.options.firstLaunch = false;
		}
		// Persists the cleared firstLaunch flag, the marker and the notification ids just stored.
		Globals.saveManager.Save(false);
		Globals.Log(string.Concat(new object[]
		{
			SystemInfo.operatingSystem,
			", HD: ",
			Globals.is2x,
			", Low Memory Device: ",
			Globals.IsLowMemoryDevice(),
			" (",
			SystemInfo.systemMemorySize,
			")"
		}));
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// No save happens during the first 5 seconds of play time, for example when a pause
			// arrives right after launch.
			if (Time.time > 5f && Globals.saveManager != null)
			{
				Globals.saveManager.Save(true);
			}
		}
		else
		{
			NorvitiaNetwork.Instance.CheckFeed();
		}
	}

	private void OnApplicationQuit()
	{
		if (Globals.saveManager != null)
		{
			Globals.saveManager.Save(true);
		}
	}

	private void Start()
	{
		this.LogDayManager();
		// Started by name so that ResizedWindow can stop and restart it by the same name; true
		// marks the startup run.
		base.StartCoroutine("LateStart", true);
	}

	/// <summary>
	/// Waits 0.1 s before touching layout, then reapplies resolution scale and positions. isStartup
	/// is true only when called from Start, never from ResizedWindow. It ends by unloading unused
	/// assets and forcing a garbage collection.
	/// </summary>
	private IEnumerator LateStart(bool isStartup)
	{
		yield return new WaitForSeconds(0.1f);
		Globals.SetGameResolutionScale(this.cameraGame, this.tk2dCameraGame, this.currentOrientation);
		this.LateStartCode();
		for (int i = 0; i < Globals.listKxGuiAnchor.Count; i++)
		{
			KxGuiAnchor kga = Globals.listKxGuiAnchor[i];
			if (kga != null)
			{
				// An exception from one anchor is swallowed so that the remaining anchors are
				// still set up.
				try
				{
					kga.Setup();
				}
				catch
				{
				}
			}
		}
		if (this.currentMainPanel != null)
		{
			this.currentMainPanel.OnOrientationChanged();
		}
		this.board.OnOrientationChanged();
		if (isStartup)
		{
			if (this.wasFirstLaunch)
			{
				this.wasFirstLaunch = false;
				// On first launch it logs the platform and resets the interstitial timer to now.
				// It then deals a random game and queues five tip pages, the first of which also
				// carries the welcome text.
				this.AnalyticsLogEvent("NorvitiaPlatform", NorvitiaPlatform.platformType.ToString());
				this.SetGroupCardFrontSet();
				if (NorvitiaAdSystem.Instance != null)
				{
					NorvitiaAdSystem.Instance.lastShownInterstitial = Globals.GetDateTimeNowAsMinutes();
				}
				this.playScreenBehaviour.ButtonRandom();
				this.tipsBoxBehaviour.Show(new string[]
				{
					Globals.textManager.GetText("WELCOME MESSAGE", string.Empty) + "\n\n" + Globals.textManager.GetText("HELP TIP 1", string.Empty),
					Globals.textManager.GetText("HELP TIP 2", string.Empty),
					Globals.textManager.GetText("HELP TIP 3", string.Empty),
					Globals.textManager.GetText("HELP TIP 4", string.Empty),
					Globals.textManager.GetText("HELP TIP 5", string.Empty)
				});
			}
			else
			{
				this.board.LoadGame();
			}
			// Opens the game menu at startup unless it is already SHOWING.
			if (this.gameMenuBehaviour != null && this.gameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
			{
				this.gameMenuBehaviour.Activate(-1f);
			}
			this.hasRunStartup = true;
		}
		if (this.showUpdateMessage)
		{
			this.showUpdateMessage = false;
			this.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, (!Globals.options.kulKar) ? "^cFF0FNew in this version:^cFFFF\n\n1 new free card front design!\n\nEnjoy!" : "^cFF0FNew in this version:^cFFFF\n\n1 new free card front design!\n\nEnjoy!", Globals.textManager.GetText("OK", string.Empty), string.Empty, string.Empty, null, true);
		}
		Resources.UnloadUnusedAssets();
		GC.Collect();
		yield return null;
		yield break;
	}

	private void LateStartCode()
	{
		this.SetupPositions();
	}

	private void SetGroupCardFrontSet()
	{
	}

	/// <summary>
	/// Counts each calendar day once. If the stored date is earlier than today, it is set to today
	/// and daysPlayed goes up by 1; a second launch on the same day returns at once.
	/// </summary>
	private void LogDayManager()
	{
		if (Globals.options.lastPlayedDate >= Globals.GetTodaysDateAsInt())
		{
			return;
		}
		Globals.options.lastPlayedDate = Globals.GetTodaysDateAsInt();
		Globals.options.daysPlayed++;
	}

	/// <summary>
	/// Runs only when the first resolution override has AutoScaleMode.None. It scales uniformly so
	/// that the sprite's bounds height equals the screen extent's height in landscape or its width
	/// in portrait. Example: an extent of 768 and a bounds height of 512 give a scale of 1.5.
	/// </summary>
	public void SetBackgroundScale()
	{
		if (this.tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.None)
		{
			float screenSide = (!Globals.CheckIsLandscape(this.currentOrientation)) ? this.tk2dCameraGame.ScreenExtents.width : this.tk2dCameraGame.ScreenExtents.height;
			float scale = screenSide / this.spriteBackground.CurrentSprite.GetBounds().size.y;
			this.spriteBackground.scale = new Vector3(scale, scale, scale);
		}
	}

	/// <summary>
	/// Reschedules three reminders, 7, 10 and 14 days ahead, after cancelling the stored ids and
	/// then all notifications. If notifications are off, nothing is scheduled and the stored ids
	/// keep their old values.
	/// </summary>
	private void ProcessNotifications()
	{
		DateTime now = DateTime.Now;
		// Before 10:00 or at 23:xx the base moves to 11:00 today. Example: at 23:30 the 7-day
		// reminder is set 7 days minus 12.5 hours from now, which is 11:00; at 02:00 it is 7 days
		// plus 9 hours away. A launch at 22:xx keeps the current time.
		if (now.Hour < 10 || now.Hour > 22)
		{
			now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 0, 0, DateTime.Now.Kind);
		}
		TimeSpan timeSpan7 = now.AddDays(7.0).Subtract(DateTime.Now);
		TimeSpan timeSpan10 = now.AddDays(10.0).Subtract(DateTime.Now);
		TimeSpan timeSpan14 = now.AddDays(14.0).Subtract(DateTime.Now);
		if (Globals.options.androidWeeklyNotificationId != -1)
		{
			EtceteraAndroid.cancelNotification(Globals.options.androidWeeklyNotificationId);
		}
		if (Globals.options.androidWeeklyNotificationId10 != -1)
		{
			EtceteraAndroid.cancelNotification(Globals.options.androidWeeklyNotificationId10);
		}
		if (Globals.options.androidWeeklyNotificationId14 != -1)
		{
			EtceteraAndroid.cancelNotification(Globals.options.androidWeeklyNotificationId14);
		}
		EtceteraAndroid.cancelAllNotifications();
		if (Globals.options.notifications)
		{
			// Every '#' in the localized text becomes the game name. The same config is reused for
			// all three reminders, with only the delay and request code reset.
			string text = Globals.textManager.GetText("notification weekly", string.Empty).Replace("#", Globals.GAMENAME);
			AndroidNotificationConfiguration androidNotificationConfiguration = new AndroidNotificationConfiguration((long)timeSpan7.TotalSeconds, Globals.GAMENAME, text, text);
			androidNotificationConfiguration.extraData = "notification weekly";
			androidNotificationConfiguration.sound = false;
			androidNotificationConfiguration.vibrate = false;
			androidNotificationConfiguration.smallIcon = "notification_small_icon";
			androidNotificationConfiguration.largeIcon = "notification_large_icon";
			androidNotificationConfiguration.secondsFromNow = (long)timeSpan7.TotalSeconds;
			androidNotificationConfiguration.requestCode = -1;
			Globals.options.androidWeeklyNotificationId = EtceteraAndroid.scheduleNotification(androidNotificationConfiguration);
			androidNotificationConfiguration.secondsFromNow = (long)timeSpan10.TotalSeconds;
			androidNotificationConfiguration.requestCode = -1;
			Globals.options.androidWeeklyNotificationId10 = EtceteraAndroid.scheduleNotification(androidNotificationConfiguration);
			androidNotificationConfiguration.secondsFromNow = (long)timeSpan14.TotalSeconds;
			androidNotificationConfiguration.requestCode = -1;
			Globals.options.androidWeeklyNotificationId14 = EtceteraAndroid.scheduleNotification(androidNotificationConfiguration);
		}
	}

	/// <summary>
	/// Computes off-screen positions from the camera extents. In landscape the bar hides left by
	/// its width plus 10; in portrait it hides down by its height plus 10. Example: an extent
	/// height of 768 puts the main panel at y 778 and both small panels at y -394.
	/// </summary>
	private void SetupPositions()
	{
		if (Globals.CheckIsLandscape(this.currentOrientation))
		{
			Admin.POSITION_BAR_PANEL_HIDE = new Vector3(-Admin.BAR_MENU_WIDTH - 10f, 0f, 0f);
			Admin.POSITION_MAIN_PANEL_HIDE = new Vector3(0f, this.tk2dCameraGame.ScreenExtents.height + 10f, 0f);
			Admin.POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0f, -(this.tk2dCameraGame.ScreenExtents.height / 2f + 10f), 0f);
			Admin.POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0f, -(this.tk2dCameraGame.ScreenExtents.height / 2f + 10f), 0f);
		}
		else
		{
			Admin.POSITION_BAR_PANEL_HIDE = new Vector3(0f, -Admin.BAR_MENU_HEIGHT - 10f, 0f);
			Admin.POSITION_MAIN_PANEL_HIDE = new Vector3(0f, this.tk2dCameraGame.ScreenExtents.height + 10f, 0f);
			Admin.POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0f, -(this.tk2dCameraGame.ScreenExtents.height / 2f + 10f), 0f);
			Admin.POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0f, -(this.tk2dCameraGame.ScreenExtents.height / 2f + 10f), 0f);
		}
	}

	/// <summary>
	/// Reapplies saved options to the scene: a fixed UI volume of 0.15, time and moves labels per
	/// showTimeMoves, and the score label hidden when scoring is 0. It then refreshes the board
	/// texts and loads the card front set and background.
	/// </summary>
	public void SetupOptions()
	{
		tk2dUIAudioManager.Instance.audioSrc.volume = 0.15f;
		this.textTime.gameObject.SetActive(Globals.options.showTimeMoves);
		this.textMoves.gameObject.SetActive(Globals.options.showTimeMoves);
		this.textScore.gameObject.SetActive(Globals.options.scoring != 0);
		this.board.SetTimeText();
		this.board.SetMovesText();
		this.board.SetScoreText();
		this.LoadCardFrontSet(Globals.options.cardFrontSet);
		string background = Globals.options.background;
		BackgroundItem backgroundItem = this.optionsBehaviour.FindBackgroundItem(Globals.options.background);
		if (backgroundItem != null)
		{
			backgroundItem.Init();
			// An uncached downloadable background gets the default applied first. The stored
			// background, kept above, is then selected in either case.
			if (backgroundItem.IsDownloadable && !backgroundItem.IsFileCached())
			{
				this.LoadBackground("ScBackground-01");
			}
		}
		this.LoadBackground(background);
	}

	public void ButtonMenu()
	{
		// Only a menu in the HIDING state is activated; a press while it is showing does nothing
		// here.
		if (this.gameMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
		{
			this.gameMenuBehaviour.Activate(-1f);
		}
	}

	public void ButtonAutoComplete()
	{
		// Any showing hint is stopped first. Autocomplete starts only when no card is flying and
		// no deal or autocomplete is running.
		this.board.hintSystem.StopShowHint();
		if (!this.board.isCardFlying && !this.board.isDealing && !this.board.isAutocompleting)
		{
			this.board.DoAutocomplete();
		}
	}

	public void ButtonNorvitiaBannerAd()
	{
		if (this.norvitiaAdBanner != null)
		{
			this.norvitiaAdBanner.ButtonClickedAd();
		}
	}

	/// <summary>
	/// Names with no matching item are ignored, so the current background stays.
	/// </summary>
	public void LoadBackground(string background)
	{
		BackgroundItem backgroundItem = this.optionsBehaviour.FindBackgroundItem(background);
		if (backgroundItem != null)
		{
			backgroundItem.Init();
			this.optionsBehaviour.SelectedBackground(backgroundItem);
		}
	}

	public void LoadCardFrontSet(int cardFrontSet)
	{
		CardFrontSetItem cardFrontSetItem = this.optionsBehaviour.FindCardFrontSetItem(cardFrontSet);
		if (cardFrontSetItem != null)
		{
			cardFrontSetItem.Init();
			this.optionsBehaviour.SelectedCardFrontSet(cardFrontSetItem);
		}
	}

	public void ShowPanelFinished()
	{
		// The activeSelf check keeps repeated calls from restarting the slide. The window starts
		// at the main-panel hide position and moves to the centre over 1 s, keeping its z.
		if (!this.TransformPanelFinishedWindow.gameObject.activeSelf)
		{
			this.TransformPanelFinishedWindow.SetWithCurrentZ(Admin.POSITION_MAIN_PANEL_HIDE);
			this.TransformPanelFinishedWindow.gameObject.SetActive(true);
			this.TransformPanelFinishedWindow.DOLocalMove(new Vector3(0f, 0f, this.TransformPanelFinishedWindow.localPosition.z), 1f, false).SetEase(Ease.OutSine);
			this.FadeInBlack();
			this.finishedBehaviour.Show();
			this.starsBehaviour.Show();
			if (NorvitiaAdSystem.Instance != null)
			{
				NorvitiaAdSystem.Instance.ShowBannerAd(true, false);
			}
		}
	}

	public void HidePanelFinished()
	{
		// Deactivated at once, with no slide out, then moved far away so the next
		// ShowPanelFinished always begins from a known state.
		this.TransformPanelFinishedWindow.gameObject.SetActive(false);
		this.TransformPanelFinishedWindow.SetWithCurrentZ(Admin.POSITION_COMPLETELY_HIDDEN);
		this.FadeOutBlack();
		this.starsBehaviour.Hide();
		if (NorvitiaAdSystem.Instance != null)
		{
			NorvitiaAdSystem.Instance.HideBannerAd();
		}
	}

	/// <summary>
	/// Starts fully transparent and tweens to 50% black over 1 s. FadeOutBlack and
	/// TweenFadeOutBlackCompleted undo it.
	/// </summary>
	public void FadeInBlack()
	{
		this.spriteBlackBackground.color = new Color(0f, 0f, 0f, 0f);
		this.spriteBlackBackground.gameObject.SetActive(true);
		this.spriteBlackBackground.DOColor(new Color(0f, 0f, 0f, 0.5f), 1f).SetAutoKill(true);
	}

	public void FadeOutBlack()
	{
		// Fades over 0.5 s, and only then deactivates the sprite through the completion callback.
		this.spriteBlackBackground.DOColor(new Color(0f, 0f, 0f, 0f), 0.5f).SetAutoKill(true).OnComplete(this.TweenFadeOutBlackCompleted);
	}

	public void TweenFadeOutBlackCompleted()
	{
		this.spriteBlackBackground.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets full black at once, with no tween; FadeOutOverlayBlack is what clears it.
	/// </summary>
	public void MakeScreenBlack()
	{
		this.spriteOverlayBlackBackground.color = new Color(0f, 0f, 0f, 1f);
		this.spriteOverlayBlackBackground.gameObject.SetActive(true);
	}

	public void FadeOutOverlayBlack()
	{
		if (this.spriteOverlayBlackBackground == null)
		{
			return;
		}
		this.spriteOverlayBlackBackground.color = Color.black;
		this.spriteOverlayBlackBackground.gameObject.SetActive(true);
		// Holds full black for 0.75 s, fades out over 1 s, then deactivates the overlay.
		this.spriteOverlayBlackBackground.DOColor(new Color(0f, 0f, 0f, 0f), 1f).SetAutoKill(true).SetDelay(0.75f).OnComplete(this.TweenFadeOutOverlayBlackCompleted);
	}

	public void TweenFadeOutOverlayBlackCompleted()
	{
		this.spriteOverlayBlackBackground.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns null when sounds are off, so callers must check before using the source. Otherwise
	/// it takes the next pooled source from soundCore and plays the clip in 2D (spatialBlend 0).
	/// </summary>
	public AudioSource PlaySoundClip(AudioClip theSound, bool loop = false)
	{
		if (!Globals.options.useSounds)
		{
			return null;
		}
		AudioSource nextAudioSource = this.soundCore.GetNextAudioSource();
		nextAudioSource.clip = theSound;
		nextAudioSource.loop = loop;
		nextAudioSource.spatialBlend = 0f;
		this.soundCore.PlaySound(nextAudioSource);
		return nextAudioSource;
	}

	/// <summary>
	/// Wraps the single value under the key "Parameter" and sends it to both Flurry and Unity
	/// Analytics.
	/// </summary>
	public void AnalyticsLogEvent(string name, string parameter)
	{
		this.FlurryAnalyticsLogEventWithParameters(name, new Dictionary<string, object>
		{
			{
				"Parameter",
				parameter
			}
		});
		this.UnityAnalyticsLogEventWithParameters(name, new Dictionary<string, object>
		{
			{
				"Parameter",
				parameter
			}
		});
	}

	public void AnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
	{
		this.FlurryAnalyticsLogEventWithParameters(eventName, eventParameters);
		this.UnityAnalyticsLogEventWithParameters(eventName, eventParameters);
	}

	/// <summary>
	/// Flurry takes string values, so each value goes through Convert.ToString. Any exception is
	/// swallowed, so analytics never throws into the caller.
	/// </summary>
	private void FlurryAnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
	{
		try
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> keyValuePair in eventParameters)
			{
				parameters.Add(keyValuePair.Key, Convert.ToString(keyValuePair.Value));
			}
			FlurryAnalytics.logEvent(eventName, parameters);
		}
		catch (Exception)
		{
		}
	}

	private void UnityAnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
	{
		try
		{
			AnalyticsResult analyticsResult = Analytics.CustomEvent(eventName, eventParameters);
			// A non-Ok result is logged rather than thrown. Exceptions are swallowed as with
			// Flurry.
			if (analyticsResult != AnalyticsResult.Ok)
			{
				Globals.Log("Unity Analytics Failed: " + analyticsResult);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Rescales the cameras at once. After startup it also reruns LateStart as a non-startup pass,
	/// stopping any run still pending so that only one lays out the screen.
	/// </summary>
	public void ResizedWindow()
	{
		Globals.SetGameResolutionScale(this.cameraGame, this.tk2dCameraGame, this.currentOrientation);
		if (this.hasRunStartup)
		{
			base.StopCoroutine("LateStart");
			base.StartCoroutine("LateStart", false);
		}
		Globals.Log(string.Concat(new object[]
		{
			"Resized window: ",
			this.cameraGame.pixelWidth,
			", ",
			this.cameraGame.pixelHeight,
			", ",
			this.currentOrientation
		}));
	}

	private void Update()
	{
		this.UpdateKeys();
		this.UpdateResize();
	}

	/// <summary>
	/// The expected width and height come from the orientation: in landscape the larger camera side
	/// is the width. It checks at each end of frame until either side matches. Example: after
	/// turning to landscape with the camera at 720x1280, it waits for a width of 1280 or a height
	/// of 720.
	/// </summary>
	private IEnumerator ThreadWaitResize()
	{
		float correctWidth = 0f;
		float correctHeight = 0f;
		for (;;)
		{
			correctWidth = ((!Globals.CheckIsLandscape(this.currentOrientation)) ? Mathf.Min(this.cameraGame.pixelWidth, this.cameraGame.pixelHeight) : Mathf.Max(this.cameraGame.pixelWidth, this.cameraGame.pixelHeight));
			correctHeight = ((!Globals.CheckIsLandscape(this.currentOrientation)) ? Mathf.Max(this.cameraGame.pixelWidth, this.cameraGame.pixelHeight) : Mathf.Min(this.cameraGame.pixelWidth, this.cameraGame.pixelHeight));
			yield return new WaitForEndOfFrame();
			if (this.cameraGame.pixelWidth == correctWidth || this.cameraGame.pixelHeight == correctHeight)
			{
				break;
			}
		}
		Globals.Log(string.Concat(new object[]
		{
			"Orientation: ",
			this.currentOrientation,
			", Correct Resolution: ",
			correctWidth,
			"x",
			correctHeight,
			", Current Resolution: ",
			this.cameraGame.pixelWidth,
			"x",
			this.cameraGame.pixelHeight
		}));
		this.ResizedWindow();
		yield return null;
	}

	private void UpdateResize()
	{
		// Restarting the coroutine means that only the latest orientation change is waited on.
		if (this.currentOrientation != Screen.orientation)
		{
			this.currentOrientation = Screen.orientation;
			base.StopCoroutine("ThreadWaitResize");
			base.StartCoroutine("ThreadWaitResize");
		}
	}

	/// <summary>
	/// After 0.75 s it sets a 1186x720 window when not fullscreen, or otherwise the last entry of
	/// Screen.resolutions, then calls ResizedWindow.
	/// </summary>
	private IEnumerator ThreadWaitFullscreen()
	{
		yield return new WaitForSeconds(0.75f);
		if (!Screen.fullScreen)
		{
			Screen.SetResolution(1186, 720, false);
		}
		else
		{
			Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
		}
		this.ResizedWindow();
		yield break;
	}

	private void InvokeResetExitTaps()
	{
		this.numBackExitTapped = 0;
	}

	/// <summary>
	/// The caller must start this with StartCoroutine. It waits by the chosen type (yield 0 waits
	/// one frame), then runs the action if it is not null.
	/// </summary>
	public IEnumerator DelayedCoroutine(Action theAction, Admin.DelayedActionType theType, float seconds = 0f)
	{
		switch (theType)
		{
		case Admin.DelayedActionType.Seconds:
			yield return new WaitForSeconds(seconds);
			break;
		case Admin.DelayedActionType.OneFrame:
			yield return 0;
			break;
		case Admin.DelayedActionType.EndOfFrame:
			yield return new WaitForEndOfFrame();
			break;
		}
		if (theAction != null)
		{
			theAction();
		}
		yield break;
	}

	private void UpdateKeys()
	{
		// The S, H and U shortcuts work only with no main panel open and the board in PLAYING.
		if (this.currentMainPanel == null)
		{
			if (Input.GetKeyUp(KeyCode.S) && this.board.boardState == Board.BOARD_STATE.PLAYING)
			{
				this.board.stock.ShowNextCard();
			}
			if (Input.GetKeyUp(KeyCode.H) && this.board.boardState == Board.BOARD_STATE.PLAYING)
			{
				this.gameMenuBehaviour.ButtonHint();
			}
			if (Input.GetKeyUp(KeyCode.U) && this.board.boardState == Board.BOARD_STATE.PLAYING)
			{
				this.gameMenuBehaviour.ButtonUndo();
			}
		}
		// Escape tries each handler in turn: close the message box, then toggle the current main
		// panel, then on PC open the game menu, and otherwise count exit taps.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (this.messageBoxBehaviour.IsActive)
			{
				this.messageBoxBehaviour.ButtonBack();
			}
			else if (this.currentMainPanel != null)
			{
				this.currentMainPanel.Activate(-1f);
			}
			else if (Globals.IsPcBuild())
			{
				this.gameMenuBehaviour.Activate(-1f);
			}
			else
			{
				// Each press schedules a reset, so the second press must come within 5 seconds of
				// the first to quit.
				base.Invoke("InvokeResetExitTaps", 5f);
				this.numBackExitTapped++;
				if (this.numBackExitTapped >= 2)
				{
					Application.Quit();
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Menu))
		{
			this.gameMenuBehaviour.Activate(-1f);
		}
	}

	/// <summary>
	/// Plays deals automatically at 5x time scale, also while in the background. The outer loop has
	/// no exit here, so it runs until the coroutine is stopped. If a game is already in PLAYING,
	/// the first pass plays that game instead of dealing a new one.
	/// </summary>
	private IEnumerator ThreadAutoPlayer()
	{
		bool finished = false;
		bool firstRun = false;
		Time.timeScale = 5f;
		Application.runInBackground = true;
		if (this.board.boardState == Board.BOARD_STATE.PLAYING)
		{
			firstRun = true;
		}
		while (!finished)
		{
			yield return new WaitForEndOfFrame();
			if (!firstRun)
			{
				this.playScreenBehaviour.StartGame(PlayScreenBehaviour.GAME_TYPE.RANDOM, true, DateTime.Now);
			}
			firstRun = false;
			yield return new WaitForSeconds(4f);
			// Hints are generated once per deal, after a 4 s wait. Up to 200 moves follow, 0.45 s
			// apart.
			Globals.admin.board.hintSystem.GenerateHintList();
			yield return new WaitForEndOfFrame();
			for (int i = 0; i < 200; i++)
			{
				if (this.board.hintSystem.listHints.Count > 0)
				{
					bool onlyLowHints = true;
					for (int j = 0; j < this.board.hintSystem.listHints.Count; j++)
					{
						if (this.board.hintSystem.listHints[j] != null)
						{
							this.board.hintSystem.listHints[j].randomNumber = (int)(SimpleRNG.GetUniform() * 100000.0);
							if (this.board.hintSystem.listHints[j].hintScore > 5)
							{
								onlyLowHints = false;
							}
						}
					}
					// When every hint scores 5 or less, the list is ordered by fresh random
					// numbers, highest first, so the chosen low-value move varies.
					if (onlyLowHints && this.board.hintSystem.listHints.Count > 0)
					{
						this.board.hintSystem.listHints.Sort(delegate(HintItem x, HintItem y)
						{
							return y.randomNumber.CompareTo(x.randomNumber);
						});
					}
					List<HintItem> listShowingHints = new List<HintItem>();
					if (this.board.hintSystem.listHints.Count > 0)
					{
						// Collects up to 4 hints marked showHint, in list order, and plays only
						// the first.
						int maxShowingHints = Mathf.Min(4, this.board.hintSystem.listHints.Count);
						int numShowingHints = 0;
						for (int k = 0; k < this.board.hintSystem.listHints.Count; k++)
						{
							if (this.board.hintSystem.listHints[k] != null && this.board.hintSystem.listHints[k].showHint)
							{
								listShowingHints.Add(this.board.hintSystem.listHints[k]);
								numShowingHints++;
								if (numShowingHints >= maxShowingHints)
								{
									break;
								}
							}
						}
					}
					if (listShowingHints.Count > 0)
					{
						HintItem hintItem = listShowingHints[0];
						if (hintItem != null)
						{
							if (hintItem.hintType == HintSystem.HINT_TYPE.STOCK)
							{
								this.board.stock.ShowNextCard();
							}
							else
							{
								switch (hintItem.hintTargetType)
								{
								case HintSystem.HINT_TARGET_TYPE.FOUNDATION:
									if (hintItem.cardSource != null && hintItem.index != -1)
									{
										hintItem.cardSource.PositionChildCards(true);
										hintItem.cardSource.DoMoveToFoundation(hintItem.index);
									}
									break;
								case HintSystem.HINT_TARGET_TYPE.TABLEAU:
									if (hintItem.cardSource != null && hintItem.index != -1)
									{
										hintItem.cardSource.PositionChildCards(true);
										hintItem.cardSource.DoMoveToTableauTop(hintItem.index);
									}
									break;
								case HintSystem.HINT_TARGET_TYPE.CARD:
									if (hintItem.cardTarget != null && hintItem.cardSource != null)
									{
										hintItem.cardSource.PositionChildCards(true);
										hintItem.cardTarget.DoMoveToCard(hintItem.cardSource);
									}
									break;
								}
							}
						}
					}
					listShowingHints.Clear();
				}
				else if (this.board.boardState != Board.BOARD_STATE.COMPLETED)
				{
					// With no hints left and the board not COMPLETED, the deal is given up and
					// logged as not winning.
					break;
				}
				if (this.board.boardState == Board.BOARD_STATE.COMPLETED)
				{
					// A completed deal logs its winnableId and waits 10 s before the next deal.
					Globals.Log("Found Winning Deal! " + this.board.winnableId);
					yield return new WaitForSeconds(10f);
					break;
				}
				yield return new WaitForSeconds(0.45f);
			}
			if (this.board.boardState != Board.BOARD_STATE.COMPLETED)
			{
				Globals.Log("NOT Winning Deal... " + this.board.winnableId);
			}
		}
		yield break;
	}

	/// <summary>
	/// Chooses how DelayedCoroutine waits before running its action.
	/// </summary>
	public enum DelayedActionType
	{
		Seconds,
		EndOfFrame,
		OneFrame
	}
}
