/*
 * Handles in-app purchases through the Google Play billing plugin. InitStore runs once: it reads
 * product IDs from the ProductsID XML resource, subscribes to the billing events and initialises
 * billing with a license key. Once billing is supported, Connect queries the inventory, and the
 * first successful inventory answer marks the store connected. A consumable purchase is consumed
 * before it is credited, while the full game is credited directly. Crediting goes through
 * ProductBought, which maps a product ID's position in m_items to a ProductIDs value.
 * m_needRestore tells the inventory callback whether it is answering a user restore or a
 * background sync.
 */
using UnityEngine;
using System.Collections.Generic;


public class StoreManager : Singleton<StoreManager>
{
	/// <summary>
	/// Set true only by a successful inventory answer, and false when billing is unsupported.
	/// </summary>
	bool m_connected = false;
    bool m_initedStore = false;
    /// <summary>
    /// Product IDs in config order; each index is meant to match a ProductIDs value, as
    /// BuyProduct(int) and ProductBought assume.
    /// </summary>
    private string[] m_items;
	
	public enum Store
	{
		ITUNES_FULLHD_IPAD,
		ITUNES_LITE_IPHONE,
		AMAZON_STORE,
		GOOGLE_PLAY_BUILD,
		STORE_MAC,
		NONE,
	}
	Store m_store = Store.NONE;
	
	protected override void Init()
	{
		// Runs once, on first Instance(), and fixes the store to Google Play for every caller of
		// CurrentStore.
		m_store = Store.GOOGLE_PLAY_BUILD;
	}
	
	public void InitStore()
	{
        // Guards against a second call, which would subscribe every billing handler again.
        if (m_initedStore)
        {
            return;
        }
        m_initedStore = true;

		// Requires Config/ProductsID to load as a TextAsset; otherwise configText is null.
		TextAsset configText = Resources.Load("Config/ProductsID") as TextAsset;
        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        xmlDoc.LoadXml(configText.text);

		System.Xml.XmlNode productsBody = xmlDoc["ProductsID"];

		// first child is ITUINES_FULLHD_IPAD, second ITUNES_LITE_IPHONE, third AMAZON_STORE
		System.Xml.XmlNode store = null;
		// Always uses the root's third child node, index 2, whatever m_store is.
		store = productsBody.ChildNodes[2];
		int childCount = store.ChildNodes.Count;

        string[] arr = new string[childCount];
        // copy attributes
        for (int i = 0; i < childCount; i++)
        {
            // Every child must carry an id attribute, or Attributes["id"] is null.
            arr[i] = store.ChildNodes[i].Attributes["id"].Value;
        }

        m_items = arr;

		// Because InitGooglePlayAndroid is marked Conditional, this call is compiled only when
		// GOOGLE_PLAY_BUILD is defined.
		InitGooglePlayAndroid();

        Connect();
	}

	public bool IsConnected()
	{
		return m_connected;
	}
	
	[System.Diagnostics.Conditional("UNITY_IPHONE")]
	void InitIphone()
	{
		
	}
	
	[System.Diagnostics.Conditional("STORE_MAC")]
	void InitMac()
	{
		
	}

	/// <summary>
	/// The Conditional attribute removes calls to this method unless GOOGLE_PLAY_BUILD is defined,
	/// so billing is set up only in such builds.
	/// </summary>
	[System.Diagnostics.Conditional("GOOGLE_PLAY_BUILD")]
	void InitGooglePlayAndroid()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += OnRestoreTransactions;
        GoogleIABManager.queryInventoryFailedEvent += OnRestoreTransactionsFailed;
        GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += OnGooglePlayPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
        
        // Requires a scene object named exactly GooglePlayKeyHolder that has that component;
        // GooglePlayKeyHolder keeps the object alive across loads.
        GameObject googlePlayKeyHolder = GameObject.Find("GooglePlayKeyHolder");
        m_googlePlayID = googlePlayKeyHolder.GetComponent<GooglePlayKeyHolder>().GooglePlayLicenseKey;

