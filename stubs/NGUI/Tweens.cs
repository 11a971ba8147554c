// Stand-ins for NGUI's tweens: UITweener, TweenAlpha, TweenScale (real time, play once forward or in reverse).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1.0f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float m_factor;
	private bool m_forward = true;

	public float factor { get { return m_factor; } }

	public void PlayForward()
	{
		m_forward = true;
		enabled = true;
	}

	public void PlayReverse()
	{
		m_forward = false;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		m_factor = m_forward ? 0.0f : 1.0f;
		OnUpdate(m_factor);
	}

	// NGUI tweens ignore the time scale by default.
	void Update()
	{
		float step = duration > 0.0f ? Time.unscaledDeltaTime / duration : 1.0f;
		m_factor = Mathf.Clamp01(m_factor + (m_forward ? step : -step));
		OnUpdate(m_factor);
		if (m_forward ? m_factor >= 1.0f : m_factor <= 0.0f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1.0f;
	public float to = 1.0f;
	private float m_value = 1.0f;

	// Kept here and, if the object has a widget, shown as its alpha.
	public float value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
				widget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = factor >= 1.0f ? to : from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = factor >= 1.0f ? to : from + (to - from) * factor;
	}
}
