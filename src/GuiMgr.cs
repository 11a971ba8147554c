/*
 * Shared GUI helpers: a UI hit test under the pointer, texture loading from asset bundles, the
 * button click sound, and a language switch that redraws localized labels and every panel holding
 * translated text.
 */
using UnityEngine;

public class GuiMgr : Singleton<GuiMgr>
{
	public bool IsPicking()
	{
		// Layer mask with only the bit of the layer named UI set, so the raycast ignores colliders
		// on all other layers.
		int layerMask = 1 << LayerMask.NameToLayer("UI");
		GameObject cameraObj = GameObject.Find("UI Root/Camera");
		if(cameraObj == null)
		{
			return false;
		}
		
		Camera uiCamera = cameraObj.GetComponent<Camera>();		
		if(uiCamera == null)
		{
			return false;
		}
		
		Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
		{
			return true;
		}
		
		return false;
	}
	
	public Texture GetTexture(string file)
	{
		// The as cast yields null when the loaded asset is not a Texture.
		return SingletonMono<AssetBundleMgr>.Instance.Load(file, typeof(Texture)) as Texture;
	}
	
	public void Button_Sound()
	{
		SingletonMono<SoundMgr>.Instance.Play("UiButton");
	}
	
	public void ChangeLanguage()
	{
		// Without the UI camera object the method returns before refreshing any label or panel.
		GameObject cameraObj = GameObject.Find("UI Root/Camera");
		if(cameraObj == null)
		{
			return;
		}
		
		// The true argument includes inactive children, so hidden panels are translated too before
		// they are next shown.
		GuiLocalize[] localizeList = cameraObj.GetComponentsInChildren<GuiLocalize>(true);
		for(int i=0; i<localizeList.Length; ++i)
		{
			localizeList[i].Refresh();
		}
		
		SingletonUi<GuiMenu>.Instance.RefreshFloor();
		SingletonUi<GuiMenu>.Instance.RefreshBtn();
		SingletonUi<GuiOption>.Instance.Refresh();
		SingletonUi<GuiShop>.Instance.Refresh();
		SingletonUi<GuiTip>.Instance.Refresh();
		SingletonUi<GuiCostume>.Instance.Refresh();
		SingletonUi<GuiMission>.Instance.Refresh();
		SingletonUi<GuiStat>.Instance.Refresh();
		SingletonUi<GuiItem>.Instance.Refresh();
	}
}
