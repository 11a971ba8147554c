using UnityEngine;

/// <summary>
/// Screen singleton: the screen under "UI Root", found even while hidden; null without a UI.
/// </summary>
public class SingletonUi<T> : MonoBehaviour where T : MonoBehaviour
{
	static T m_instance = null;

	public static T Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject root = GameObject.Find("UI Root");
				if (root != null)
				{
					T[] list = root.GetComponentsInChildren<T>(true);
					if (list.Length > 0)
					{
						m_instance = list[0];
					}
				}
			}

			return m_instance;
		}
	}

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}

	public bool IsOpen()
	{
		return gameObject.activeSelf;
	}
}
