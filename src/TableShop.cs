/*
 * A shop table asset in which each row pairs a reward type and size with a price type and amount,
 * plus one product ID per store. Rows are found by Index or by a store product ID.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class TableShop : ScriptableObject
public class TableShop : ScriptableObject
{
///////////////////////////////////////////////////////////
// define

	public enum ERewardType
	{
		Gold, Luby
	}

	public enum EPriceType
	{
		Ads, Cash, BlueStone, Luby
	}

	[System.Serializable]
	public class Param
	{
		public int				Index;

		public string			IapAOS;
		public string			IapIOS;
		public string			IapIOSAdv;
		public string			IapOneStore;
		public string			Text;

		public ERewardType		Type;
		public string			Size;
		public EPriceType		PriceType;
		public int				Price;
		public float			PriceUSD;
		public float			PriceIOS;
		public string			Icon;
	}

	public List<Param> m_list = new List<Param>();


	// 찾기
	public Param Find(int index)
	{
		foreach(var item in m_list) {  
			if(item.Index == index)	return item;
		}
		return null;
	}

	// Iap 찾기
	public Param FindIap(string iap)
	{
		// The ID column that is compared depends on platform and store. On Android, Samsung and
		// Amazon builds match IapIOS, the ONE store matches IapOneStore, and any other store
		// matches IapAOS. On iPhone, FREE_VERSION matches IapIOS and otherwise IapIOSAdv. On any
		// other platform, the editor included, nothing matches and the method returns null.
		foreach(var item in m_list) {
			if(Application.platform == RuntimePlatform.Android) {
				if(AppDef.STORE_TYPE == AppDef.EStore.SAMSUNG || AppDef.STORE_TYPE == AppDef.EStore.AMAZON) {
					if(item.IapIOS.Equals(iap))	return item;
				}
				else if(AppDef.STORE_TYPE == AppDef.EStore.ONE) {
					if(item.IapOneStore.Equals(iap))	return item;
				}
				else {
					if(item.IapAOS.Equals(iap))	return item;
				}
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				if(AppDef.FREE_VERSION) {
					if(item.IapIOS.Equals(iap))	return item;
				}
				else {
					if(item.IapIOSAdv.Equals(iap))	return item;
				}
			}
		}
		return null;
	}
}
