using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;


public class OpenIABHandler : MonoSingleton<OpenIABHandler>
{
        private List<OnePF.SkuDetails> detailList;

		public bool _isInitialized { get; private set; }

		private void OnEnable()
		{
            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
			OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
			OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
			OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;

		}

		private void OnDisable()
		{
            OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
			OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
			OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
            OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
		}
		
		private void Start()
		{
            DontDestroyOnLoad(gameObject);
            string store = "";

			#if UNITY_ANDROID
            store += OpenIAB_Android.STORE_GOOGLE;
    		#elif UNITY_IOS
            store += OpenIAB_iOS.STORE;
		    #elif UNITY_EDITOR
            store += OpenIAB_Android.STORE_GOOGLE;
		    #endif

            OpenIAB.mapSku("mf_giftbag_1", store, "mf_giftbag_1");
			OpenIAB.mapSku("mf_giftbag_2", store, "mf_giftbag_2");
			OpenIAB.mapSku("mf_giftbag_3", store, "mf_giftbag_3");
            OpenIAB.mapSku("mf_giftbag4", store, "mf_giftbag4");
			OpenIAB.mapSku("mf_giftbag5", store, "mf_giftbag5");

			OpenIAB.mapSku("mf_diamond_item1", store, "mf_diamond_item1");
			OpenIAB.mapSku("mf_diamond_item2", store, "mf_diamond_item2");
			OpenIAB.mapSku("mf_diamond_item3", store, "mf_diamond_item3");
			OpenIAB.mapSku("mf_diamond_item4", store, "mf_diamond_item4");
            
            OpenIAB.mapSku("pm_cloud_server", store, "pm_cloud_server");

            initOpenIAB();
        }

        void initOpenIAB()
        {
	        Options options = new Options();
	        //milliseconds
	        options.checkInventoryTimeoutMs = 20000;
	        //The connection timeout for checking availability, in milliseconds.
	        options.discoveryTimeoutMs = 10000;
	        //if true, items will be checked on init. Default is false
	        options.checkInventory = false;
	        //default is VERIFY_EVERYTHING
            options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

			options.prefferedStoreNames = new string[] {OpenIAB_Android.STORE_GOOGLE};
			options.availableStoreNames = new string[] {OpenIAB_Android.STORE_GOOGLE};
			options.storeKeys = new Dictionary<string, string>{
				{OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY"}};
			
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			
			OpenIAB.init(options);
        }
		
		public void PurchaseProduct(string SKU)
		{
            Debug.Log("SKU = " + SKU);
			if (_isInitialized) { 
				Debug.Log("Initialized");
				OpenIAB.purchaseProduct(SKU,string.Empty);
			} else {
				Debug.Log("not _Initialized");
				initOpenIAB();
			}
		}
		
		public void RestorePurchase()
		{
			if (_isInitialized) {
				OpenIAB.restoreTransactions();
			} else {
				initOpenIAB();
			}
		}

		private void billingSupportedEvent()
		{
			_isInitialized = true;
			Debug.Log("billingSupportedEvent");
		}

		public void QueryInventory()
        {
            OpenIAB.queryInventory();
        }

        public List<SkuDetails> GetDetails()
        { 
            return detailList;
        }

		private void EndSuccess(List<SkuDetails> list)
		{
            Debug.Log("Buying Success");
            list = detailList;
		}

		private void billingNotSupportedEvent(string error)
		{
			Debug.Log("billingNotSupportedEvent: " + error);
        }

        private void queryInventorySucceededEvent(Inventory inventory)
		{
			Debug.Log("queryInventorySucceededEvent: " + inventory);
			
			if (inventory != null)
			{
				Debug.Log("queryInventorySucceededEvent: " + inventory.ToString());
				
				List<Purchase> purchases = inventory.GetAllPurchases();
                
				for (int i = 0; i < purchases.Count; i++)
				{
		            OpenIAB.consumeProduct(purchases[i]);
					Debug.Log("*********=" + purchases[i]);
				}

				detailList = inventory.GetAllAvailableSkus();
                if (Panel_Mall.Instance != null)
                {
                    Panel_Mall.Instance.QuerySuccess(detailList);
                }

			}
		}
		
		private void queryInventoryFailedEvent(string error)
		{
			Debug.Log("queryInventoryFailedEvent: " + error);
		}

		private void purchaseSucceededEvent(Purchase purchase)
		{
			Debug.Log("purchaseSucceededEvent: " + purchase);

            OpenIAB.consumeProduct(purchase);
            string productId = purchase.Sku;
            Debug.Log("productId: " + productId);


            switch (productId) {
            	case "mf_giftbag5":
                    Panel_Mall.Instance.AddItem(4100);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_giftbag4":
                    Panel_Mall.Instance.AddItem(3074);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_giftbag_3":
                    Panel_Mall.Instance.AddItem(3075);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_giftbag_2":
                    Panel_Mall.Instance.AddItem(3076);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_giftbag_1":
                    Panel_Mall.Instance.AddItem(3077);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_diamond_item1":
                    Panel_Mall.Instance.AddItem(3078);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_diamond_item2":
                    Panel_Mall.Instance.AddItem(3079);
                    DataManager.I.currData.recharged = true;
            		break;
            	case "mf_diamond_item3":
                    Panel_Mall.Instance.AddItem(3080);
                    DataManager.I.currData.recharged = true;
            		break;
           	    case "mf_diamond_item4":
                    GiftScript.gift1001 = true;
            		break;
                case "pm_cloud_server":
                    UISingleton<Panel_DataOpt>.Instance.CloudPurchaseSuccess();
                    break;
            	default:
            		break;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Start")
            {
                Action failFuc = () =>
                {
                    if (Panel_Mall.Instance != null)
                    {
                        Panel_Mall.Instance.CloseMask();
                    }
                };
                DataManager.I.TrySaveGameData(failFuc);
            }
        }

		private void purchaseFailedEvent(int errorCode, string errorMessage)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Start")
            {
                if (GameObject.Find("pnl_activities") != null)
                {
                    GameObject.Find("pnl_activities").GetComponent<GiftScript>().FailToBuy(errorMessage);
                }
                if (Panel_Mall.Instance != null)
                {
                    Panel_Mall.Instance.FailToBuy(errorMessage);
                }
            }
            else
            {
                GameUIControl.Instance.ShowTips(false,string.Empty);
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2157") + errorMessage, null);
            }
		}
		
		private void consumePurchaseSucceededEvent(Purchase purchase)
		{
			Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		}
		
		private void consumePurchaseFailedEvent(string error)
		{
			Debug.Log("consumePurchaseFailedEvent: " + error);
		}

		private void restoreFailedEvent(string error)
		{
			Debug.Log("restoreFailedEvent: " + error);
		}
		
		private void restoreSucceededEvent()
		{
			Debug.Log("restoreSucceededEvent");
		}

        private void transactionRestoredEvent(string sku)
		{
			Debug.Log("transactionRestoredEvent: " + sku);
		}
}
