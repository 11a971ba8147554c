/*
 * One skill row. It shows the icon, the level out of LevelMax, the attack bonus of level times Atk
 * and the next gold price from Func.GetSkillUpPrice. OnButton_Up spends gold to raise the saved
 * level, then refreshes the menu and the whole skill list.
 */
using System;
using System.Linq;
using UnityEngine;

public class GuiSkill_GridSkill : MonoBehaviour
{
	[SerializeField]
	private UITexture m_texIcon;
	[SerializeField]
	private UILabel m_labelLevel;
	[SerializeField]
	private UILabel m_labelStat;
	[SerializeField]
	private UILabel m_labelPrice;
	[SerializeField]
	private UIButton m_btnUp;

	private TableSkill.Param m_skillData = null;

	public void SetData(TableSkill.Param skillData)
	{
		m_skillData = skillData;

		m_texIcon.mainTexture = Singleton<GuiMgr>.Instance.GetTexture(skillData.Image);

		// The row starts at level 0 and is overwritten only when a saved entry exists, so a skill
		// never upgraded shows LV. 0/max, +0 and the level-0 price.
		SetLevel(0, skillData.LevelMax);
		SetStat(0);
		SetPrice(0);

		SkillData skill = Singleton<UserDataMgr>.Instance.m_db.FindSkillData(m_skillData.Index);
		if (skill != null)
		{
			SetLevel(skill.level, m_skillData.LevelMax);
			SetStat(skill.level);
			SetPrice(skill.level);
		}
	}

	private void SetLevel(int level, int levelMax)
	{
		m_labelLevel.text = string.Format("LV. {0}/{1}", level, levelMax);
	}

	private void SetStat(int level)
	{
		// The bonus grows linearly with level. For example, level 3 and Atk 5 show "+15".
		m_labelStat.text = string.Format("+{0}", level * m_skillData.Atk);
	}

	private void SetPrice(int level)
	{
		// At or above LevelMax the price is replaced with MAX and no price is calculated.
		if (level >= m_skillData.LevelMax)
		{
			m_labelPrice.text = "MAX";
			return;
		}

		System.Numerics.BigInteger price = Func.GetSkillUpPrice(level, m_skillData);
		m_labelPrice.text = string.Format("{0}", Func.ConvertGold(price.ToString()));
	}

	private void BtnUpEnable(bool enable)
	{
		m_btnUp.enabled = enable;
		m_btnUp.isEnabled = enable;
		if (enable)
		{
			m_btnUp.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			m_btnUp.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void OnButton_Up()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();

		SkillData data = Singleton<UserDataMgr>.Instance.m_db.FindSkillData(m_skillData.Index);
		// The first click saves a level-0 entry for the skill. The entry stays saved even if the
		// gold check below then fails.
		if (data == null)
		{
			data = new SkillData();
			data.index = m_skillData.Index;
			data.level = 0;
			Singleton<UserDataMgr>.Instance.m_db.skillDataList.Add(data);
		}
		data = Singleton<UserDataMgr>.Instance.m_db.FindSkillData(m_skillData.Index);
		if (data.level >= m_skillData.LevelMax)
		{
			return;
		}

		// The price is for the current level and is compared against gold as a BigInteger. If gold
		// is short, only a message is shown and nothing changes.
		System.Numerics.BigInteger price = Func.GetSkillUpPrice(data.level, m_skillData);
		if (Singleton<UserDataMgr>.Instance.Gold < price)
		{
			string title = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_not_gold");
			SingletonUi<GuiMsgBox>.Instance.Open(title, GuiMsgBox.EType.Ok);
			return;
		}
		Singleton<UserDataMgr>.Instance.Gold -= price;

		// The level rises only after gold is taken. The skill-up mission is counted, and
		// GuiSkill.Refresh rebinds every row so this row shows the new level and price.
		data.level++;
		Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.SkillUp);	// 스킬 레벨업

		SingletonUi<GuiMenu>.Instance.RefreshUserData();

		SingletonUi<GuiSkill>.Instance.Refresh();
	}
}
