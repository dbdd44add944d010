// Stand-in for the app store purchase plug-in and the native share sheet used by mobileHelper.
// The store answers every purchase "not paid" unless a test called PayNextPurchase() before it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
	private static bool payNext;

	// Product ids of the purchases that went through.
	public static readonly List<string> PurchasedProducts = new List<string>();

	// Makes the next purchase (only that one) succeed.
	public static void PayNextPurchase()
	{
		payNext = true;
	}

	public static void Purchase(string productId, Action<bool, string> onResult)
	{
		bool paid = payNext;
		payNext = false;
		if (paid) PurchasedProducts.Add(productId);
		Debug.Log("Purchase " + productId + (paid ? ": paid" : ": not paid"));
		if (onResult != null)
		{
			if (paid) onResult(true, "");
			else onResult(false, "Payment not completed");
		}
	}
}

public static class ShareSheet
{
	// Images shared, in order.
	public static List<Texture2D> Shared = new List<Texture2D>();

	public static void ShareImage(Texture2D image)
	{
		Shared.Add(image);
		Debug.Log("Shared image");
	}
}
