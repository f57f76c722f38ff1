using UnityEngine;

public class TipsBoxBehaviour : MonoBehaviour
{
	public tk2dTextMesh labelTip;

	private string[] tips;
	private int currentTip;

	public void Show(string[] tips)
	{
		this.tips = tips;
		currentTip = 0;
		labelTip.text = tips[0];
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the next tip, and closes the box after the last.
	/// </summary>
	public void ButtonNext()
	{
		currentTip++;
		if (currentTip < tips.Length) {
			labelTip.text = tips[currentTip];
		}
		else {
			gameObject.SetActive(false);
		}
	}
}
