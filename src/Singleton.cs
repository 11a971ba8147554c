/// <summary>
/// Plain singleton: the one instance is made on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
	static T m_instance = null;

	public static T Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new T();
			}

			return m_instance;
		}
	}
}
