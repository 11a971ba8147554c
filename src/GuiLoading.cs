/*
 * Loading screen that shows a progress bar and a data-deletion warning whose text key depends on
 * platform and store. Start picks warning_delete_data_save for Android builds outside the two
 * store types in its condition and warning_delete_data everywhere else; Pregress sets the bar's
 * fill directly.
 */
using UnityEngine;

public class GuiLoading : SingletonUi<GuiLoading>
{
	[SerializeField] private UILabel m_labelLoading;
	[SerializeField] private UISprite m_sprPregress;
	[SerializeField] private UILabel m_labelWarning;
	
	private void Start()
	{
		string msg = string.Empty;
		if(Application.platform == RuntimePlatform.Android)
		{
			if(AppDef.STORE_TYPE == AppDef.EStore.SAMSUNG || AppDef.STORE_TYPE == AppDef.EStore.AMAZON)
			{
				msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("warning_delete_data");
			}
			else
			{
				msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("warning_delete_data_save");
			}
		}
		else
		{
			msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("warning_delete_data");
		}
		
		m_labelWarning.text = msg;
	}
	
	public void Pregress(float amount)
	{
		m_sprPregress.fillAmount = amount;
	}
}
