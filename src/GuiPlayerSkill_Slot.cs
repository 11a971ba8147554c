/*
 * Cooldown display for one skill slot. Play starts a countdown, and Update lowers it by the game
 * delta time and redraws the fill and seconds label. Reaching zero hides the label and plays a
 * flash.
 */
using UnityEngine;

public class GuiPlayerSkill_Slot : MonoBehaviour
{
	[SerializeField] private UISprite	m_sprCoolTime;
	[SerializeField] private TweenAlpha	m_tweenFlash;
	[SerializeField] private UILabel	m_labelCoolTime;
	
	private float	m_curCoolTime;
	private float	m_coolTime		= 5.0f;
	
	public bool IsCoolTime()
	{
		if(m_curCoolTime > 0.0f)
		{
			return true;
		}
		
		return false;
	}
	
	private void Awake()
	{
		m_labelCoolTime.gameObject.SetActive(false);	
	}
	
	public void Play(float coolTime)
	{
		m_coolTime = coolTime;
		m_curCoolTime = m_coolTime;
		m_sprCoolTime.fillAmount = 1.0f;
		
		m_labelCoolTime.gameObject.SetActive(true);
		m_labelCoolTime.text = string.Format("{0:0.0}", m_curCoolTime);
	}
	
	private void PlayFlash()
	{
		m_tweenFlash.gameObject.SetActive(true);
		m_tweenFlash.PlayForward();
		
		// Resetting and re-enabling restarts the tween from its start each time a cooldown ends.
		m_tweenFlash.ResetToBeginning();
		m_tweenFlash.enabled = true;
	}
	
	private void Update()
	{
		if(m_curCoolTime > 0.0f)
		{
			// Uses the Game time channel of TimeMgr, so the countdown follows that channel's time.
			float delta = Singleton<TimeMgr>.Instance.GetDeltaTime("Game");
			m_curCoolTime -= delta;
			
			// Fill is remaining over total, e.g. Play(4) and one second later give 0.75 and the
			// label 3.0.
			m_sprCoolTime.fillAmount = m_curCoolTime / m_coolTime;
			
			m_labelCoolTime.text = string.Format("{0:0.0}", m_curCoolTime);
			if(m_curCoolTime <= 0.0f)
			{
				m_sprCoolTime.fillAmount = 0.0f;
				m_labelCoolTime.gameObject.SetActive(false);
				
				PlayFlash();
			}
		}
	}
}
