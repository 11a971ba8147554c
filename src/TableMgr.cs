/*
 * Holds a reference to each data table asset, reached elsewhere through the singleton instance.
 * These public fields are serialized, so they are assigned on the component rather than in code.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableMgr : SingletonMono<TableMgr>
public class TableMgr : SingletonMono<TableMgr>
{
///////////////////////////////////////////////////////////
// define

	public TableFsm				m_tableFsm;
	public TableEffect			m_tableEffect;
	public TableShot			m_tableShot;
	public TableItem			m_tableItem;
	public TableSkill			m_tableSkill;
	public TableSound			m_tableSound;
	public TableEquipment		m_tableEquipment;
    public TableHero            m_tableHero;
	public TableMonster			m_tableMonster;
	public TableGame			m_tableGame;
	public TableStat			m_tableStat;
	public TableMission			m_tableMission;
	public TableCostume			m_tableCostume;
	public TableShop			m_tableShop;
	public TableText			m_tableText;
	public TableTip				m_tableTip;


	private void Awake()
	{
		// Only the FSM table is initialized here, and only when it is assigned.
		if(m_tableFsm		!= null) m_tableFsm.Init();
	}
}
