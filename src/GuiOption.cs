/*
 * Options panel: sound toggles, language tabs, version text, and links for review, a social page,
 * bug mail and cloud save or load. Open syncs the toggles from saved option data and hides buttons
 * per platform and store type, while the toggle handlers write saved data and redraw labels. Load
 * and save go through a GuiMsgBox confirmation that calls funcLoad or funcSave back by name.
 */
using UnityEngine;

public class GuiOption : SingletonUi<GuiOption>
{
	[SerializeField] private UILabel    m_labelVersion;
	
	[SerializeField] private UIToggle   m_toggleBgm;
	[SerializeField] private UIToggle   m_toggleSfx;
	
	[SerializeField] private UILabel    m_labelBgm;
	[SerializeField] private UILabel    m_labelSfx;
	
	[SerializeField] private GameObject m_btnDataSave;
	[SerializeField] private GameObject m_btnReview;
	
	[SerializeField] private UIToggle   m_toggleKorean;
	[SerializeField] private UIToggle   m_toggleEnglish;
	[SerializeField] private UIToggle   m_toggleJapan;
	
	public override void Open()
	{
		base.Open();
		
		SingletonMono<StageMgr>.Instance.ShowMenu(true);
		
		// Toggle states come from the saved option data, so reopening the panel shows what was
		// last stored.
		m_toggleBgm.value = Singleton<UserDataMgr>.Instance.m_db.optionData.bgmOn;
		m_toggleSfx.value = Singleton<UserDataMgr>.Instance.m_db.optionData.sfxOn;
		
		string msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_version");
		m_labelVersion.text = string.Format(msg, Singleton<UserDataMgr>.Instance.m_version);

		// This class only turns these buttons off; nothing here turns them back on.
		if(Application.platform == RuntimePlatform.Android)
        {
			if(AppDef.STORE_TYPE == AppDef.EStore.SAMSUNG || AppDef.STORE_TYPE == AppDef.EStore.AMAZON)
			{
				m_btnDataSave.SetActive(false);
				m_btnReview.SetActive(false);
			}
			else if(AppDef.STORE_TYPE == AppDef.EStore.ONE)
			{
				m_btnReview.SetActive(false);
			}
		}
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_btnDataSave.SetActive(false);
        }
        
		///Language
		if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("Korean"))
		{
			m_toggleKorean.value = true;
		}
		else if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("English"))
		{
			m_toggleEnglish.value = true;
		}
		else if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("Japan"))
		{
			m_toggleJapan.value = true;
		}
	}
	
	public override void Close()
	{
		base.Close();
		
		SingletonMono<StageMgr>.Instance.ShowMenu(false);
	}
	
	/// <summary>
	/// Redraws the version label and the BGM and SFX on/off labels in the current language.
	/// </summary>
	public void Refresh()
	{
		string msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_version");
		m_labelVersion.text = string.Format(msg, Singleton<UserDataMgr>.Instance.m_version);
		
		if(Singleton<UserDataMgr>.Instance.m_db.optionData.bgmOn)
		{
			msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_bgm_on");
		}
		else
		{
			msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_bgm_off");
		}
		
		m_labelBgm.text = msg;
		
		if(Singleton<UserDataMgr>.Instance.m_db.optionData.sfxOn)
		{
			msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_sfx_on");
		}
		else
		{
			msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_sfx_off");
		}
		
		m_labelSfx.text = msg;	
	}
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Close()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		Close();
	}
	
	public void OnToggle_Bgm(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		
		// Saves the value first so SoundMgr.RefreshOption and Refresh both read the new setting.
		Singleton<UserDataMgr>.Instance.m_db.optionData.bgmOn = toggle.value;
		
		SingletonMono<SoundMgr>.Instance.RefreshOption();
		
		Refresh();
	}
	
	public void OnToggle_Sfx(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		
		Singleton<UserDataMgr>.Instance.m_db.optionData.sfxOn = toggle.value;
		
		SingletonMono<SoundMgr>.Instance.RefreshOption();
		
		Refresh();
	}
	
	public void OnButton_Review()
	{
		// Chooses the store page by platform, store type and FREE_VERSION; Android store types
		// other than the two checked open nothing.
		if(Application.platform == RuntimePlatform.Android)
        {
			if(AppDef.STORE_TYPE == AppDef.EStore.GOOGLE)
			{
				if(AppDef.FREE_VERSION)
				{
					Application.OpenURL(AppDef.STORE_URL);
				}
				else
				{
					Application.OpenURL(AppDef.STORE_ADV_URL);
				}
			}
			else if(AppDef.STORE_TYPE == AppDef.EStore.ONE)
			{
				Application.OpenURL("http://m.onestore.co.kr/mobilepoc/apps/appsDetail.omp?prodId=0000000000");
			}
        }
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(AppDef.FREE_VERSION)
			{
				Application.OpenURL("https://itunes.apple.com/app/darkwarrior/id0000000001");
			}
			else
			{
				Application.OpenURL("https://itunes.apple.com/app/darkwarrior/id0000000002");
			}
		}
    }
	
	public void OnButton_Facebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamepage/");
	}
	
	public void OnButton_BugReport()
	{
		// AppDef.EMAIL, SUBJECT and BODY are inserted as they are into a mailto link, which the
		// system hands to its mail app.
		Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", AppDef.EMAIL, AppDef.SUBJECT, AppDef.BODY));		
	}
	
	public void OnButton_Load()
	{
		string msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_load_confirm");
		// Passes this object and the method name, so GuiMsgBox calls the private funcLoad through
		// SendMessage when OK is pressed; Cancel has no callback and does nothing.
		SingletonUi<GuiMsgBox>.Instance.Open(msg, GuiMsgBox.EType.OkCancel,gameObject, "funcLoad");
	}
	
	public void OnButton_Save()
	{
		string msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("option_save_confirm");
		SingletonUi<GuiMsgBox>.Instance.Open(msg, GuiMsgBox.EType.OkCancel,gameObject, "funcSave");
	}
	
	/// <summary>
	/// Reached only through SendMessage from the message box, and acts only on Android.
	/// </summary>
	private void funcLoad()
	{
		if(Application.platform == RuntimePlatform.Android)
        {
			SingletonMono<AndroidPlayGameMgr>.Instance.LoadFromCloud();
		}
	}
	
	private void funcSave()
	{
		if(Application.platform == RuntimePlatform.Android)
        {
			SingletonMono<AndroidPlayGameMgr>.Instance.SaveToCloud();
		}
	}
	
	//---------------------------------------
	// OnLanguage
	//---------------------------------------
	public void OnToggle_Language(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		// Returns when the toggle is off, so only a toggle switching on changes the language.
		if(toggle.value == false)
		{
			return;
		}
		
		if(toggle.name.Equals("TabKorean"))
		{
			Singleton<UserDataMgr>.Instance.m_db.language = "Korean";
		}
		else if(toggle.name.Equals("TabEnglish"))
		{
			Singleton<UserDataMgr>.Instance.m_db.language = "English";
		}
		else if(toggle.name.Equals("TabJapan"))
		{
			Singleton<UserDataMgr>.Instance.m_db.language = "Japan";
		}
		
		// ChangeLanguage runs even when the toggle name matched none of the three, redrawing with
		// the unchanged language.
		Singleton<GuiMgr>.Instance.ChangeLanguage();
	}
}
