/*
 * Keeps the active stage, the menu pause state, ad cooldowns and scene loading for all scenes.
 * ShowMenu pauses or resumes play through TimeScale and toggles banner and interstitial ads.
 * Update counts down the interstitial timer and the two reward-ad timers stored in the user
 * database. ChangeStage tears down a game stage when going to the title, then loads the target
 * scene asynchronously with a progress bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class StageMgr : SingletonMono<StageMgr>
{
	// 현재 Stage.
	StageBase m_currentStage;
	public StageBase CurrentStage
	{
		get
		{
			return m_currentStage;
		}

		set
		{
			m_currentStage = value;
		}
	}

	// 메뉴를 보여주고 있다면 참.
	bool m_isShowMenu = false;
	public bool IsShowMenu
	{
		get
		{
			return m_isShowMenu;
		}
	}

	// Async함수.
	AsyncOperation m_async;

	// 전면광고에 필요한 시간.
	float m_frontAdsRemainTime = 0.0f;

	public void ShowMenu(bool show)
	{
		m_isShowMenu = show;
		if (show)
		{
			// 메뉴가 보여지면 게임을 멈춘다.
			TimeScale(0.0f);

			// 배너 광고.
			ShowAdmob(true);
		}
		else
		{
			// 메뉴가 사라지면 게임 시작.
			TimeScale(1.0f);

			// 배너 광고.
			ShowAdmob(false);
		}
	}

	// 배너 광고 보여주기.
	void ShowAdmob(bool show)
	{
		// 유료 버전은 광고 출력 중지.
		if (!AppDef.FREE_VERSION) return;
		if (show)
		{
			// 배너.
			SingletonMono<AdmobMgr>.Instance.ShowBanner(true);

			// 전면.
			if (m_frontAdsRemainTime <= 0.0f && Singleton<UserDataMgr>.Instance.m_db.isTutorial && SingletonMono<AdmobMgr>.Instance.IsLoadedInterstitial())
			{
				m_frontAdsRemainTime = AppDef.FRONT_ADS_WAIT_TIME;
				SingletonMono<AdmobMgr>.Instance.ShowInterstitial();
			}
		}
		else
		{
			SingletonMono<AdmobMgr>.Instance.ShowBanner(false);
		}
	}

	void Update()
	{
		// Timers count down by unscaled frame steps and may end slightly below zero; callers only
		// test for <= 0.
		if (m_frontAdsRemainTime > 0.0f)
		{
			m_frontAdsRemainTime -= Time.deltaTime;
		}

		if (Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime > 0.0f)
		{
			Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime -= Time.deltaTime;
		}

		if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime > 0.0f)
		{
			Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime -= Time.deltaTime;
		}
	}

	public void TimeScale(float timeScale)
	{
		// The same scale goes to the TimeMgr "Game" channel and to the effect, shot and unit
		// managers, so all of them pause and resume together.
		Singleton<TimeMgr>.Instance.SetTimeScale("Game", timeScale);

		SingletonMono<EffectMgr>.Instance.TimeScale(timeScale);
		SingletonMono<ShotMgr>.Instance.TimeScale(timeScale);
		SingletonMono<UnitManager>.Instance.TimeScale(timeScale);
	}

	public void ChangeStage(EStage eStage)
	{
		switch (eStage)
		{
			case EStage.Title:
				// Only a StageGame needs ClearAll before it leaves; the title stage has nothing to
				// tear down.
				StageGame stageGame = CurrentStage as StageGame;
				if (stageGame != null)
				{
					// 스테이지 클리어.
					stageGame.ClearAll();
				}

				LoadScene("StageTitle");
				break;
			case EStage.Game:
				LoadScene("Dungeon_1");
				break;
		}
	}
	
	void LoadScene(string name)
	{
		StartCoroutine(LoadSceneAsync(name));
	}

	IEnumerator LoadSceneAsync(string name)
	{
		SingletonUi<GuiLoading>.Instance.Open();
		SingletonUi<GuiLoading>.Instance.Pregress(0.0f);

		m_async = SceneManager.LoadSceneAsync(name);
		while(!m_async.isDone)
		{
			// Unity reports load progress up to 0.9 until activation, so dividing by 0.9 maps it
			// to 0..1; e.g. 0.45 shows as 0.5.
			float progress = Mathf.Clamp01(m_async.progress / 0.9f);
			SingletonUi<GuiLoading>.Instance.Pregress(progress);
            
            yield return null;
		}

		SingletonUi<GuiLoading>.Instance.Close();
	}

	void OnFinishFadeIn()
	{
		// Lets the pending scene load in m_async activate.
		m_async.allowSceneActivation = true;
	}

	public string GetActiveSceneName()
	{
		return SceneManager.GetActiveScene().name;
	}
}
