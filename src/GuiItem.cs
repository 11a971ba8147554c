/*
 * Equipment panel with Weapon and Armor tabs, each with its own grid, template and scroll view
 * indexed by the EType value cast to int. Opening hides both templates, and Refresh builds each
 * tab's grid once from the table rows of matching Type. It then rebinds only the active tab's
 * entries. Tab toggles pick the type by object name and refresh only when the tab actually
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiItem : SingletonUi<GuiItem>
{
	TableEquipment.EType m_tabType	= TableEquipment.EType.Weapon;

	/// <summary>
	/// Each of these lists must be ordered so that (int)Weapon and (int)Armor land on that tab's
	/// entry.
	/// </summary>
	[SerializeField]
	private List<UIGrid> m_grid = new List<UIGrid>();

	[SerializeField]
	private List<GameObject> m_gridItem = new List<GameObject>();

	[SerializeField]
	private List<UIScrollView> m_scrollView = new List<UIScrollView>();

	#region Base
	private void Awake()
	{
	}

	public override void Open()
	{
		base.Open();

		StageMgr.Instance.ShowMenu(true);

		m_gridItem[(int)TableEquipment.EType.Weapon].gameObject.SetActive(false);
		m_gridItem[(int)TableEquipment.EType.Armor].gameObject.SetActive(false);

		Refresh();
	}

	public override void Close()
	{
		base.Close();

		StageMgr.Instance.ShowMenu(false);
	}
	#endregion

	void Clear(TableEquipment.EType eType)
	{
		List<TableEquipment.Param> equipmentList = TableMgr.Instance.m_tableEquipment.m_list;

		List<Transform> childList = m_grid[(int)eType].GetChildList();

		// A tab's grid is filled only while empty, so later calls reuse the entries.
		if (childList.Count == 0)
		{
			foreach (TableEquipment.Param equipment in equipmentList)
			{
				if (equipment.Type != eType)
					continue;

				GameObject obj = GameObject.Instantiate(m_gridItem[(int)eType]);
				if (obj == null)
					continue;

				GuiItem_GridItem item = obj.GetComponent<GuiItem_GridItem>();
				item.SetData(equipment);

				m_grid[(int)eType].AddChild(obj.transform);
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);
			}

			m_scrollView[(int)eType].ResetPosition();
		}
	}

	public void Refresh()
	{
		Clear(TableEquipment.EType.Weapon);
		Clear(TableEquipment.EType.Armor);

		List<TableEquipment.Param> equipmentList = TableMgr.Instance.m_tableEquipment.m_list;

		List<Transform> childList = m_grid[(int)m_tabType].GetChildList();

		// index counts only rows of the active type, in the same order Clear added them, so each
		// child gets its own row again.
		int index = 0;
		foreach (TableEquipment.Param equipment in equipmentList)
		{
			if (equipment.Type != m_tabType)
				continue;

			GuiItem_GridItem item = childList[index].GetComponent<GuiItem_GridItem>();
			item.SetData(equipment);

			++index;
		}
	}

	public void OnToggle_Type(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		if (toggle.value == false)
			return;

		TableEquipment.EType type = TableEquipment.EType.Weapon;

		// A toggle with any other name falls back to Weapon.
		if (toggle.name.Equals("TabWeapon"))
		{
			type = TableEquipment.EType.Weapon;
		}
		else if (toggle.name.Equals("TabArmor"))
		{
			type = TableEquipment.EType.Armor;
		}

		// Selecting the tab already shown skips the refresh.
		if (m_tabType == type)
			return;

		m_tabType = type;
		Refresh();
	}

	public void OnButton_Close()
	{
		GuiMgr.Instance.Button_Sound();
		Close();
	}
}
