using UnityEngine;

/// <summary>
/// Scene singleton: the instance in the scene, else a new GameObject named after T that survives
/// scene loads.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	static T m_instance = null;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so it is looked up again.
			if (m_instance == null)
			{
				m_instance = Object.FindObjectOfType<T>();
				if (m_instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					m_instance = obj.AddComponent<T>();
					DontDestroyOnLoad(obj);
				}
			}

			return m_instance;
		}
	}
}
