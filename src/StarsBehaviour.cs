/*
 * Shows or hides its object by turning the GameObject on or off.
 */
using UnityEngine;

public class StarsBehaviour : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
