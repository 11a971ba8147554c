/*
 * Main in-game menu bar: shows the player's level, experience, currencies and floor progress, and
 * routes each menu button to its panel. Other screens call RefreshUserData, RefreshFloor,
 * RefreshBtn and NewActive after they change saved data, since nothing here redraws on its own.
 * Each button handler plays the button sound and then opens a SingletonUi panel; the toggles write
 * auto-play flags straight onto the current Player.
 */
using UnityEngine;

public class GuiMenu : SingletonUi<GuiMenu>
{
	[SerializeField] private UILabel	m_labelLevel;
	[SerializeField] private UISprite	m_labelExpProgress;
	[SerializeField] private UILabel	m_labelGold;
    [SerializeField] private UILabel    m_labelBlueStone;
    [SerializeField] private UILabel    m_labelLuby;
	[SerializeField] private UILabel	m_labelFloor;
	[SerializeField] private UILabel    m_labelMonsterCount;
	[SerializeField] private UISprite   m_labelMonsterProgress;
	
	[SerializeField] private GameObject m_missionNew;
	[SerializeField] private GameObject m_btnRanking;
	[SerializeField] private GameObject m_btnNaver;
	[SerializeField] private GameObject m_btnCoupon;
	
	private void Start()
	{
		// The ranking button is hidden only on Android builds for the two store types named here;
		// everywhere else it stays as laid out in the scene.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(AppDef.STORE_TYPE == AppDef.EStore.SAMSUNG || AppDef.STORE_TYPE == AppDef.EStore.AMAZON)
			{
				m_btnRanking.SetActive(false);
			}
		}
	}
	
	public void RefreshUserData()
	{
		m_labelLevel.text = Singleton<UserDataMgr>.Instance.m_db.userInfo.level.ToString();
		// Experience bar fill is exp divided by Func.GetLevelUpExp(), e.g. 30 of 120 gives 0.25;
		// the float cast keeps the division from truncating to 0.
		float progress = (float)Singleton<UserDataMgr>.Instance.m_db.userInfo.exp / Func.GetLevelUpExp();
		m_labelExpProgress.fillAmount = progress;
        m_labelGold.text = Func.ConvertGold(Singleton<UserDataMgr>.Instance.Gold.ToString());
        m_labelBlueStone.text = Singleton<UserDataMgr>.Instance.m_db.userInfo.blueStone.ToString();
        m_labelLuby.text = Singleton<UserDataMgr>.Instance.m_db.userInfo.luby.ToString();
	}
	
	public void RefreshFloor()
	{
		string msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("menu_floor");
		m_labelFloor.text = string.Format(msg, Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor);
		
		int killCount = Singleton<UserDataMgr>.Instance.m_db.dungeonData.killMonster;
		// The normal kill target comes from the first row of the game table; on a boss floor it is
		// replaced by a fixed 5.
		int maxCount = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].MonsterSize;
			
		StageGame stageGame = SingletonMono<StageMgr>.Instance.CurrentStage as StageGame;
		if(stageGame != null && stageGame.IsBossFloor())
		{
			maxCount = 5;
		}
		
		m_labelMonsterCount.text = string.Format("{0}/{1}", killCount, maxCount);
		// Fill is the kill fraction, e.g. 3 kills of 10 shows 3/10 and a fill of 0.3.
		m_labelMonsterProgress.fillAmount = (float)killCount / maxCount;
	}
	
	public void RefreshBtn()
	{
		// Both extra buttons are shown only when the saved language is exactly Korean, and hidden
		// for every other value.
		if(Singleton<UserDataMgr>.Instance.m_db.language.Equals("Korean"))
		{
			m_btnNaver.SetActive(true);
			m_btnCoupon.SetActive(true);
		}
		else
		{
			m_btnNaver.SetActive(false);
			m_btnCoupon.SetActive(false);
		}
	}
	
	public void NewActive(bool active)
	{
		m_missionNew.SetActive(active);
	}
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Skill()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiSkill>.Instance.Open();
	}
	
	public void OnButton_Item()
	{		
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiItem>.Instance.Open();
	}
	
	public void OnButton_Stat()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiStat>.Instance.Open();
	}
	
	public void OnButton_Option()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiOption>.Instance.Open();
	}
	
	public void OnButton_Rebirth()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiRebirth>.Instance.Open();
	}
	
	public void OnButton_Shop()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiShop>.Instance.Open();
	}
	
	public void OnButton_Mission()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiMission>.Instance.Open();
	}
	
	public void OnButton_Costume()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiCostume>.Instance.Open();
	}
	
	public void OnButton_Boss()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiBoss>.Instance.Open();
	}
	
	public void OnButton_Help()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		SingletonUi<GuiHelp>.Instance.Open();
	}
	
	public void OnButton_Ranking()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		
		// Leaderboards are opened only on Android and iOS; on other platforms the button just
		// plays its sound.
		if(Application.platform == RuntimePlatform.Android)
		{
			SingletonMono<AndroidPlayGameMgr>.Instance.ShowLeaderboard();
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			SingletonMono<IOSMgr>.Instance.ShowLeaderboard();
		}
	}
	
	public void OnButton_Naver()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		Application.OpenURL("http://cafe.naver.com/examplecafe");
	}
	
	public void OnButton_Coupon()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		
		SingletonUi<GuiCoupon>.Instance.Open();
	}
	
	//----------------------------------------
	// Toggle
	//----------------------------------------
	public void OnToggle_AutoAttack(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		
		Singleton<GuiMgr>.Instance.Button_Sound();
		
		Player	player = SingletonMono<UnitManager>.Instance.Player;
		if(player != null)
		{
			// Rebirth is called only on the on-to-off change, so the old IsAutoAttack must be read
			// before it is overwritten.
			if(player.IsAutoAttack == true && toggle.value == false)
			{
				player.Rebirth();
			}
			
			player.IsAutoAttack = toggle.value;
			
			//Add
			player.IsAutoSkill = toggle.value;
		}
	}
	
	public void OnToggle_AutoSkill(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		
		Singleton<GuiMgr>.Instance.Button_Sound();
		
		Player	player = SingletonMono<UnitManager>.Instance.Player;
		if(player != null)
		{
			player.IsAutoSkill = toggle.value;
		}
	}
}
