/*
 * Runs a full-screen alpha fade with callbacks. Play stores a receiver and two message names, then
 * runs the tween forward. When OnFinish follows the forward run, it sends the fade-in message and
 * waits one frame before playing in reverse. When OnFinish follows the reverse run, it sends the
 * fade-out message, disables the tween and closes the panel.
 */
using UnityEngine;
using System.Collections;

public class GuiFade : SingletonUi<GuiFade>
{
	[SerializeField]
	private TweenAlpha m_tweenAlpha = null;

	public enum EType
	{
		FadeIn	= 0,
		FadeOut,
	}

	private EType		m_eType = EType.FadeIn;

	private GameObject	m_receiver = null;
	private string		m_funcFadeIn = string.Empty;
	private string		m_funcFadeOut = string.Empty;

	public void Play(GameObject receiver, string funcFadeIn, string funcFadeOut)
	{
		m_receiver = receiver;
		m_funcFadeIn = funcFadeIn;
		m_funcFadeOut = funcFadeOut;

		FadeIn();
	}

	void FadeIn()
	{
		m_eType = EType.FadeIn;

		// The direction is chosen first, then ResetToBeginning restarts the tween from that
		// direction's start.
		m_tweenAlpha.PlayForward();
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.enabled = true;
	}

	void FadeOut()
	{
		m_eType = EType.FadeOut;

		m_tweenAlpha.PlayReverse();
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.enabled = true;
	}

	public void OnFinish()
	{
		if (m_eType == EType.FadeIn)
		{
			if (m_receiver != null && string.IsNullOrEmpty(m_funcFadeIn) == false)
			{
				// DontRequireReceiver means a missing method raises no error.
				m_receiver.SendMessage(m_funcFadeIn, SendMessageOptions.DontRequireReceiver);
			}

			StartCoroutine(DelayFadeOut());
		}
		else if (m_eType == EType.FadeOut)
		{
			if (m_receiver != null && string.IsNullOrEmpty(m_funcFadeOut) == false)
			{
				m_receiver.SendMessage(m_funcFadeOut, SendMessageOptions.DontRequireReceiver);
			}

			m_tweenAlpha.enabled = false;
			Close();
		}
	}

	IEnumerator DelayFadeOut()
	{
		// Waits one frame before reversing.
		yield return null;

		FadeOut();
	}
}
