// Stand-ins for the small outside pieces: KxNativeLib (the native plug-in), the store plug-in
// that NorvitiaIapSystem asks, and SimpleRNG (a random number helper).
using System;
using System.Collections.Generic;

public static class KxNativeLib
{
	public static string GetAdvertisingID()
	{
		// The stand-in device has no advertising id.
		return string.Empty;
	}
}

/// <summary>
/// The store answers unpaid: nothing is owned unless a test's own call adds a purchase.
/// </summary>
public static class StorePlugin
{
	private static List<string> ownedProducts = new List<string>();

	public static List<string> GetOwnedProducts()
	{
		return new List<string>(ownedProducts);
	}

	public static void SetOwnedForTest(string productId, bool owned)
	{
		ownedProducts.Remove(productId);
		if (owned) {
			ownedProducts.Add(productId);
		}
	}
}

public static class SimpleRNG
{
	private static Random random = new Random();

	public static void SetSeedFromSystemTime()
	{
		random = new Random((int)DateTime.Now.Ticks);
	}

	/// <summary>
	/// Uniform in the open interval (0, 1).
	/// </summary>
	public static double GetUniform()
	{
		double u;
		do {
			u = random.NextDouble();
		} while (u == 0.0);
		return u;
	}
}
