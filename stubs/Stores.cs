// Stand-ins for the in-app stores: SamsungMgr, OneStoreIapManager, IOSIAPMgr. Every purchase answers unpaid: nothing is granted.
using UnityEngine;

public class SamsungMgr : MonoBehaviour
{
	public string LastPurchase { get; private set; }

	public void Init()
	{
		Debug.Log("[SamsungMgr] Init");
	}

	public void Purchase(string productId)
	{
		Debug.Log("[SamsungMgr] Purchase " + productId + ": unpaid");
		LastPurchase = productId;
	}
}

public class OneStoreIapManager : MonoBehaviour
{
	public string LastPurchase { get; private set; }

	public void Init()
	{
		Debug.Log("[OneStoreIapManager] Init");
	}

	public void Purchase(string productId)
	{
		Debug.Log("[OneStoreIapManager] Purchase " + productId + ": unpaid");
		LastPurchase = productId;
	}
}

public class IOSIAPMgr
{
	public static string LastPurchase { get; private set; }

	public static void init()
	{
		Debug.Log("[IOSIAPMgr] init");
	}

	public static void buyItem(string productId)
	{
		Debug.Log("[IOSIAPMgr] buyItem " + productId + ": unpaid");
		LastPurchase = productId;
	}
}
