/*
 * Finds background and card front items by name or number, and applies a selected one to
 * Globals.options and the screen.
 */
using System;
using UnityEngine;

public class OptionsBehaviour : MonoBehaviour
{
	public BackgroundItem[] backgroundItems = new BackgroundItem[0];
	public CardFrontSetItem[] cardFrontSetItems = new CardFrontSetItem[0];

	public BackgroundItem FindBackgroundItem(string background)
	{
		return Array.Find(backgroundItems, item => item.name == background);
	}

	public CardFrontSetItem FindCardFrontSetItem(int cardFrontSet)
	{
		return Array.Find(cardFrontSetItems, item => item.number == cardFrontSet);
	}

	/// <summary>
	/// Stores the choice, and shows the background when it is here: built in, or downloaded.
	/// </summary>
	public void SelectedBackground(BackgroundItem item)
	{
		Globals.options.background = item.name;
		// A downloadable background that is not cached is stored as chosen, but the shown sprite
		// is left unchanged.
		if (!item.IsDownloadable || item.IsFileCached()) {
			Globals.admin.spriteBackground.SetSprite(Globals.admin.scDataBackground, item.name);
			Globals.admin.SetBackgroundScale();
		}
	}

	public void SelectedCardFrontSet(CardFrontSetItem item)
	{
		Globals.options.cardFrontSet = item.number;
		// Refreshes without animation; UpdateSprite reads cardFrontSet, so every card redraws with
		// the new set.
		Globals.admin.board.Refresh(false);
	}
}
