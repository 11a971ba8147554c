// Stand-ins for NGUI's widgets: UIWidget, UILabel, UISprite, UITexture, UIInput, UIButtonColor, UIButton, UIToggle, UIGrid, UIScrollView.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1.0f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public State state = State.Normal;

	// Without real tinting, immediate or not, the state is just kept.
	public void SetState(State state, bool immediate)
	{
		this.state = state;
	}
}

public class UIButton : UIButtonColor
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick()
	{
		if (isEnabled && enabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> s_list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] private bool m_value;
	bool m_started;

	public UIToggle()
	{
		s_list.Add(this);
	}

	public bool value
	{
		get { return m_value; }
		set
		{
			// As in NGUI, a value set before Start is only stored; Start applies it.
			if (!m_started)
			{
				m_value = value;
				return;
			}
			if (m_value == value)
				return;
			if (value && group != 0)
			{
				s_list.RemoveAll(t => t == null);
				foreach (UIToggle other in s_list.ToArray())
				{
					if (other != this && other.group == group)
						other.value = false;
				}
			}
			m_value = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void Start()
	{
		m_started = true;
		bool v = m_value;
		m_value = !v;
		value = v;
	}

	public void OnClick()
	{
		if (!enabled || (group != 0 && m_value))
			return;
		value = !m_value;
	}
}

public class UIGrid : MonoBehaviour
{
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	public void AddChild(Transform t)
	{
		t.parent = transform;
	}
}

public class UIScrollView : MonoBehaviour
{
	// Nothing scrolls here; the count tells how often the view was put back to its start.
	public int resetCount;

	public void ResetPosition()
	{
		++resetCount;
	}
}
