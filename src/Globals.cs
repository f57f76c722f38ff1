using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Globals
{
	public const string GAMENAME = "Solitaire";

	public static Admin admin;

	public static Options options = new Options();

	public static NorvitiaSaveManager saveManager;

	public static TextManager textManager = new TextManager();

	public static GoalManager goalManager = new GoalManager();

	public static Camera cameraGame;

	// Set by the account code when a cloud save is to be loaded at the next start-up.
	public static bool scheduledCloudLoad;

	public static List<KxGuiAnchor> listKxGuiAnchor = new List<KxGuiAnchor>();

	public static bool is2x;

	public static void Log(string text)
	{
		Debug.Log(text);
	}

	public static void SetGameLanguage()
	{
		if (string.IsNullOrEmpty(options.language)) {
			options.language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}
	}

	public static void ReplacePcBuildText()
	{
		// On a PC the player clicks where a device is tapped.
		if (IsPcBuild()) {
			foreach (string key in textManager.texts.Keys.ToList()) {
				textManager.texts[key] = textManager.texts[key].Replace("tap", "click").Replace("Tap", "Click");
			}
		}
	}

	public static bool HasUpdateMessage()
	{
		// This version has a note: Admin shows it once after an update.
		return true;
	}

	public static bool IsLowMemoryDevice()
	{
		return SystemInfo.systemMemorySize < 1024;
	}

	public static void SetGameResolutionScale(Camera camera, tk2dCamera tk2dCamera, ScreenOrientation orientation)
	{
		// The screen's short side is always 768 units, whatever the orientation.
		float shortSide = Mathf.Min(camera.pixelWidth, camera.pixelHeight);
		tk2dCamera.ZoomFactor = shortSide / 768f;
		is2x = shortSide > 1024f;
	}

	public static bool CheckIsLandscape(ScreenOrientation orientation)
	{
		return orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
	}

	public static int GetTodaysDateAsInt()
	{
		return int.Parse(DateTime.Now.ToString("yyyyMMdd"));
	}

	public static float GetDateTimeNowAsMinutes()
	{
		// Counted from 2016 so that a float still holds the minute.
		return (float)(DateTime.Now - new DateTime(2016, 1, 1)).TotalMinutes;
	}

	public static bool IsPcBuild()
	{
		return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal;
	}

	public static string GetHttpsUrl(string url)
	{
		return url.StartsWith("http://") ? "https://" + url.Substring(7) : url;
	}
}
