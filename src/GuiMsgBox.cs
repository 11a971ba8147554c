/*
 * Modal message box with either an OK layout or an OK/Cancel layout. Open stores an optional
 * receiver and method names; each button closes the box and then calls the matching name on the
 * receiver through SendMessage. While no menu is shown, opening sets the game time scale to 0 and
 * either button sets it back to 1.
 */
using UnityEngine;

public class GuiMsgBox : SingletonUi<GuiMsgBox>
{
	[SerializeField] private UILabel	m_msg;
	[SerializeField] private GameObject	m_typeOk;
	[SerializeField] private GameObject	m_typeOkCancel;

	public enum EType
	{
		Ok,
		OkCancel
	}

	private GameObject	m_eventReceiver;
	
	private string		m_funcOk;
	private string		m_funcCancel;
	
	/// <summary>
	/// A later Open replaces the receiver and callback names, so only the most recent box's
	/// callbacks can run.
	/// </summary>
	public void Open(string msg, EType eType = EType.Ok, GameObject receiver = null, string funcOk = "", string funcCancel = "")
	{
		base.Open();
		
		if(SingletonMono<StageMgr>.Instance.IsShowMenu == false)
		{
			SingletonMono<StageMgr>.Instance.TimeScale(0.0f);
		}
		
		m_typeOk.SetActive(false);
		m_typeOkCancel.SetActive(false);
		if(eType == EType.Ok)
		{
			m_typeOk.SetActive(true);			
		}
		else if(eType == EType.OkCancel)
		{
			m_typeOkCancel.SetActive(true);			
		}
		
		m_msg.text = msg;
		
		m_eventReceiver = receiver;
		m_funcOk = funcOk;
		m_funcCancel = funcCancel;
	}
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Ok()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		// Closing before the callback lets the callback open a new message box without that box
		// being closed right after.
		Close();
		
		if(SingletonMono<StageMgr>.Instance.IsShowMenu == false)
		{
			SingletonMono<StageMgr>.Instance.TimeScale(1.0f);		
		}
		
		if(m_eventReceiver == null || string.IsNullOrEmpty(m_funcOk))
		{
			return;
		}
		
		// With DontRequireReceiver, a receiver lacking that method is ignored without an error.
		m_eventReceiver.SendMessage(m_funcOk, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnButton_Cancel()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		Close();
		
		if(SingletonMono<StageMgr>.Instance.IsShowMenu == false)
		{
			SingletonMono<StageMgr>.Instance.TimeScale(1.0f);
		}
		
		if(m_eventReceiver == null || string.IsNullOrEmpty(m_funcCancel))
		{
			return;
		}
		
		m_eventReceiver.SendMessage(m_funcCancel, SendMessageOptions.DontRequireReceiver);
	}
}
