/*
 * Shows the rebirth popup. Open fills one label with the current dungeon floor and another with
 * the blue-stone reward, and OnButton_Ok grants that reward and restarts the current stage through
 * Rebirth. Open and Close switch the stage menu on and off with ShowMenu(true/false). The floor
 * threshold is read from the first row of the game table, and both the label and the confirm
 * button check it.
 */
using System;
using UnityEngine;

public class GuiRebirth : SingletonUi<GuiRebirth>
{
	[SerializeField]
	private UILabel m_labelFloor;
	[SerializeField]
	private UILabel m_labelReward;
    [SerializeField]
    private UIButton m_btnOk;

    public override void Open()
	{
		base.Open();

		SingletonMono<StageMgr>.Instance.ShowMenu(true);

        string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("rebirth_floor");
        m_labelFloor.text = string.Format(str, Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor);

        str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("rebirth_reward");
        // A floor below the threshold shows a reward of 0. For example, RebirthFloor 50 and floor
        // 49 display 0, while floor 50 displays GetRebirthReward(). The label shows only the base
        // reward and not the costume bonus that OnButton_Ok adds.
        int rebirthFloor = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].RebirthFloor;
        int rebirthReward = 0;
        if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor >= rebirthFloor)
        {
            rebirthReward = Singleton<UserDataMgr>.Instance.GetRebirthReward();
        }
        m_labelReward.text = string.Format(str, rebirthReward);
    }

	public override void Close()
	{
		base.Close();

		SingletonMono<StageMgr>.Instance.ShowMenu(false);
	}

	public void OnButton_Close()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();

		Close();
	}

    /// <summary>
    /// Sets both the component flag and isEnabled, then forces the matching colour state at once so
    /// the button's look follows its clickability.
    /// </summary>
    private void BtnOkEnable(bool enable)
    {
        m_btnOk.enabled = enable;
        m_btnOk.isEnabled = enable;
        if (enable)
        {
            m_btnOk.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            m_btnOk.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    public void OnButton_Ok()
    {
        Singleton<GuiMgr>.Instance.Button_Sound();

        int rebirthFloor = SingletonMono<TableMgr>.Instance.m_tableGame.m_list[0].RebirthFloor;
        // The floor is checked again when the button is clicked. Below the threshold this only
        // shows a message, and the popup stays open with nothing granted.
        if (Singleton<UserDataMgr>.Instance.m_db.dungeonData.floor < rebirthFloor)
        {
            string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("rebirth_not_floor");
            SingletonUi<GuiMsgBox>.Instance.Open(str, GuiMsgBox.EType.Ok);
            return;
        }
        // The popup is closed first, so ShowMenu(false) runs before the reward is paid and before
        // the stage is reborn.
        Close();

        int reward = Singleton<UserDataMgr>.Instance.GetRebirthReward();
        // 코스튬 파워에 따른 추가 보상
        int rewardAdd = Func.GetCostumeRewardBlueStone(reward);

        // Blue stones grow by the base reward plus the costume bonus. For example, a reward of 100
        // with a bonus of 20 adds 120, and RefreshUserData then redraws the menu totals.
        Singleton<UserDataMgr>.Instance.m_db.userInfo.blueStone += (reward + rewardAdd);
        SingletonUi<GuiMenu>.Instance.RefreshUserData();

        // Rebirth
        StageGame stage = SingletonMono<StageMgr>.Instance.CurrentStage as StageGame;
        // Rebirth runs only when the current stage is a StageGame. With any other stage the blue
        // stones are still added.
        if (stage != null)
        {
            stage.Rebirth();
        }
    }
}
