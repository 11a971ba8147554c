/*
 * Bridges the on-screen skill buttons to the player and tracks cooldown per slot through
 * GuiPlayerSkill_Slot components. Slot numbers start at 1, so slot n uses m_skillSlot[n-1].
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiPlayerSkill : SingletonMono<GuiPlayerSkill>
{
	[SerializeField] private List<GuiPlayerSkill_Slot>	m_skillSlot = new List<GuiPlayerSkill_Slot>();
	
	public void PlayCoolTime(int slot, float coolTime)
	{
		// Slots past the end of the list are skipped, e.g. with 4 slots, slot 5 fails the test 4 >
		// 4.
		if(m_skillSlot.Count > slot - 1)
		{
			m_skillSlot[slot-1].Play(coolTime);
		}
	}
	
	public bool IsCoolTime(int slot)
	{
		if(m_skillSlot.Count > slot - 1)
		{
			return m_skillSlot[slot-1].IsCoolTime();
		}
		return false;
	}
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Skill(GameObject button)
	{
		//button name -> skill number
		
		Player	player = SingletonMono<UnitManager>.Instance.Player;
		if(player != null)
		{
			// Buttons named BtnSkill_1 to BtnSkill_4 use skills 1 to 4; any other name, or no
			// player, does nothing.
			if(button.name.Equals("BtnSkill_1"))
			{
				player.UseSkill(1);
			}
			else if(button.name.Equals("BtnSkill_2"))
			{
				player.UseSkill(2);
			}
			else if(button.name.Equals("BtnSkill_3"))
			{
				player.UseSkill(3);
			}
			else if(button.name.Equals("BtnSkill_4"))
			{
				player.UseSkill(4);
			}
		}
	}
}
