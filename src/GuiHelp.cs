/*
 * Help panel that shows the stage menu while open and hides it on close; the close button plays
 * the click sound first.
 */
using UnityEngine;

public class GuiHelp : SingletonUi<GuiHelp>
{
	#region Base
	public override void Open()
	{
		base.Open();

		StageMgr.Instance.ShowMenu(true);
	}

	public override void Close()
	{
		base.Close();

		StageMgr.Instance.ShowMenu(false);
	}
	#endregion

	public void OnButton_Close()
	{
		GuiMgr.Instance.Button_Sound();
		Close();
	}
}
