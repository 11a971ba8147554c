// Stand-ins for the in-app stores: SamsungMgr, OneStoreIapManager, IOSIAPMgr. Every purchase answers unpaid: nothing is granted.
using UnityEngine;

// The Samsung and One Store managers take the same two requests.
public class StoreMgr : MonoBehaviour
{
	public string LastPurchase { get; private set; }

	public void Init()
	{
		Debug.Log("[" + GetType().Name + "] Init");
	}

	public void Purchase(string productId)
	{
		Debug.Log("[" + GetType().Name + "] Purchase " + productId + ": unpaid");
		LastPurchase = productId;
	}
}

public class SamsungMgr : StoreMgr
{
}

public class OneStoreIapManager : StoreMgr
{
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
