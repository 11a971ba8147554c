/*
 * Shows the stat upgrade list. One row is built per stat-table entry from the hidden template the
 * first time, and the scroll view is reset after that build. Refresh rebinds the rows to the save
 * data and is called again by GuiStat_GridStat after each upgrade. Open and Close switch the stage
 * menu on and off.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiStat : SingletonUi<GuiStat>
{
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private GameObject m_gridItem;
	[SerializeField]
	private UIScrollView m_scrollView;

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
		List<TableStat.Param> paramList = SingletonMono<TableMgr>.Instance.m_tableStat.m_list;

		List<Transform> listTransform = m_grid.GetChildList();
		// Rows and the scroll reset happen only while the grid is empty, so the scroll position
		// stays put on later refreshes.
		if (listTransform.Count == 0)
		{
			foreach (TableStat.Param data in paramList)
			{
				GameObject gridItem = GameObject.Instantiate(m_gridItem);
				if (gridItem == null)
				{
					continue;
				}

				GuiStat_GridStat item = gridItem.GetComponent<GuiStat_GridStat>();
				item.SetData(data);

				m_grid.AddChild(gridItem.transform);
				gridItem.transform.localScale = Vector3.one;

				gridItem.SetActive(true);
			}

			m_scrollView.ResetPosition();
		}
	}

	public void Refresh()
	{
		Clear();

		List<TableStat.Param> paramList = SingletonMono<TableMgr>.Instance.m_tableStat.m_list;

		List<Transform> listTransform = m_grid.GetChildList();

		int index = 0;
		foreach (TableStat.Param data in paramList)
		{
			// Rows are matched by table position, which relies on the first build having made one
			// child per entry.
			GuiStat_GridStat item = listTransform[index].GetComponent<GuiStat_GridStat>();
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
