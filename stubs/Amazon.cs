// Stands in for the Amazon in-app billing plugin. This store always answers unpaid: a purchase
// fails and product updates hold no receipt.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class AMN_Singleton<T> where T : new()
{
	static T inst;

	public static T instance { get { if (inst == null) inst = new T(); return inst; } }

	internal static void Clear() { inst = default(T); }
}

public class SA_AmazonBillingManager
{
	public List<SA_AmazonReceipt> listReceipts = new List<SA_AmazonReceipt>();
	public Action<AMN_PurchaseResponse> OnPurchaseProductReceived = delegate { };
	public Action<AMN_GetPurchaseProductsUpdateResponse> OnGetPurchaseProductsUpdatesReceived = delegate { };

	public void Initialize() { }

	/// <summary>
	/// The sku is ignored and the failed response is raised inside Purchase itself, whereas the
	/// real plugin answers later, once the Amazon store has replied.
	/// </summary>
	public void Purchase(string sku) { OnPurchaseProductReceived(new AMN_PurchaseResponse(false)); }

	public void GetProductUpdates() { OnGetPurchaseProductsUpdatesReceived(new AMN_GetPurchaseProductsUpdateResponse()); }
}

public static class AMN_PlayerData
{
	static readonly List<string> skus = new List<string>();

	public static List<string> GetAvailableSKUs() { return skus; }

	public static void AddNewSKU(string sku) { skus.Add(sku); }

	[ModuleInitializer]
	internal static void Init()
	{
		UnityEngine.Host.Resetting += () => { skus.Clear(); AMN_Singleton<SA_AmazonBillingManager>.Clear(); };
	}
}

public class AMN_PurchaseResponse
{
	readonly bool success;

	public AMN_PurchaseResponse(bool success) { this.success = success; }

	public bool isSuccess { get { return success; } }
	public bool isFailure { get { return !success; } }
}

public class AMN_GetPurchaseProductsUpdateResponse
{
}

public class SA_AmazonReceipt
{
	public string Sku;
}
