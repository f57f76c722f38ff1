/*
 * Shows front set number's thumbnail as its card id 0, suit 0's Ace.
 */
using UnityEngine;

public class CardFrontSetItem : MonoBehaviour
{
	public int number;
	public tk2dSprite spriteThumbnail;

	public void Init()
	{
		spriteThumbnail.SetSprite(Globals.admin.scDataCardFront, Card.GetFrontSpriteName(number, 0));
	}
}
