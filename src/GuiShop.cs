/*
 * Shows the shop list built from the shop table. On each open it resets the daily ad counters when
 * the day string from TimeMgr differs from the saved day. Clear creates rows only while the grid
 * has no children, so later Refresh calls just rebind the existing rows in table order. Open and
 * Close switch the stage menu on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiShop : SingletonUi<GuiShop>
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

		// 광고 횟수, 시간 체크
		string currTime = Singleton<TimeMgr>.Instance.GetToday();
		string today = Singleton<UserDataMgr>.Instance.m_db.today;
		// The days are compared as plain strings. On the first open of a new day, the gold-ad and
		// luby-ad counters and both cooldowns go back to zero, so both ad rows can be used again.
		if (!currTime.Equals(today))
		{
			Singleton<UserDataMgr>.Instance.m_db.today = currTime;

			// 하루가 지나면 광고 시청 카운트 초기화
			Singleton<UserDataMgr>.Instance.m_db.unityAdsCount = 0;
			Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount = 0;
			// 대기시간도 종료
			Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime = 0f;
			Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime = 0f;
		}

		Refresh();
	}

	public override void Close()
	{
		base.Close();

		SingletonMono<StageMgr>.Instance.ShowMenu(false);
	}

	private void Clear()
	{
		List<TableShop.Param> paramList = SingletonMono<TableMgr>.Instance.m_tableShop.m_list;

		List<Transform> listTransform = m_grid.GetChildList();
		// Each table row gets a copy of the hidden template m_gridItem, but only when the grid is
		// empty. After the first build the rows are never created again.
		if (listTransform.Count == 0)
		{
			foreach (TableShop.Param data in paramList)
			{
				GameObject gridItem = GameObject.Instantiate(m_gridItem);
				if (gridItem == null)
				{
					continue;
				}

				GuiShop_GridItem item = gridItem.GetComponent<GuiShop_GridItem>();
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

		List<TableShop.Param> paramList = SingletonMono<TableMgr>.Instance.m_tableShop.m_list;

		List<Transform> listTransform = m_grid.GetChildList();

		int index = 0;
		foreach (TableShop.Param data in paramList)
		{
			// Rows are matched to table entries by position. This needs at least as many grid
			// children as table rows, and the first Clear creates exactly one row per entry.
			GuiShop_GridItem item = listTransform[index].GetComponent<GuiShop_GridItem>();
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
