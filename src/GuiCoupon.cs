/*
 * Coupon panel: opening clears the input, and OK shows the "coupon_not_exist" message and clears
 * the input without reading the entered text.
 */
using UnityEngine;

public class GuiCoupon : SingletonUi<GuiCoupon>
{
	[SerializeField]
	private UIInput m_input = null;

	#region Base
	public override void Open()
	{
		base.Open();

		StageMgr.Instance.ShowMenu(true);

		m_input.value = string.Empty;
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

	public void OnButton_Ok()
	{
		string errText = TableMgr.Instance.m_tableText.GetText("coupon_not_exist");
		GuiMsgBox.Instance.Open(errText, GuiMsgBox.EType.Ok);

		m_input.value = string.Empty;
	}
}
