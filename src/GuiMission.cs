/*
 * Mission list panel that builds one GuiMission_GridMission row per TableMission entry and
 * refreshes their progress from saved data. Clear creates the rows only while the grid is empty,
 * and Refresh then pairs grid children with table entries by position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiMission : SingletonUi<GuiMission>
{
	[SerializeField] private UIGrid             m_grid;
	[SerializeField] private GameObject         m_gridItem;
	[SerializeField] private UIScrollView       m_scrollView;
	
	public override void Open()
	{
		base.Open();
		
		SingletonMono<StageMgr>.Instance.ShowMenu(true);
		
		// The template row stays hidden; only its instances are shown in the grid.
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
		List<TableMission.Param> itemList = SingletonMono<TableMgr>.Instance.m_tableMission.m_list;
		
		//scrollView
		List<Transform> transformList = m_grid.GetChildList();
		// Rows are built only once; later calls find existing children and keep those rows.
		if(transformList.Count == 0)
		{
			foreach(TableMission.Param param in itemList)
			{
				GameObject	obj = GameObject.Instantiate(m_gridItem);
				if(obj == null)
				{
					continue;
				}
				
				GuiMission_GridMission missionItem = obj.GetComponent<GuiMission_GridMission>();
				
				missionItem.SetData(param);
				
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
		
		List<TableMission.Param> itemList = SingletonMono<TableMgr>.Instance.m_tableMission.m_list;
		
		List<Transform> transformList = m_grid.GetChildList();
		int index = 0;
		foreach(TableMission.Param param in itemList)
		{
			// Matches the n-th child to the n-th table entry, so the grid must hold at least as
			// many rows as the table has entries.
			GuiMission_GridMission missionItem = transformList[index].GetComponent<GuiMission_GridMission>();
			
			missionItem.SetData(param);
			index++;
		}
	}
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Close()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		Close();
	}
}
