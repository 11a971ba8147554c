/*
 * Pools Item instances: every created item stays in m_itemList, and an inactive entry counts as
 * free. Play asks GetPool for an idle item with the same row Name, and GetPool builds a new one
 * from the row's prefab through the asset bundle loader when none is free. Returning an item to
 * the pool only deactivates it. PreLoad fills the pool ahead of time with each row's PreLoad
 * count.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////////////////////////////////////////////
// class ItemMgr : SingletonMono<ItemMgr>
public class ItemMgr : SingletonMono<ItemMgr>
{
///////////////////////////////////////////////////////////
// member

	private List<Item> m_itemList = new List<Item>();




	// 풀에 추가
	public void AddPool(Item item)
	{
		item.Clear();
	}

	// 아이템 얻기
	public Item GetPool(TableItem.Param itemData)
	{
		Item item = null;
		// Linear scan: the first inactive item whose row Name matches is reused, so rows that
		// share a Name also share instances.
		for(int i=0; i<m_itemList.Count; i++) {
			item = m_itemList[i];
			if(item.IsActive() == false && item.ItemData.Name.Equals(itemData.Name)) {
				item.Clear();
				return item;
			}
		}
		return CreateItem(itemData);
	}

	public void PreLoad()
	{
		foreach(TableItem.Param paramData in TableMgr.Instance.m_tableItem.m_list) {
			if(paramData == null)	continue;

			for(int i=0; i<paramData.PreLoad; i++) CreateItem(paramData);
		}
	}





	// 아이템 생성
	private Item CreateItem(TableItem.Param itemData)
	{
		if(itemData == null) return null;

		Object prefab = AssetBundleMgr.Instance.Load(itemData.Prefab, typeof(GameObject));
		if(prefab == null) return null;
		GameObject go = Instantiate(prefab) as GameObject;
		if(go == null) return null;

		Item item = go.GetComponent<Item>();
		// An instance without the component, or whose Create fails, is destroyed and not pooled.
		if(item != null && item.Create(itemData) == true) {
			// Parenting under the manager keeps pooled instances grouped under its transform.
			item.gameObject.transform.parent = gameObject.transform;
			m_itemList.Add(item);
		} else {
			Destroy(go);
			return null;
		}

		return item;
	}

	// 아이템 실행
	public void Play(TableItem.Param itemData, Vector3 pos)
	{
		Item item = GetPool(itemData);
		if(item != null) item.Play(pos, Quaternion.identity);
	}

	// 중지
	public void Stop()
	{
		// Deactivates every active item at once, while the created instances stay in the list for
		// reuse.
		for(int i=0; i<m_itemList.Count; i++) {
			Item item = m_itemList[i];
			if(item.IsActive() == true) AddPool(item);
		}
	}
}