		GoogleIAB.init(m_googlePlayID);
	}

	[System.Diagnostics.Conditional("AMAZON_STORE")]
	void InitAmazonAndroid()
	{
	}
	
	/// <summary>
	/// Credits a product only when a current player exists (index 0 or higher), except that the
	/// full game is unlocked even without one. The product is found by its position in m_items; for
	/// example, if sid equals m_items[(int)ProductIDs.MONEY_5000], the player gets 5000 money.
	/// After crediting, it ends the wait, shows a success message, saves the profile and returns.
	/// </summary>
	private void ProductBought(string sid)
	{
		Debug.Log("StoreManager: accepting  product: " + sid);

        if (SingletonGameObject<Profile>.Instance().Players().GetCurrentPlayer() >= 0 || sid == m_items[(int)ProductIDs.FULL_GAME])
		{
			for (int i = 0; i < m_items.Length; ++i)
			{
				if (m_items[i] == sid)
				{
					switch (i)
					{
		                case (int)ProductIDs.MONEY_1000:
		                {
		                    SingletonGameObject<Profile>.Instance().Players().AddMoney(1000);
		                }
		                break;
		                case (int)ProductIDs.MONEY_5000:
		                {
		                    SingletonGameObject<Profile>.Instance().Players().AddMoney(5000);
		                }
		                break;
		                case (int)ProductIDs.SCOOPS_6:
		                {
		                    SingletonGameObject<Profile>.Instance().Players().AddScoops(6);
		                }
		                break;
		                case (int)ProductIDs.FULL_GAME:
		                {
		                    SingletonGameObject<Profile>.Instance().UnlockFullGame();
		                }
		                break;
		                default:
						{
							Debug.Log("StoreManager: Unregistered product id: " +sid );
							// Неопознаная покупка
						}
						break;
					}
		            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
				    
		            if (m_store != Store.AMAZON_STORE)
					{
		                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseSucceeded);
		            }
					else
					{
		                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseSucceededAmazon, sid);
		            }

		            SingletonGameObject<Profile>.Instance().Save();
					return;
				}
			}

			// Reached when sid is not in m_items; outside the Amazon store this shows a failure
			// message.
			Debug.Log("StoreManager: can't find id -- check config --" + sid);
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            if (m_store != Store.AMAZON_STORE)
			{
                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
            }
		}
		else
		{
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            Debug.Log("StoreManager: no player " + sid); 
        }
	}

    /// <summary>
    /// Set by the billing supported and not-supported callbacks; it decides whether Connect queries
    /// or CheckConnected re-inits.
    /// </summary>
    private bool m_billingSupported = false;
    private string m_googlePlayID = string.Empty;
    /// <summary>
    /// The product of the last purchase request, used when Google Play answers that the item is
    /// already owned.
    /// </summary>
    private string m_lastId = string.Empty;

    /// <summary>
    /// Does nothing once connected; otherwise it queries through a method that is compiled only for
    /// GOOGLE_PLAY_BUILD.
    /// </summary>
    public void Connect()
	{
		if (m_connected)
		{
			return;
		}
		
		ConnectGooglePlayAndroid();
	}
	
	[System.Diagnostics.Conditional("UNITY_IPHONE")]
	void ConnectIphone()
	{
	}
	
	[System.Diagnostics.Conditional("STORE_MAC")]
	void ConnectMac()
	{
	}

	[System.Diagnostics.Conditional("GOOGLE_PLAY_BUILD")]
	void ConnectGooglePlayAndroid()
	{
		// Nothing is queried until OnBillingSupported arrives; that callback calls Connect again.
		if (m_billingSupported)
		{
			// Clears the restore flag so that this inventory answer is treated as a background
			// sync.
			m_needRestore = false;
            GoogleIAB.queryInventory(m_items);
		}
		else
		{
            // Дожидаемся OnBillingSupported
		}
	}
	
	[System.Diagnostics.Conditional("AMAZON_STORE")]
	void ConnectAmazonAndroid()
	{
	}

	public bool CheckAvailable()
	{
        return true;
	}

	/// <summary>
	/// Returns true only when already connected. Otherwise it starts a retry and returns false, so
	/// the caller's current request shows a failure. The retry re-initialises billing if it is
	/// unsupported, or runs another inventory query if it is supported.
	/// </summary>
	public bool CheckConnected()
	{
		if (m_connected)
		{
			return true;
		}
		if (!m_billingSupported)
		{
            Debug.Log("Reiniting GoogleIAB");
            GoogleIAB.init(m_googlePlayID);            
		}
        else
		{
            Connect();
		}
        return false;
    }
	
    private bool m_needRestore = false;

    public void RestorePurchases()
	{
        if (!CheckAvailable() || !InternetConnection.Have())
        {
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.failedConection);
            return;
        }
        if (!CheckConnected())
        {
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.failedConection);
            return;
        }

        // Set before the query so that OnRestoreTransactions credits every returned purchase
        // instead of consuming them.
        m_needRestore = true;
        GoogleIAB.queryInventory(m_items);
	}
	
	public void BuyProduct(int id)
	{
        // id is a ProductIDs index into m_items.
        BuyProduct(m_items[id]);   
	}

    /// <summary>
    /// Checks the internet connection, availability and connection in that order; each failure ends
    /// the wait and, except on Amazon for the connection check, shows a message.
    /// </summary>
    private void BuyProduct(string id)
    {
        if (!InternetConnection.Have())
        {
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.failedConection);
            return;
        }
        if (!CheckAvailable())
        {
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
            return;
        }

        if (!CheckConnected())
        {
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            if (m_store != Store.AMAZON_STORE)
            {
                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
            }
            return;
        }
        try
        {
            // Kept for the already-owned case in OnGooglePlayPurchaseFailed.
            m_lastId = id;
            GoogleIAB.purchaseProduct(id);
        }
        catch (System.Exception e)
        {
            Debug.Log("BuyProduct exception: " + e);
            // The failure message is shown 0.3 s later through ScheduleHelper instead of inside
            // the catch.
            SingletonGameObject<ScheduleHelper>.Instance().ScheduleAction(GooglePlayPurchaseException, 0.3f);
        }
    }

    void OnPurchaseFailed(string error)
    {
        SingletonGameObject<SystemMessageManager>.Instance().EndWait();

        if (m_store != Store.AMAZON_STORE)
        {
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
        }
    }

    private void GooglePlayPurchaseException()
    {
        OnPurchaseFailed("GooglePlayPurchaseFailed with exception");
    }


    void OnPurchaseSucceeded(GooglePurchase purchase)
    {
        // Consumables are consumed first and credited in OnConsumePurchaseSucceededEvent; the full
        // game is credited at once.
        if (purchase.productId != m_items[(int)ProductIDs.FULL_GAME])
        {
            GoogleIAB.consumeProduct(purchase.productId);
        }
        else
        {
            ProductBought(purchase.productId);
        }
    }

    ///////////////////////////////////////
    // Callback handling
    ///////////////////////////////////////
    void OnBillingSupported()
    {
        // Billing is ready, so Connect now runs the inventory query.
        Debug.Log("OnBillingSupported");
        m_billingSupported = true;
        Connect();
    }

    void OnBillingNotSupported(string error)
    {
        Debug.Log("OnBillingNotSupported error:" + error);
        m_billingSupported = false;
        m_connected = false;
    }

    void OnRestoreTransactions(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        // Any successful inventory answer marks the store connected.
        m_connected = true;
        // On a user restore, every returned purchase is credited through ProductBought and one
        // overall success message follows; an empty or null list shows a failure.
        if (m_needRestore)
        {
            m_needRestore = false;
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            if (purchases != null)
            {
                if (purchases.Count > 0)
                {
                    foreach (GooglePurchase gPurchase in purchases)
                    {
                        ProductBought(gPurchase.productId);
                    }
                    SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseSucceeded);
                    
                }
                else
                {
                    SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
                }
            }
            else
            {
                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
            }
        }
        else
        {
            // On a background sync, every owned product whose ID lacks fullgame is consumed, and
            // each consumption callback then credits it.
            List<string> idsToUnconsume = new List<string>(5);
            foreach (GooglePurchase pch in purchases)
            {
                // This matches by substring, whereas OnPurchaseSucceeded compares against
                // m_items[FULL_GAME].
                if (!pch.productId.Contains("fullgame"))
                {
                    idsToUnconsume.Add(pch.productId);
                }
            }
            if (idsToUnconsume.Count > 0)
            {
                GoogleIAB.consumeProducts(idsToUnconsume.ToArray());
            }
            else
            {

            }

        }
    }

    void OnRestoreTransactionsFailed(string error)
    {
        Debug.Log("OnRestoreTransactions : FAIL: " + error);
        // A failed inventory query is reported to the user only during a restore.
        if (m_needRestore)
        {
            m_needRestore = false;
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.purchaseFailed);
        }
    }

    void OnConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        // Credits the product only after Google Play confirms the consumption.
        ProductBought(purchase.productId);
    }

    void OnConsumePurchaseFailedEvent(string error)
    {
        OnPurchaseFailed("OnConsumePurchaseFailedEvent: " + error);
    }

    void OnGooglePlayPurchaseFailed(string error)
    {
        Debug.Log("OnGooglePlayPurchaseFailed  Failed Event: " + error);
        // An already-owned answer is treated as a success for m_lastId. A GooglePurchase built
        // from that ID alone goes through OnPurchaseSucceeded, so a consumable is consumed and
        // then credited.
        if (error.Contains("7:Item Already Owned"))
        {
            Dictionary<string, System.Object> hashTable = new Dictionary<string, System.Object>();
            hashTable.Add("productId", m_lastId);

            OnPurchaseSucceeded(new GooglePurchase(hashTable));
        }
        else
        {
            // Other failures only end the wait; no message is shown.
            SingletonGameObject<SystemMessageManager>.Instance().EndWait();
        }
    }

	public StoreManager.Store CurrentStore 
	{
		get {return m_store;}
	}
}
