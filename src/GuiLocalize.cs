using UnityEngine;

/// <summary>
/// Sets the UILabel on this object to the TableText entry of m_key in the current language.
/// </summary>
public class GuiLocalize : MonoBehaviour
{
	[SerializeField]
	private string m_key = string.Empty;

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		GetComponent<UILabel>().text = SingletonMono<TableMgr>.Instance.m_tableText.GetText(m_key);
	}
}
