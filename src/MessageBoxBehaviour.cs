using System;
using UnityEngine;

public class MessageBoxBehaviour : MonoBehaviour
{
	public enum MSGBOX_TYPE
	{
		OK
	}

	public tk2dTextMesh labelMessage;
	public tk2dTextMesh labelButton1;
	public tk2dTextMesh labelButton2;
	public tk2dTextMesh labelButton3;

	[HideInInspector]
	public bool IsActive;

	private Action<int> callback;
	private bool fadeBlack;

	/// <summary>
	/// Shows the text and each button that has a label. The callback, which may be null, gets the
	/// index of the button that closed the box.
	/// </summary>
	public void Show(MSGBOX_TYPE type, string text, string button1, string button2, string button3, Action<int> callback, bool fadeBlack)
	{
		labelMessage.text = text;
		SetButton(labelButton1, button1);
		SetButton(labelButton2, button2);
		SetButton(labelButton3, button3);
		this.callback = callback;
		this.fadeBlack = fadeBlack;
		if (fadeBlack) {
			Globals.admin.FadeInBlack();
		}
		IsActive = true;
		gameObject.SetActive(true);
	}

	private static void SetButton(tk2dTextMesh label, string text)
	{
		label.text = text;
		label.gameObject.SetActive(!string.IsNullOrEmpty(text));
	}

	private void Button1()
	{
		Close(0);
	}

	/// <summary>
	/// Back counts as the last button shown.
	/// </summary>
	public void ButtonBack()
	{
		Close(labelButton3.gameObject.activeSelf ? 2 : (labelButton2.gameObject.activeSelf ? 1 : 0));
	}

	private void Close(int button)
	{
		IsActive = false;
		gameObject.SetActive(false);
		if (fadeBlack) {
			Globals.admin.FadeOutBlack();
		}
		if (callback != null) {
			callback(button);
		}
	}
}
