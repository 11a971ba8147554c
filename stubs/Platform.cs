// Stand-ins for the platform and sign-in services: AndroidMgr, AndroidPlayGameMgr (Google Play Games), IOSMgr (Game Center). Each only prints its request.
using UnityEngine;

public class AndroidMgr : MonoBehaviour
{
	public void Init()
	{
		Debug.Log("[AndroidMgr] Init");
	}

	public void VersionReq()
	{
		Debug.Log("[AndroidMgr] VersionReq");
	}

	public void MarketVersionReq()
	{
		Debug.Log("[AndroidMgr] MarketVersionReq");
	}
}

public class AndroidPlayGameMgr : MonoBehaviour
{
	public void Login()
	{
		Debug.Log("[AndroidPlayGameMgr] Login");
	}

	public void PostLeaderboard(int score)
	{
		Debug.Log("[AndroidPlayGameMgr] PostLeaderboard " + score);
	}

	public void ShowLeaderboard()
	{
		Debug.Log("[AndroidPlayGameMgr] ShowLeaderboard");
	}

	// The cloud is not reached: the save file is left alone.
	public void SaveToCloud()
	{
		Debug.Log("[AndroidPlayGameMgr] SaveToCloud");
	}

	public void LoadFromCloud()
	{
		Debug.Log("[AndroidPlayGameMgr] LoadFromCloud");
	}
}

public class IOSMgr : MonoBehaviour
{
	public void VersionName()
	{
		Debug.Log("[IOSMgr] VersionName");
	}

	public void CheckUpdate()
	{
		Debug.Log("[IOSMgr] CheckUpdate");
	}

	public void Login()
	{
		Debug.Log("[IOSMgr] Login");
	}

	public void PostLeaderboard(int score)
	{
		Debug.Log("[IOSMgr] PostLeaderboard " + score);
	}

	public void ShowLeaderboard()
	{
		Debug.Log("[IOSMgr] ShowLeaderboard");
	}
}
