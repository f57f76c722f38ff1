using System;
using UnityEngine;

public class PlayScreenBehaviour : NorvitiaPanel
{
	public enum GAME_TYPE
	{
		RANDOM
	}

	public void ButtonRandom()
	{
		StartGame(GAME_TYPE.RANDOM, true, DateTime.Now);
	}

	/// <summary>
	/// Closes this screen and the finished window when they are up, asks for an interstitial and
	/// deals a new game with a fresh seed.
	/// </summary>
	public void StartGame(GAME_TYPE gameType, bool animate, DateTime date)
	{
		if (PanelState == PANEL_STATE.SHOWING) {
			Activate(-1f);
		}
		if (Globals.admin.TransformPanelFinishedWindow.gameObject.activeSelf) {
			Globals.admin.HidePanelFinished();
		}
		if (NorvitiaAdSystem.Instance != null) {
			NorvitiaAdSystem.Instance.ShowInterstitial();
		}
		Globals.admin.board.NewGame((int)(SimpleRNG.GetUniform() * int.MaxValue), animate);
	}
}
