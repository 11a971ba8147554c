/*
 * Shows the skill upgrade list. The same steps as the shop window build one row per skill-table
 * entry the first time. Refresh then rebinds every row so levels and prices match the save data,
 * and GuiSkill_GridSkill calls it after each upgrade. Open and Close switch the stage menu on and
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSkill : SingletonUi<GuiSkill>
{
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private GameObject m_gridItem;

	public override void Open()
	{
		base.Open();

		SingletonMono<StageMgr>.Instance.ShowMenu(true);

		m_gridItem.gameObject.SetActive(false);

		Refresh();
	}

	public override void Close()
	{
		base.Close();

		SingletonMono<StageMgr>.Instance.ShowMenu(false);
	}

	private void Clear()
	{
		List<TableSkill.Param> paramList = SingletonMono<TableMgr>.Instance.m_tableSkill.m_list;

		List<Transform> listTransform = m_grid.GetChildList();
		// Rows are created from the hidden template only while the grid is empty, so repeated
		// Refresh calls reuse them.
		if (listTransform.Count == 0)
		{
			foreach (TableSkill.Param data in paramList)
			{
				GameObject gridItem = GameObject.Instantiate(m_gridItem);
				if (gridItem == null)
				{
					continue;
				}

				GuiSkill_GridSkill item = gridItem.GetComponent<GuiSkill_GridSkill>();
				item.SetData(data);

				m_grid.AddChild(gridItem.transform);
				gridItem.transform.localScale = Vector3.one;

				gridItem.SetActive(true);
			}
		}
	}

	public void Refresh()
	{
		Clear();

		List<TableSkill.Param> paramList = SingletonMono<TableMgr>.Instance.m_tableSkill.m_list;

		List<Transform> listTransform = m_grid.GetChildList();

		int index = 0;
		foreach (TableSkill.Param data in paramList)
		{
			// Rows are matched by table position, which relies on the first build having made one
			// child per entry.
			GuiSkill_GridSkill item = listTransform[index].GetComponent<GuiSkill_GridSkill>();
			item.SetData(data);

			index++;
		}
	}

	public void OnButton_Close()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();

		Close();
	}
}
