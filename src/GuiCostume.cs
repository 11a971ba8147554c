/*
 * Runs the costume screen, where the player picks a hero to preview, equip, buy or upgrade. On
 * first use it builds one toggle entry per hero table row. Refresh then rebinds every entry, fills
 * the stat and price labels for the selected hero, and sets the buy, upgrade and equip buttons.
 * Choosing a toggle replaces the preview Player under m_spawn and records m_selectItem, which
 * Equip, Buy and Up all read. Each of those calls Refresh after it changes user data, so labels
 * and buttons follow heroIndex, luby and the hero records.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiCostume : SingletonUi<GuiCostume>
{
	[SerializeField]
	private UIGrid m_grid = null;

	[SerializeField]
	private GameObject m_gridItem = null;

	[SerializeField]
	private UIScrollView m_scrollView = null;

	[SerializeField]
	private UILabel m_labelStat = null;

	[SerializeField]
	private UILabel m_labelUpPrice = null;

	[SerializeField]
	private UILabel m_labelPrice = null;

	[SerializeField]
	private UIButton m_btnEquip = null;

	[SerializeField]
	private UIButton m_btnBuy = null;

	[SerializeField]
	private UIButton m_btnUp = null;

	[SerializeField]
	private Transform m_spawn = null;

	private Player						m_player = null;
	/// <summary>
	/// Stays null until a toggle turns on; while null, Refresh and RefreshBtn take their
	/// no-selection branches.
	/// </summary>
	private GuiCostume_GridItem			m_selectItem = null;

	#region Base
	public override void Open()
	{
		base.Open();

		StageMgr.Instance.ShowMenu(true);

		// The template is hidden so only the instantiated copies appear in the grid.
		m_gridItem.gameObject.SetActive(false);
		Refresh();
	}

	public override void Close()
	{
		base.Close();

		StageMgr.Instance.ShowMenu(false);
	}
	#endregion

	/// <summary>
	/// Builds the grid only while it has no children, so later calls reuse the existing entries;
	/// the entry whose hero is the equipped heroIndex starts with its toggle on.
	/// </summary>
	void Clear()
	{
		List<TableHero.Param> heroList = TableMgr.Instance.m_tableHero.m_list;

		List<Transform> childList = m_grid.GetChildList();

		if (childList.Count == 0)
		{
			foreach (TableHero.Param hero in heroList)
			{
				GameObject obj = GameObject.Instantiate(m_gridItem);
				if (obj == null)
					continue;

				GuiCostume_GridItem item = obj.GetComponent<GuiCostume_GridItem>();
				item.SetData(hero);

				UIToggle toggle = obj.GetComponent<UIToggle>();
				if (toggle != null)
				{
					int userHeroIndex = UserDataMgr.Instance.m_db.heroIndex;
					if (hero.Index == userHeroIndex)
					{
						toggle.value = true;
					}
				}

				m_grid.AddChild(obj.transform);
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);
			}

			m_scrollView.ResetPosition();
		}
	}

	public void Refresh()
	{
		Clear();

		List<TableHero.Param> heroList = TableMgr.Instance.m_tableHero.m_list;

		List<Transform> childList = m_grid.GetChildList();

		// index walks the grid children in step with heroList, which relies on Clear having added
		// one child per row in table order.
		int index = 0;
		foreach (TableHero.Param hero in heroList)
		{
			GuiCostume_GridItem item = childList[index].GetComponent<GuiCostume_GridItem>();
			item.SetData(hero);

			++index;
		}

		if (m_selectItem != null)
		{
			TableHero.Param hero = m_selectItem.HeroData;
			float costumeRate = Func.GetCostumeRate(hero.Index);

			TableCostume.Param costume = TableMgr.Instance.m_tableCostume.Find(hero.Index);
			if (costume != null)
			{
				// The costume's text entry is used as a format string with costumeRate as its {0}
				// argument.
				string formatText = TableMgr.Instance.m_tableText.GetText(costume.Text);
				m_labelStat.text = string.Format(formatText, costumeRate);
				m_labelUpPrice.text = costume.PriceUp.ToString();
				m_labelPrice.text = costume.Price.ToString();
			}
			else
			{
				m_labelStat.text = string.Empty;
				m_labelUpPrice.text = string.Empty;
				m_labelPrice.text = string.Empty;
			}
		}
		else
		{
			// With no selection only the stat label is cleared; both price labels keep their last
			// text.
			m_labelStat.text = string.Empty;
		}

		RefreshBtn();
	}

	void RefreshBtn()
	{
		if (m_selectItem != null)
		{
			// Hero index 0 needs no purchase, so it never shows Buy, and Equip is disabled only
			// while it is already equipped.
			if (m_selectItem.HeroData.Index == 0)
			{
				m_btnBuy.gameObject.SetActive(false);
				m_btnUp.gameObject.SetActive(true);

				if (UserDataMgr.Instance.m_db.heroIndex == m_selectItem.HeroData.Index)
				{
					BtnEquipEnable(false);
				}
				else
				{
					BtnEquipEnable(true);
				}
			}
			else
			{
				HeroData heroData = UserDataMgr.Instance.m_db.FindHeroData(m_selectItem.HeroData.Index);
				// Any other hero without a HeroData record can only be bought, so Equip stays
				// disabled.
				if (heroData == null)
				{
					m_btnBuy.gameObject.SetActive(true);
					m_btnUp.gameObject.SetActive(false);
					BtnEquipEnable(false);
				}
				else
				{
					m_btnBuy.gameObject.SetActive(false);
					m_btnUp.gameObject.SetActive(true);

					if (UserDataMgr.Instance.m_db.heroIndex == m_selectItem.HeroData.Index)
					{
						BtnEquipEnable(false);
					}
					else
					{
						BtnEquipEnable(true);
					}
				}
			}
		}
		else
		{
			// With no selection the equip button keeps whatever state it last had.
			m_btnBuy.gameObject.SetActive(false);
			m_btnUp.gameObject.SetActive(true);
		}
	}

	public void OnButton_Close()
	{
		GuiMgr.Instance.Button_Sound();
		Close();
	}

	void BtnEquipEnable(bool enable)
	{
		// Sets both enabled and isEnabled, then forces the matching visual state at once so the
		// button's look agrees with its clickability.
		m_btnEquip.enabled = enable;
		m_btnEquip.isEnabled = enable;

		if (enable)
		{
			m_btnEquip.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			m_btnEquip.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void OnToggle_Select(GameObject ui)
	{
		UIToggle toggle = ui.GetComponent<UIToggle>();
		// Toggles report both on and off changes; only the turn-on event acts.
		if (toggle.value == false)
			return;

		GuiMgr.Instance.Button_Sound();

		GuiCostume_GridItem item = ui.GetComponent<GuiCostume_GridItem>();
		if (item == null)
			return;

		if (m_player != null)
		{
			// The old preview is destroyed immediately, so only one model sits under m_spawn.
			DestroyImmediate(m_player.gameObject);
			m_player = null;
		}

		m_selectItem = item;

		TableHero.Param	hero = item.HeroData;

		GameObject resObj = AssetBundleMgr.Instance.Load(hero.Prefab, typeof(GameObject)) as GameObject;
		GameObject obj = Instantiate(resObj);
		if (obj != null)
		{
			Player player = obj.GetComponent<Player>();
			// The resource name replaces the "(Clone)" suffix Unity adds to instantiated objects.
			player.gameObject.name = resObj.name;
			player.gameObject.SetActive(true);
			player.gameObject.transform.parent = m_spawn;
			player.gameObject.transform.localPosition = Vector3.zero;
			player.gameObject.transform.localRotation = Quaternion.identity;
			player.gameObject.transform.localScale = Vector3.one;

			player.HeroData = hero;

			m_player = player;
		}

		Refresh();
	}

	public void OnButton_Equip()
	{
		GuiMgr.Instance.Button_Sound();

		if (m_selectItem == null)
			return;

		// Refresh runs before ChangePlayer, so the grid's equip markers update even when the
		// current stage is not a StageGame.
		UserDataMgr.Instance.m_db.heroIndex = m_selectItem.HeroData.Index;
		Refresh();

		StageGame stage = StageMgr.Instance.CurrentStage as StageGame;
		if (stage != null)
		{
			stage.ChangePlayer();
		}
	}

	public void OnButton_Buy()
	{
		GuiMgr.Instance.Button_Sound();

		if (m_selectItem == null)
			return;

		TableCostume.Param costume = TableMgr.Instance.m_tableCostume.Find(m_selectItem.HeroData.Index);
		if (costume == null)
		{
			return;
		}

		// If luby is short, a message box opens and nothing changes.
		if (UserDataMgr.Instance.m_db.userInfo.luby < costume.Price)
		{
			string text = TableMgr.Instance.m_tableText.GetText("shop_not_luby");
			GuiMsgBox.Instance.Open(text, GuiMsgBox.EType.Ok, null);
			return;
		}

		UserDataMgr.Instance.m_db.userInfo.luby -= costume.Price;
		GuiMenu.Instance.RefreshUserData();

		// A level-1 record is created only when the user has none for this hero.
		HeroData	heroData = UserDataMgr.Instance.m_db.FindHeroData(m_selectItem.HeroData.Index);
		if (heroData == null)
		{
			heroData = new HeroData();
			heroData.index = m_selectItem.HeroData.Index;
			heroData.level = 1;
			UserDataMgr.Instance.m_db.heroDataList.Add(heroData);
		}

		Refresh();
	}

	public void OnButton_Up()
	{
		GuiMgr.Instance.Button_Sound();

		if (m_selectItem == null)
			return;

		TableCostume.Param costume = TableMgr.Instance.m_tableCostume.Find(m_selectItem.HeroData.Index);
		if (costume == null)
		{
			return;
		}

		if (UserDataMgr.Instance.m_db.userInfo.luby < costume.PriceUp)
		{
			string text = TableMgr.Instance.m_tableText.GetText("shop_not_luby");
			GuiMsgBox.Instance.Open(text, GuiMsgBox.EType.Ok, null);
			return;
		}

		UserDataMgr.Instance.m_db.userInfo.luby -= costume.PriceUp;
		GuiMenu.Instance.RefreshUserData();

		// An existing record gains one level per upgrade, for example 3 becomes 4 for one PriceUp;
		// without a record a level-1 record is created.
		HeroData	heroData = UserDataMgr.Instance.m_db.FindHeroData(m_selectItem.HeroData.Index);
		if (heroData == null)
		{
			heroData = new HeroData();
			heroData.index = m_selectItem.HeroData.Index;
			heroData.level = 1;
			UserDataMgr.Instance.m_db.heroDataList.Add(heroData);
		}
		else
		{
			heroData.level++;
		}

		Refresh();
	}
}
