/*
 * One row of the mission list: shows a mission's name, reward and progress toward its Size, and
 * pays the reward when claimed. SetData reads the saved MissionData count, and OnButton_Ok resets
 * that count, adds RewardLuby and updates the menu.
 */
using UnityEngine;
using System;

public class GuiMission_GridMission : MonoBehaviour
{
	[SerializeField] private UILabel    m_labelName;
	[SerializeField] private UILabel    m_labelLuby;
	[SerializeField] private UISprite   m_sprProgress;
	[SerializeField] private UILabel    m_labelCount;
	[SerializeField] private UIButton   m_btnOk;
	
	private TableMission.Param          m_missionData;
	
	public void SetData(TableMission.Param missionData)
	{
		this.m_missionData = missionData;
		
		m_labelName.text = SingletonMono<TableMgr>.Instance.m_tableText.GetText(this.m_missionData.Text);
		m_labelLuby.text = this.m_missionData.RewardLuby.ToString();
		SetMissionCount(0);
		
		MissionData	data = Singleton<UserDataMgr>.Instance.m_db.FindMissionData(m_missionData.Index);
		if(data != null)
		{
			SetMissionCount(data.count);
		}
	}
	
	private void SetMissionCount(int count)
	{
		// For count 7 and Size 10 the bar is 0.7, the label reads 7 / 10 and the claim button is
		// disabled; it is enabled from 10 upward.
		m_sprProgress.fillAmount = (float)count / m_missionData.Size;
		m_labelCount.text = string.Format("{0} / {1}", count, m_missionData.Size);
		
		if(count >= m_missionData.Size)
		{
			BtnOkEnable(true);
		}
		else
		{
			BtnOkEnable(false);	
		}
	}
	
	private void BtnOkEnable(bool enable)
	{
		m_btnOk.enabled = enable;
		m_btnOk.isEnabled = enable;
		if(enable)
		{
			m_btnOk.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			m_btnOk.SetState(UIButtonColor.State.Disabled, true);
		}
	}
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Ok()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		
		MissionData	data = Singleton<UserDataMgr>.Instance.m_db.FindMissionData(m_missionData.Index);
		if(data != null)
		{
			if(data.count >= m_missionData.Size)
			{
				// The count goes back to 0 rather than dropping by Size, so progress above Size is
				// not carried over.
				data.count = 0;
				SetMissionCount(0);
				
				Singleton<UserDataMgr>.Instance.m_db.userInfo.luby += m_missionData.RewardLuby;
				SingletonUi<GuiMenu>.Instance.RefreshUserData();
				
				// Re-checks all missions to decide whether the menu's new-mission marker stays on.
				bool isNewMission = Singleton<UserDataMgr>.Instance.m_db.IsNewMission();
				SingletonUi<GuiMenu>.Instance.NewActive(isNewMission);
			}
		}
	}
}
