/*
 * One stat row. It shows the name, the level out of LevelMax, the total bonus and a blue-stone
 * price that grows linearly as (level + 1) times Price. OnButton_Up spends blue stones to raise
 * the saved level, then refreshes the menu and the whole stat list.
 */
using System;
using System.Linq;
using UnityEngine;

public class GuiStat_GridStat : MonoBehaviour
{
	[SerializeField]
	private UILabel m_labelName;
	[SerializeField]
	private UILabel m_labelLevel;
	[SerializeField]
	private UILabel m_labelStat;
	[SerializeField]
	private UILabel m_labelPrice;

	private TableStat.Param m_statData = null;

	public void SetData(TableStat.Param statData)
	{
		m_statData = statData;

		m_labelName.text = SingletonMono<TableMgr>.Instance.m_tableText.GetText(statData.Text);

		// The row starts at level 0 and is overwritten only when a saved entry exists.
		SetLevel(0, statData.LevelMax);
		SetStat(0);
		SetPrice(0);

		StatData stat = Singleton<UserDataMgr>.Instance.m_db.FindStatData(m_statData.Index);
		if (stat != null)
		{
			SetLevel(stat.level, m_statData.LevelMax);
			SetStat(stat.level);
			SetPrice(stat.level);
		}
	}

	private void SetLevel(int level, int levelMax)
	{
		m_labelLevel.text = string.Format("LV. {0}/{1}", level, levelMax);
	}

	private void SetStat(int level)
	{
		// Crit rate, run speed and evade rate are shown with a percent sign. For example, level 4
		// and Stat 2 show "+8%", and other stats show "+8".
		if (m_statData.Type == TableStat.EType.CriRate
			|| m_statData.Type == TableStat.EType.RunSpeed
			|| m_statData.Type == TableStat.EType.EvadeRate)
			m_labelStat.text = string.Format("+{0}%", level * m_statData.Stat);
		else
			m_labelStat.text = string.Format("+{0}", level * m_statData.Stat);
	}

	private void SetPrice(int level)
	{
		if (level >= m_statData.LevelMax)
		{
			m_labelPrice.text = "MAX";
			return;
		}

		// For example, Price 10 at level 2 costs 30 to reach level 3, and at LevelMax the label
		// shows MAX instead.
		int price = (level + 1) * m_statData.Price;
		m_labelPrice.text = string.Format("{0}", Func.ConvertGold(price.ToString()));
	}

	public void OnButton_Up()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();

		StatData data = Singleton<UserDataMgr>.Instance.m_db.FindStatData(m_statData.Index);
		// The first click saves a level-0 entry for the stat. The entry stays saved even if the
		// blue-stone check below fails.
		if (data == null)
		{
			data = new StatData();
			data.index = m_statData.Index;
			data.level = 0;
			Singleton<UserDataMgr>.Instance.m_db.statDataList.Add(data);
		}
		data = Singleton<UserDataMgr>.Instance.m_db.FindStatData(m_statData.Index);
		if (data.level >= m_statData.LevelMax)
		{
			return;
		}

		// The price uses the same formula as SetPrice, so the charge always equals the price
		// shown. If blue stones are short, only a message is shown.
		int price = (data.level + 1) * m_statData.Price;
		if (Singleton<UserDataMgr>.Instance.m_db.userInfo.blueStone < price)
		{
			string title = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_not_bluestone");
			SingletonUi<GuiMsgBox>.Instance.Open(title, GuiMsgBox.EType.Ok);
			return;
		}
		Singleton<UserDataMgr>.Instance.m_db.userInfo.blueStone -= price;

		// The level rises only after blue stones are taken, and GuiStat.Refresh then redraws every
		// row.
		data.level++;

		SingletonUi<GuiMenu>.Instance.RefreshUserData();
		SingletonUi<GuiStat>.Instance.Refresh();
	}
}
