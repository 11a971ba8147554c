/*
 * Quit-confirmation popup animated by a TweenScale. Open plays the tween forward and pauses the
 * stage, and Close plays it back. The real base Close happens only in OnTweenFinish, once a button
 * has set m_isClose. The stage time scale is changed only when StageMgr reports no menu is shown.
 */
using UnityEngine;

public class GuiAppQuit : SingletonUi<GuiAppQuit> {
  // Varialbes
  [SerializeField]
  private TweenScale m_tweenScale = null;

  private bool m_isClose = false;

  // Functions

  public override void Open()
	{
    base.Open();  

    if(!SingletonMono<StageMgr>.Instance.IsShowMenu)
    {
      SingletonMono<StageMgr>.Instance.TimeScale(0f);  
    }

    m_isClose = false;

    if(m_tweenScale != null) {
      m_tweenScale.PlayForward();
      m_tweenScale.ResetToBeginning();
      m_tweenScale.enabled = true;
    }
	}
	
	public override void Close()
	{
    if(m_tweenScale != null) {
      m_tweenScale.PlayReverse();
      m_tweenScale.ResetToBeginning();
      m_tweenScale.enabled = true;
    }
	}

  public void OnTweenFinish() {
    if(m_isClose) {
      base.Close();
    }
  }

  public void OnButton_Ok()
  {
    Singleton<GuiMgr>.Instance.Button_Sound();

    Close();

    if(!SingletonMono<StageMgr>.Instance.IsShowMenu)
    {
      SingletonMono<StageMgr>.Instance.TimeScale(1f);
    }

    m_isClose = true;

    // Quits at once, without waiting for the closing tween.
    Application.Quit();
  }

  public void OnButton_Cancel()
  {
    Singleton<GuiMgr>.Instance.Button_Sound();

    Close();

    if(!SingletonMono<StageMgr>.Instance.IsShowMenu)
    {
      SingletonMono<StageMgr>.Instance.TimeScale(1f);
    }

    m_isClose = true;
  }
}
