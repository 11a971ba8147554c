/*
 * Sets up the app as a MonoBehaviour singleton. Awake sets the frame rate and screen sleep and
 * starts TimeMgr. Start then brings up the store or platform managers that AppDef.STORE_TYPE and
 * the runtime platform select. Init loads user data and fills in a language when none is stored.
 * Update opens the quit dialog on Escape, and user data is saved on pause and on quit.
 */
using UnityEngine;

public class App : SingletonMono<App> {
	void Awake() {
		// The frame-rate cap is applied everywhere except the Windows editor.
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			//화면 프레임 설정
			Application.targetFrameRate = AppDef.FRAME_RATE;
		}
		//스크린 오프 설정
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//시간 초기화
		Singleton<TimeMgr>.Instance.Init ();
	}

	// Use this for initialization
	void Start () {
		// 플랫폼별 패키지
		if (Application.platform == RuntimePlatform.Android)
		{
			// Samsung and Amazon builds share one path: AndroidMgr comes first, then SamsungMgr,
			// and no market version request is sent.
			if (AppDef.STORE_TYPE == AppDef.EStore.SAMSUNG || AppDef.STORE_TYPE == AppDef.EStore.AMAZON)
			{
				SingletonMono<AndroidMgr>.Instance.Init();
				SingletonMono<AndroidMgr>.Instance.VersionReq();

				SingletonMono<SamsungMgr>.Instance.Init();
			}
			else if (AppDef.STORE_TYPE == AppDef.EStore.ONE)
			{
				SingletonMono<AndroidMgr>.Instance.Init();
				SingletonMono<AndroidMgr>.Instance.VersionReq();

				SingletonMono<OneStoreIapManager>.Instance.Init();
			}
			else
			{
				// This default branch starts SamsungMgr before AndroidMgr and is the only one that
				// also requests the market version.
				SingletonMono<SamsungMgr>.Instance.Init();

				SingletonMono<AndroidMgr>.Instance.Init();
				SingletonMono<AndroidMgr>.Instance.VersionReq();
				SingletonMono<AndroidMgr>.Instance.MarketVersionReq();
			}
		}
		
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			IOSIAPMgr.init ();

			SingletonMono<IOSMgr>.Instance.VersionName();

			SingletonMono<IOSMgr>.Instance.CheckUpdate();
		}
	}
	public void Init()
	{
		//유저데이터 로드
		Singleton<UserDataMgr>.Instance.Load();
		//언어 선택
		if(string.IsNullOrEmpty(Singleton<UserDataMgr>.Instance.m_db.language))
		{
			// Only Korean and Japanese get their own value, and Japanese is stored as "Japan";
			// every other system language falls back to "English".
			if(Application.systemLanguage == SystemLanguage.Korean)
			   Singleton<UserDataMgr>.Instance.m_db.language = "Korean"; 
			else if(Application.systemLanguage == SystemLanguage.Japanese)
				Singleton<UserDataMgr>.Instance.m_db.language = "Japan"; 
			else if(Application.systemLanguage == SystemLanguage.English)
				Singleton<UserDataMgr>.Instance.m_db.language = "English"; 
			else
				Singleton<UserDataMgr>.Instance.m_db.language = "English"; 
		}		
	}
	
	// Update is called once per frame
	void Update () {
		// The IsOpen check stops repeated Escape presses from reopening a dialog that is already
		// showing.
		if (Input.GetKeyDown (KeyCode.Escape) && SingletonUi<GuiAppQuit>.Instance.IsOpen() == false) {
			SingletonUi<GuiAppQuit>.Instance.Open();
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// Data is saved only when the app goes into the background, not when it resumes.
		if (pause)
		
		    Singleton<UserDataMgr>.Instance.Save();
	}


	void OnApplicationQuit() {
		Singleton<UserDataMgr>.Instance.Save ();
	}
}
