/*
 * One row of the shop. SetData picks the price text and icons by platform, store type and
 * language. The buy button either confirms a luby purchase, plays an ad, starts an in-app purchase
 * or grants the reward directly. Update keeps ad rows' cooldown label and button state current
 * every frame, using the counters and remaining times saved in the user db, which GuiShop resets
 * each day. Ad rewards are paid in OnUnityAdsFinish, which is called at once in the Windows editor
 * and otherwise by UnityAdsMgr through the method name.
 */
using System;
using UnityEngine;

public class GuiShop_GridItem : MonoBehaviour
{
	[SerializeField]
	private UISprite m_sprIcon;
	[SerializeField]
	private UILabel m_labelName;
	[SerializeField]
	private UILabel m_labelPrice;
	[SerializeField]
	private UIButton m_btnBuy;
    [SerializeField]
    private GameObject m_iconLuby;
    [SerializeField]
    private GameObject m_iconCash;
    [SerializeField]
    private GameObject m_iconCashUsd;
    [SerializeField]
	private GameObject m_iconAds;
	[SerializeField]
	private UILabel m_labelAdsCount;
	[SerializeField]
	private UILabel m_labelTime;

	private TableShop.Param m_shopData = null;

	/// <summary>
	/// Only ad-priced rows are updated. Once the daily limit is reached neither branch runs, so the
	/// row keeps whatever SetData or OnUnityAdsFinish last set.
	/// </summary>
	private void Update()
	{
		if (m_shopData == null)
		{
			return;
		}
		if (m_shopData.PriceType != TableShop.EPriceType.Ads)
		{
			return;
		}

		if (m_shopData.Type == TableShop.ERewardType.Gold)
		{
			if (Singleton<UserDataMgr>.Instance.m_db.unityAdsCount < AppDef.UNITY_ADS_TODAY_SIZE)
			{
				// While a cooldown is pending, the button is disabled, the ad icon is hidden and
				// the timer shows the remaining time cut to whole units, so 12.7 is shown as 12.
				// When the cooldown reaches zero the button and ad icon come back.
				if (Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime > 0f)
				{
					BtnBuyEnable(false);
					m_iconAds.SetActive(false);
					m_labelTime.gameObject.SetActive(true);
					m_labelTime.text = Singleton<TimeMgr>.Instance.GetTimeString((int)Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime);
				}
				else
				{
					BtnBuyEnable(true);
					m_iconAds.SetActive(true);
					m_labelTime.gameObject.SetActive(false);
				}
			}
		}
		else if (m_shopData.Type == TableShop.ERewardType.Luby)
		{
			// The luby-ad branch works like the gold-ad branch but uses its own counter, limit and
			// cooldown.
			if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount < AppDef.UNITY_ADS_LUBY_TODAY_SIZE)
			{
				if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime > 0f)
				{
					BtnBuyEnable(false);
					m_iconAds.SetActive(false);
					m_labelTime.gameObject.SetActive(true);
					m_labelTime.text = Singleton<TimeMgr>.Instance.GetTimeString((int)Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime);
				}
				else
				{
					BtnBuyEnable(true);
					m_iconAds.SetActive(true);
					m_labelTime.gameObject.SetActive(false);
				}
			}
		}
	}

	public void SetData(TableShop.Param shopData)
	{
		// The row data is stored so that Update, OnButton_Buy, funcBuy and OnUnityAdsFinish all
		// act on the item this row shows.
		m_shopData = shopData;

		m_labelName.text = SingletonMono<TableMgr>.Instance.m_tableText.GetText(shopData.Text);

		// Show mobile price.
		// Android/Editor: Price or PriceUSD, iOS: PriceIOS, other: PriceUSD
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
		{
            // The ONE store always shows Price. Other Android stores, and the editor, show Price
            // when the saved language is Korean and PriceUSD otherwise.
            if (AppDef.STORE_TYPE == AppDef.EStore.ONE)
            {
                m_labelPrice.text = shopData.Price.ToString();
            }
            else
            {
                if (Singleton<UserDataMgr>.Instance.m_db.language.Equals("Korean"))
                    m_labelPrice.text = shopData.Price.ToString();
                else
                    m_labelPrice.text = shopData.PriceUSD.ToString();
            }
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_labelPrice.text = shopData.PriceIOS.ToString();
		}
		else
		{
			m_labelPrice.text = shopData.PriceUSD.ToString();
		}

		m_sprIcon.spriteName = shopData.Icon;

		// Every price widget is reset first, and the switch then turns on only those for this
		// price type, so a row that is bound again keeps no icon from its last item.
		m_labelPrice.gameObject.SetActive(true);
		m_iconLuby.SetActive(false);
		m_iconCash.SetActive(false);
        m_iconCashUsd.SetActive(false);
        m_iconAds.SetActive(false);
		m_labelAdsCount.gameObject.SetActive(false);
		m_labelTime.gameObject.SetActive(false);

		switch (shopData.PriceType)
		{
			// Ad rows hide the price and show a used/limit count, such as 3/5. At the limit the
			// button is disabled but the ad icon stays visible. Below it, the button is enabled
			// and the timer label appears if a cooldown is pending; Update writes the timer's
			// text.
			case TableShop.EPriceType.Ads:
				m_labelPrice.gameObject.SetActive(false);
				m_labelAdsCount.gameObject.SetActive(true);
				if (shopData.Type == TableShop.ERewardType.Gold)
				{
					string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_ads_count");
					m_labelAdsCount.text = string.Format(str,
						Singleton<UserDataMgr>.Instance.m_db.unityAdsCount, AppDef.UNITY_ADS_TODAY_SIZE);
					if (Singleton<UserDataMgr>.Instance.m_db.unityAdsCount >= AppDef.UNITY_ADS_TODAY_SIZE)
					{
						BtnBuyEnable(false);
						m_iconAds.SetActive(true);
					}
					else
					{
						BtnBuyEnable(true);
						if (Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime > 0f)
						{
							m_labelTime.gameObject.SetActive(true);
						}
					}
				}
				else if (shopData.Type == TableShop.ERewardType.Luby)
				{
					string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_ads_count");
					m_labelAdsCount.text = string.Format(str,
						Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount, AppDef.UNITY_ADS_LUBY_TODAY_SIZE);
					if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount >= AppDef.UNITY_ADS_LUBY_TODAY_SIZE)
					{
						BtnBuyEnable(false);
						m_iconAds.SetActive(true);
					}
					else
					{
						BtnBuyEnable(true);
						if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime > 0f)
						{
							m_labelTime.gameObject.SetActive(true);
						}
					}
				}
				break;
			// Blue-stone rows show only the price label and no currency icon.
			case TableShop.EPriceType.BlueStone:
				BtnBuyEnable(true);
				break;
			// The icon follows the same rule as the price label. m_iconCash appears where Price is
			// shown, and m_iconCashUsd appears where PriceUSD or PriceIOS is shown.
			case TableShop.EPriceType.Cash:
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
				{
                    if (AppDef.STORE_TYPE == AppDef.EStore.ONE)
                    {
                        m_iconCash.SetActive(true);
                    }
                    else
                    {
                        if (Singleton<UserDataMgr>.Instance.m_db.language.Equals("Korean"))
                            m_iconCash.SetActive(true);
                        else
                            m_iconCashUsd.SetActive(true);
                    }
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					m_iconCashUsd.SetActive(true);
				}
				else
				{
					m_iconCashUsd.SetActive(true);
				}
				BtnBuyEnable(true);
				break;
            case TableShop.EPriceType.Luby:
                m_iconLuby.SetActive(true);
                BtnBuyEnable(true);
                break;
		}
	}

	/// <summary>
	/// Sets both enabled and isEnabled and forces the colour state at once, so a disabled row looks
	/// greyed out as soon as it is set.
	/// </summary>
	private void BtnBuyEnable(bool enable)
	{
		m_btnBuy.enabled = enable;
		m_btnBuy.isEnabled = enable;
		if (enable)
		{
			m_btnBuy.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			m_btnBuy.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void OnButton_Buy()
	{
		Singleton<GuiMgr>.Instance.Button_Sound();

        // Luby items check the balance before asking. The OkCancel box then calls funcBuy by name
        // on this GameObject, so the string must stay equal to the method name. All other price
        // types buy at once without asking.
        if (m_shopData.PriceType == TableShop.EPriceType.Luby)
        {
            if (Singleton<UserDataMgr>.Instance.m_db.userInfo.luby < m_shopData.Price)
            {
                string text = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_not_luby");
                SingletonUi<GuiMsgBox>.Instance.Open(text, GuiMsgBox.EType.Ok);
                return;
            }

            string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_buy_confirm");
            string name = SingletonMono<TableMgr>.Instance.m_tableText.GetText(m_shopData.Text);
            string title = string.Format(str, name);

            SingletonUi<GuiMsgBox>.Instance.Open(title, GuiMsgBox.EType.OkCancel, gameObject, "funcBuy");
        }
        else
        {
            funcBuy();
        }
	}

    void funcBuy()
    {
        // The balance is checked again because this can run later from the message box. For
        // example, with 80 luby and a price of 100, only the shortage message appears and nothing
        // is deducted.
        if (m_shopData.PriceType == TableShop.EPriceType.Luby)
        {
            if (Singleton<UserDataMgr>.Instance.m_db.userInfo.luby < m_shopData.Price)
            {
                string text = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_not_luby");
                SingletonUi<GuiMsgBox>.Instance.Open(text, GuiMsgBox.EType.Ok);
                return;
            }
            Singleton<UserDataMgr>.Instance.m_db.userInfo.luby -= m_shopData.Price;
        }
        else
        {
            // Ad purchases return here without granting anything, because the reward is paid in
            // OnUnityAdsFinish after the ad. Reaching the daily limit, or a reward type that is
            // neither gold nor luby, does nothing.
            if (m_shopData.PriceType == TableShop.EPriceType.Ads)
            {
                // 광고 카운트 체크
                if (m_shopData.Type == TableShop.ERewardType.Gold)
                {
                    if (Singleton<UserDataMgr>.Instance.m_db.unityAdsCount >= AppDef.UNITY_ADS_TODAY_SIZE)
                    {
                        return;
                    }

                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        OnUnityAdsFinish();
                    }
                    else
                    {
                        SingletonMono<UnityAdsMgr>.Instance.Show(gameObject, "OnUnityAdsFinish");
                    }
                    return;
                }
                else if (m_shopData.Type == TableShop.ERewardType.Luby)
                {
                    if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount >= AppDef.UNITY_ADS_LUBY_TODAY_SIZE)
                    {
                        return;
                    }

                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        OnUnityAdsFinish();
                    }
                    else
                    {
                        SingletonMono<UnityAdsMgr>.Instance.Show(gameObject, "OnUnityAdsFinish");
                    }
                    return;
                }
                return;
            }
            else if (m_shopData.PriceType == TableShop.EPriceType.Cash)
            {
                // 인앱 상품 구매.
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (AppDef.STORE_TYPE == AppDef.EStore.SAMSUNG || AppDef.STORE_TYPE == AppDef.EStore.AMAZON)
                    {
                        if (!string.IsNullOrEmpty(m_shopData.IapIOS))
                        {
                            SingletonMono<SamsungMgr>.Instance.Purchase(m_shopData.IapIOS);
                        }
                    }
                    else if (AppDef.STORE_TYPE == AppDef.EStore.ONE)
                    {
                        if (!string.IsNullOrEmpty(m_shopData.IapOneStore))
                        {
                            SingletonMono<OneStoreIapManager>.Instance.Purchase(m_shopData.IapOneStore);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(m_shopData.IapAOS))
                        {
                            SingletonMono<SamsungMgr>.Instance.Purchase(m_shopData.IapAOS);
                        }
                    }
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (AppDef.FREE_VERSION)
                    {
                        if (!string.IsNullOrEmpty(m_shopData.IapIOS))
                        {
                            IOSIAPMgr.buyItem(m_shopData.IapIOS);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(m_shopData.IapIOSAdv))
                        {
                            IOSIAPMgr.buyItem(m_shopData.IapIOSAdv);
                        }
                    }
                }
				// 에디터 테스트용
				else if (Application.platform == RuntimePlatform.WindowsEditor)
				{
					// In the Windows editor, Size is parsed as an int and added to luby at once,
					// with the completion message.
					Singleton<UserDataMgr>.Instance.m_db.userInfo.luby += int.Parse(m_shopData.Size);
					SingletonUi<GuiMenu>.Instance.RefreshUserData();

					string title1 = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_iap_complete");
					SingletonUi<GuiMsgBox>.Instance.Open(title1, GuiMsgBox.EType.Ok);
				}
                return;
            }
        }

        // This step is reached after a luby deduction and by any price type other than ads and
        // cash. Gold parses Size as a BigInteger so it can exceed int, and luby parses it as an
        // int. A Size that does not parse throws before any message is shown.
        if (m_shopData.Type == TableShop.ERewardType.Gold)
        {
            Singleton<UserDataMgr>.Instance.Gold += System.Numerics.BigInteger.Parse(m_shopData.Size);
        }
        else if (m_shopData.Type == TableShop.ERewardType.Luby)
        {
            Singleton<UserDataMgr>.Instance.m_db.userInfo.luby += int.Parse(m_shopData.Size);
        }

        string title = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_iap_complete");
        SingletonUi<GuiMsgBox>.Instance.Open(title, GuiMsgBox.EType.Ok);

        SingletonUi<GuiMenu>.Instance.RefreshUserData();
    }

	/// <summary>
	/// Each finished ad counts one use, refreshes the count label, starts the
	/// AppDef.UNITY_ADS_WAIT_TIME cooldown and disables the button at the limit, so Update stops
	/// changing it.
	/// </summary>
	private void OnUnityAdsFinish()
	{
		if (m_shopData.Type == TableShop.ERewardType.Gold)
		{
			Singleton<UserDataMgr>.Instance.m_db.unityAdsCount++;
			string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_ads_count");
			m_labelAdsCount.text = string.Format(str,
				Singleton<UserDataMgr>.Instance.m_db.unityAdsCount, AppDef.UNITY_ADS_TODAY_SIZE);
			Singleton<UserDataMgr>.Instance.m_db.unityAdsRemainTime = AppDef.UNITY_ADS_WAIT_TIME;
			if (Singleton<UserDataMgr>.Instance.m_db.unityAdsCount >= AppDef.UNITY_ADS_TODAY_SIZE)
			{
				BtnBuyEnable(false);
			}

			// 코스튬 파워에 따른 추가 보상
			System.Numerics.BigInteger rewardAdd = Func.GetCostumeRewardAds(m_shopData.Size);
			Singleton<UserDataMgr>.Instance.Gold += (System.Numerics.BigInteger.Parse(m_shopData.Size) + rewardAdd);
		}
		else if (m_shopData.Type == TableShop.ERewardType.Luby)
		{
			Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount++;
			string str = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_ads_count");
			m_labelAdsCount.text = string.Format(str,
				Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount, AppDef.UNITY_ADS_LUBY_TODAY_SIZE);
			Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyRemainTime = AppDef.UNITY_ADS_WAIT_TIME;
			if (Singleton<UserDataMgr>.Instance.m_db.unityAdsLubyCount >= AppDef.UNITY_ADS_LUBY_TODAY_SIZE)
			{
				BtnBuyEnable(false);
			}

			Singleton<UserDataMgr>.Instance.m_db.userInfo.luby += int.Parse(m_shopData.Size);
		}
		SingletonUi<GuiMenu>.Instance.RefreshUserData();

		string title = SingletonMono<TableMgr>.Instance.m_tableText.GetText("shop_ads_complete");
		SingletonUi<GuiMsgBox>.Instance.Open(title, GuiMsgBox.EType.Ok);
	}
}
