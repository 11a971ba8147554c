/*
 * Initializes Unity Ads once and shows ads. A fully watched ad is reported back by sending a named
 * message to a receiver object. A loading indicator stays open from Show until the result
 * callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsMgr : SingletonMono<UnityAdsMgr>
{
	string gameId;

	public bool enableTestMode = true;

	GameObject m_receiver;

	string m_func = string.Empty;

	bool m_isInit = false;

	// 초기화.
	public void Init()
	{
		if (m_isInit) return;

		gameId = "YOUR_UNITY_ADS_GAME_ID";

		// In the editor this returns before m_isInit is set, so every call repeats the check and
		// nothing is initialized.
		if (Application.isEditor) return;

		if (Advertisement.isSupported)
		{
			enableTestMode = false;

			Advertisement.Initialize(gameId, enableTestMode);
		}

		// Also set when ads are unsupported, so initialization is not retried.
		m_isInit = true;
	}

	public void Show(GameObject receiver, string func)
	{
		m_receiver = receiver;
		m_func = func;

		// The receiver and method are stored first; if ads are not ready, Show returns with no
		// callback and no indicator.
		if (!Advertisement.isInitialized || !Advertisement.IsReady()) return;

		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;

		Advertisement.Show(null, options);

		SingletonUi<GuiIndicator>.Instance.Open();
	}

	// 보상 결과.
	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				// Only a finished view triggers the reward message; skipped and failed views just
				// close the indicator.
				if (m_receiver != null && !string.IsNullOrEmpty(m_func))
				{
					m_receiver.SendMessage(m_func, SendMessageOptions.DontRequireReceiver);
				}
				
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
		}

		SingletonUi<GuiIndicator>.Instance.Close();
	}
}
