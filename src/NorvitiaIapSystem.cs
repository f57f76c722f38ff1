/*
 * Sets the options flag kulKar from whether the store's owned products include the no-ads product;
 * Instance finds the scene's object once and caches it.
 */
using UnityEngine;

public class NorvitiaIapSystem : MonoBehaviour
{
	public const string PRODUCT_ID_NO_ADS = "noads";

	public static NorvitiaIapSystem Instance
	{
		get
		{
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(NorvitiaIapSystem)) as NorvitiaIapSystem;
			}
			return s_Instance;
		}
	}
	private static NorvitiaIapSystem s_Instance = null;

	public void UpdatePurchasedItems()
	{
		// The no-ads flag follows what the store says is owned.
		Globals.options.kulKar = StorePlugin.GetOwnedProducts().Contains(PRODUCT_ID_NO_ADS);
	}
}
