// Stand-ins for the ad services: Unity Ads (UnityEngine.Advertisements) and the AdMob manager. The stand-in ad is always watched to the end.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			Debug.Log("[Advertisement] Initialize " + gameId + " testMode " + testMode);
			isInitialized = true;
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized;
		}

		// The ad is watched to the end; like the real one it answers on a later frame.
		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("[Advertisement] Show " + (placementId ?? "default") + ": Finished");
			new GameObject("Advertisement").AddComponent<AdPlayer>().m_options = options;
		}
	}

	class AdPlayer : MonoBehaviour
	{
		internal ShowOptions m_options;

		void Update()
		{
			Destroy(gameObject);
			if (m_options != null && m_options.resultCallback != null)
				m_options.resultCallback(ShowResult.Finished);
		}
	}
}

public class AdmobMgr : MonoBehaviour
{
	public bool IsInit { get; private set; }
	public bool IsBannerShown { get; private set; }
	public int InterstitialCount { get; private set; }

	public void Init()
	{
		Debug.Log("[AdmobMgr] Init");
		IsInit = true;
	}

	public void ShowBanner(bool show)
	{
		Debug.Log("[AdmobMgr] ShowBanner " + show);
		IsBannerShown = show;
	}

	public bool IsLoadedInterstitial()
	{
		return IsInit;
	}

	public void ShowInterstitial()
	{
		Debug.Log("[AdmobMgr] ShowInterstitial");
		++InterstitialCount;
	}
}
