/*
 * Plays the scale tween forward to fade in or in reverse to fade out; IsFadeOut reports the last
 * request, and with no tween assigned only the flag changes.
 */
using UnityEngine;

public class GuiFadeInOut : MonoBehaviour
{
	[SerializeField]
	private TweenScale m_tweenScale = null;

	private bool m_isFadeOut = false;

	public bool IsFadeOut { get { return m_isFadeOut; } }

	public void FadeIn()
	{
		m_isFadeOut = false;

		if (m_tweenScale != null)
		{
			m_tweenScale.PlayForward();
			m_tweenScale.ResetToBeginning();
			m_tweenScale.enabled = true;
		}
	}

	public void FadeOut()
	{
		m_isFadeOut = true;

		if (m_tweenScale != null)
		{
			m_tweenScale.PlayReverse();
			m_tweenScale.ResetToBeginning();
			m_tweenScale.enabled = true;
		}
	}
}
