/*
 * Shows a floor banner: Play opens the panel, sets the text and fades it in; OnFinish after that
 * waits one second, then Stop fades it out; OnFinish after the fade-out closes the panel.
 */
using UnityEngine;
using System.Collections;

public class GuiFloor : SingletonUi<GuiFloor>
{
	[SerializeField]
	private TweenAlpha m_tweenAlpha = null;

	[SerializeField]
	private UILabel m_labelFloor = null;

	/// <summary>
	/// Tells OnFinish whether the forward fade-in or the reverse fade-out just ended.
	/// </summary>
	bool m_forward = true;

	public void Play(string floor)
	{
		Open();

		m_forward = true;
		m_tweenAlpha.PlayForward();
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.enabled = true;

		m_labelFloor.text = floor;
	}

	public void Stop()
	{
		m_forward = false;
		m_tweenAlpha.PlayReverse();
		m_tweenAlpha.ResetToBeginning();
		m_tweenAlpha.enabled = true;
	}

	IEnumerator StopDelay(float time)
	{
		yield return new WaitForSeconds(time);

		Stop();
	}

	public void OnFinish()
	{
		if (m_forward)
		{
			StartCoroutine(StopDelay(1f));
		}
		else
		{
			Close();
		}
	}
}
