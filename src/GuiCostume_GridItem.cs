/*
 * Binds one hero table row to a grid entry. It sets the icon, a "LV. level/max" label and an
 * equipped marker that shows only when the row's Index equals the user's heroIndex.
 */
using UnityEngine;

public class GuiCostume_GridItem : MonoBehaviour
{
	[SerializeField]
	private UITexture	m_texIcon = null;

	[SerializeField]
	private GameObject m_objEquip = null;

	[SerializeField]
	private UILabel	m_labelLevel = null;

	private TableHero.Param m_heroData = null;

	public TableHero.Param HeroData { get { return m_heroData; } }

	public void SetData(TableHero.Param heroData)
	{
		m_heroData = heroData;

		m_texIcon.mainTexture = Singleton<GuiMgr>.Instance.GetTexture(m_heroData.Icon);

		// Level 0 is set first, so a hero with no user record shows, for example, "LV. 0/10" when
		// LevelMax is 10.
		SetLevel(0, m_heroData.LevelMax);
		HeroData levelHero = UserDataMgr.Instance.m_db.FindHeroData(m_heroData.Index);
		if (levelHero != null)
		{
			SetLevel(levelHero.level, m_heroData.LevelMax);
		}

		int heroIndex = UserDataMgr.Instance.m_db.heroIndex;
		if (heroIndex == m_heroData.Index)
		{
			m_objEquip.SetActive(true);
		}
		else
		{
			m_objEquip.SetActive(false);
		}
	}

	void SetLevel(int level, int levelMax)
	{
		m_labelLevel.text = string.Format("LV. {0}/{1}", level, levelMax);
	}
}
