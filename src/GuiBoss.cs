/*
 * Boss popup that tells StageMgr a menu is shown while it is open and clears that on close.
 */
using UnityEngine;

public class GuiBoss : SingletonUi<GuiBoss> {
  public override void Open() {
    base.Open();

    SingletonMono<StageMgr>.Instance.ShowMenu(true);
  }

  public override void Close() {
    base.Close();

    SingletonMono<StageMgr>.Instance.ShowMenu(false);
  }

  public void OnButton_Close() {
    Singleton<GuiMgr>.Instance.Button_Sound();

    Close();
  }
}
