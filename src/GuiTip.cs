using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a random tip (TableTip row, a TableText key) in the current language.
/// </summary>
public class GuiTip : SingletonUi<GuiTip>
{
	[SerializeField]
	private UILabel m_labelTip = null;

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		List<TableTip.Param> tipList = SingletonMono<TableMgr>.Instance.m_tableTip.m_list;
		if (tipList.Count == 0)
		{
			return;
		}

		TableTip.Param tip = tipList[Random.Range(0, tipList.Count)];
		m_labelTip.text = SingletonMono<TableMgr>.Instance.m_tableText.GetText(tip.Text);
	}
}
