/*
 * Fills one row of the equipment upgrade list from a TableEquipment row and the player's saved
 * ItemData, and handles that row's upgrade button. SetData draws the icon, name, level, stat and
 * price. It enables the button only for index 0 or 100, or when the previous index is saved at its
 * maximum level. OnButton_Up charges gold and raises the saved level, then asks GuiMenu and
 * GuiItem to refresh, which is how the rows are redrawn after a purchase.
 */
using UnityEngine;

public class GuiItem_GridItem : MonoBehaviour
{
	[SerializeField] private UITexture	m_texIcon;
	[SerializeField] private UILabel	m_labelName;
	[SerializeField] private UILabel	m_labelLevel;
	[SerializeField] private UILabel	m_labelStat;
	[SerializeField] private UILabel	m_labelPrice;
	[SerializeField] private UIButton	m_btnUp;
	
	private TableEquipment.Param		m_itemData;

	//----------------------------------------
	// public != Button
	//----------------------------------------
	public void Clear()
	{		
		
	}
	
	public void SetData(TableEquipment.Param itemData)
	{
		this.m_itemData = itemData;
		
		m_texIcon.mainTexture = Singleton<GuiMgr>.Instance.GetTexture(this.m_itemData.Image);
		m_labelName.text = SingletonMono<TableMgr>.Instance.m_tableText.GetText(this.m_itemData.Text);		
		// Draws the row as level 0 first; a saved entry found below overwrites these values, so
		// unowned items show level 0 and the level-0 price.
		SetLevel(0, m_itemData.LevelMax);
		SetStat(0);
		SetPrice(0);
		
		//UserData
		ItemData	equipmentData = Singleton<UserDataMgr>.Instance.m_db.FindItemData(m_itemData.Index);
		if(equipmentData != null)
		{
			SetLevel(equipmentData.level, m_itemData.LevelMax);
			SetStat(equipmentData.level);
			SetPrice(equipmentData.level);
		}
		
		// Indices 0 and 100 are always unlockable. Any other item needs the item at Index-1 saved
		// with a level at or above that item's LevelMax, e.g. index 5 unlocks once item 4 reaches
		// its own maximum.
		if(itemData.Index == 0 || itemData.Index == 100)
		{
			BtnUpEnable(true);
		}
		else
		{
			ItemData	prevData = Singleton<UserDataMgr>.Instance.m_db.FindItemData(m_itemData.Index-1);
			TableEquipment.Param prevParam = SingletonMono<TableMgr>.Instance.m_tableEquipment.Find(m_itemData.Index-1);
			// prevParam is dereferenced only when prevData is non-null, so a missing previous table
			// row matters only once that item has saved data.
			if(prevData != null && prevData.level >= prevParam.LevelMax)
			{
				BtnUpEnable(true);
			}
			else
			{
				BtnUpEnable(false); 
			}
		}
	}
	
	
	//----------------------------------------
	// private != Button
	//----------------------------------------
	private void SetLevel(int level, int levelMax)
	{
		m_labelLevel.text = string.Format("LV. {0}/{1}", level, levelMax);
	}
	private void SetStat(int level)
	{
		// Only Weapon and Armor rows write the stat label; for any other type the label keeps its
		// previous text.
		if(m_itemData.Type == TableEquipment.EType.Weapon)
		{
			m_labelStat.text = string.Format("ATK. {0}", Func.GetItemAtk(level, m_itemData));	
		}
		else if(m_itemData.Type == TableEquipment.EType.Armor)
		{
			m_labelStat.text = string.Format("DEF. {0}", Func.GetItemDef(level, m_itemData));	
		}
	}
	private void SetPrice(int level)
	{
		// At or above LevelMax there is no next upgrade to price, so the label reads MAX and no
		// price is computed.
		if(level >= m_itemData.LevelMax)
		{
			m_labelPrice.text = "MAX";
			
			return;
		}
		System.Numerics.BigInteger price = Func.GetEquipmentUpPrice(level, m_itemData);
		m_labelPrice.text = string.Format("{0}", Func.ConvertGold(price.ToString()));
	}
	
	//Btn
	private void BtnUpEnable(bool enable)
	{
		// Sets both the component flag and isEnabled, then forces the color state with the instant
		// flag so the look changes at once.
		m_btnUp.enabled = enable;
		m_btnUp.isEnabled = enable;
		if(enable)
		{
			m_btnUp.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			m_btnUp.SetState(UIButtonColor.State.Disabled, true);
		}
	}
	
	
	//----------------------------------------
	// Button
	//----------------------------------------
	public void OnButton_Up()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();
		//UserData
		ItemData	equipmentData = Singleton<UserDataMgr>.Instance.m_db.FindItemData(m_itemData.Index);
		// A first upgrade creates and stores a level-0 entry; that entry stays in the list even if
		// the gold check below then stops the purchase.
		if(equipmentData == null)
		{
			equipmentData = new ItemData();
			
			equipmentData.index = m_itemData.Index;
			equipmentData.level = 0;
			
			Singleton<UserDataMgr>.Instance.m_db.itemDataList.Add(equipmentData);
		}
		
		equipmentData = Singleton<UserDataMgr>.Instance.m_db.FindItemData(m_itemData.Index);
		if(equipmentData.level < m_itemData.LevelMax)
		{
			System.Numerics.BigInteger price = Func.GetEquipmentUpPrice(equipmentData.level, m_itemData);
			if(Singleton<UserDataMgr>.Instance.Gold < price)
			{
				string msg = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_not_gold");
				SingletonUi<GuiMsgBox>.Instance.Open(msg, GuiMsgBox.EType.Ok);
				return;
			}
			
			// Gold is checked and deducted before the level is raised, so one click costs exactly
			// the price for the current level and raises it by one.
			Singleton<UserDataMgr>.Instance.Gold -= price;
			
			equipmentData.level += 1;	
			
			//mission
			Singleton<UserDataMgr>.Instance.AddMission(TableMission.EType.ItemUp);
		}
		else
		{
			// At maximum level nothing changes and neither menu is refreshed.
			return;
		}
		
		SingletonUi<GuiMenu>.Instance.RefreshUserData();
		SingletonUi<GuiItem>.Instance.Refresh();
	}
	
}
