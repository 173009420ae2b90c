/*
 * Acts as the Unity IAP store listener for crystal packs. StoreInitializing registers six
 * consumable products and starts initialization. OnInitialized keeps the controller and fills
 * PlayerStat.marketItemList from the store's products. BuyCrystals logs analytics and starts a
 * purchase, so it needs initialization to have succeeded first. ProcessPurchase sends Google Play
 * receipts to the game server through SocketScript, requests fresh player stats and always reports
 * the purchase as complete to the store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace UnityIAP
{
	public class IAP : IStoreListener
	{
	    /// <summary>
	    /// Null until OnInitialized runs; Initialized() reports exactly that.
	    /// </summary>
	    private IStoreController storeController;                          
		private IExtensionProvider storeExtension;

        /// <summary>
        /// True only when running on Android; it gates the server-side receipt check.
        /// </summary>
        private bool m_IsGooglePlayStoreSelected;
        private bool m_IsAppleStoreSelected;
        private CrossPlatformValidator validator;

		#region "SETUP"

		public IAP()
		{

		}
		/// <summary>
		/// Adds one MarketItem per store product, keyed by storeSpecificId rather than the short
		/// product id.
		/// </summary>
		void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			storeController = controller;
			storeExtension = extensions;

            foreach (Product product in storeController.products.all)
            {
                if (GUIManager.testVersion)
                {
                    Debug.Log("id1 : " + product.definition.id);
                    Debug.Log("id2 : " + product.definition.storeSpecificId);
                    Debug.Log("title: " + product.metadata.localizedTitle);
                    Debug.Log("price: " + product.metadata.localizedPriceString);
                }
                Singleton<PlayerStat>.Instance.marketItemList.Add(new MarketItem(product.definition.storeSpecificId, product.metadata.localizedTitle, product.metadata.localizedPriceString, product.metadata.localizedPrice));
            }
		}

		void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogWarning("OnInitializeFailed: " + error);
		}

		void IStoreListener.OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			Debug.LogWarning("OnPurchaseFailed: " + p);
		}

		/// <summary>
		/// Returning Complete on every path, including parse failures and products without a
		/// receipt, tells Unity IAP the purchase is finished and it will not be redelivered.
		/// </summary>
		PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
		{
			if (e.purchasedProduct.hasReceipt) {
				bool valid = true;

				if (GUIManager.testVersion) {
					Debug.Log ("receipt: " + e.purchasedProduct.receipt);
					Debug.Log ("metadata: " + e.purchasedProduct.metadata.localizedTitle + "; price: " + e.purchasedProduct.metadata.localizedPriceString + "; " + e.purchasedProduct.metadata.localizedDescription);
					Debug.Log ("definition id: " + e.purchasedProduct.definition.id + "; " + e.purchasedProduct.definition.storeSpecificId);
				}
				try {
					// Unity IAP receipts are JSON with a Payload field; on Google Play that
					// payload is itself a JSON string carrying json and signature.
					var dict = MiniJSON.Json.Deserialize (e.purchasedProduct.receipt) as Dictionary<string, object>;
                    if (dict.ContainsKey("Payload")) {
                        if (GUIManager.testVersion) {
                            Debug.Log("Payload key check");
                        }
                        if (m_IsGooglePlayStoreSelected) {
                            var dict_payload = MiniJSON.Json.Deserialize((string)dict ["Payload"]) as Dictionary<string, object> ;
                            if (GUIManager.testVersion) {
                                Debug.Log("Payload parse");
                            }
                            object _paymentGooglReceipt;
                            object _paymentGoogleSignatureString;
                            if (dict_payload.TryGetValue("json", out _paymentGooglReceipt) && 
                                dict_payload.TryGetValue("signature", out _paymentGoogleSignatureString)) {
                                if (GUIManager.testVersion) {
                                    Debug.Log("json and signature derive");
                                    Debug.Log("signature: " + _paymentGoogleSignatureString);
                                    Debug.Log("json: " + _paymentGooglReceipt);
                                }
                                var dict_json = MiniJSON.Json.Deserialize ((string)_paymentGooglReceipt) as Dictionary<string, object> ;
                                // The product id from Google's purchase JSON is used only as the
                                // analytics label.
                                string productId = (string) dict_json ["productId"];

                                // The callback is set before the request so the server reply finds
                                // it. Status 1 refreshes stats and logs a success, and any other
                                // status logs a fake purchase; it then clears itself so it runs
                                // once.
                                Singleton<SocketScript>.Instance.OnCheckAndroidPurchase = delegate(int status) {
                                    //status return code
                                    //1 - purchase Succeed
                                    if (GUIManager.testVersion) {
                                        Debug.Log("OnCheckAndroidPurchase -> " + status);
                                        Debug.Log ("Product Id: " + productId);
                                    }
                                    switch (status) {
                                    case 1:
                                        Singleton<SocketScript>.Instance.GetPlayerStats();
                                        if (Singleton<GUIManager>.Instance.analyticsObj != null) {
                                            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").
                                                SetEventAction("purchase Succeed") .SetEventLabel (productId) );
                                        }
                                        break;
                                    default:
                                        if (Singleton<GUIManager>.Instance.analyticsObj != null) {
                                            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").
                                                SetEventAction("purchase Fake") .SetEventLabel (productId) );
                                        }
                                        break;
                                    }
                                    Singleton<SocketScript>.Instance.OnCheckAndroidPurchase = null;
                                };
                                // Sends the raw purchase JSON and signature strings unchanged for
                                // checking.
                                Singleton<SocketScript>.Instance.CheckAndroidPurchase ((string)_paymentGooglReceipt, (string)_paymentGoogleSignatureString);
                            }
                        }
					}
				} catch (Exception ex) {
					// Any parsing error is logged and reported to Crashlytics, and the purchase is
					// still completed.
					Debug.LogException (ex);
                    Fabric.Crashlytics.Crashlytics.RecordCustomException(
                        "PurchaseProccess",
                        ex.Message,
                        ex.StackTrace
                    );
					return PurchaseProcessingResult.Complete;
				}

                // Runs right after parsing without waiting for the server reply; on other
                // platforms this is the only stats refresh.
                Singleton<SocketScript>.Instance.GetPlayerStats();
			}

			return PurchaseProcessingResult.Complete;
		}

		public void StoreInitializing()
		{
			var module = StandardPurchasingModule.Instance();
            //Create product to sell
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

			// Evaluated at initialization, so the Android receipt path depends on
			// StoreInitializing having run.
			m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android;

			// Each product maps its short id to one store-specific id shared by Google Play and
			// the App Store.
			builder.AddProduct("crystals_100", ProductType.Consumable, new IDs(){
				{ "ru.norlezo.mineworld.crystal.100", GooglePlay.Name, AppleAppStore.Name }
			});
			builder.AddProduct("crystals_300", ProductType.Consumable, new IDs(){
				{ "ru.norlezo.mineworld.crystal.300", GooglePlay.Name, AppleAppStore.Name }
			});
			builder.AddProduct("crystals_1000", ProductType.Consumable, new IDs(){
				{ "ru.norlezo.mineworld.crystal.1000", GooglePlay.Name, AppleAppStore.Name }
			});
			builder.AddProduct("crystals_2000", ProductType.Consumable, new IDs(){
				{ "ru.norlezo.mineworld.crystal.2000", GooglePlay.Name, AppleAppStore.Name }
			});
			builder.AddProduct("crystals_5000", ProductType.Consumable, new IDs(){
				{ "ru.norlezo.mineworld.crystal.5000", GooglePlay.Name, AppleAppStore.Name }
			});
			builder.AddProduct("crystals_10000", ProductType.Consumable, new IDs(){
				{ "ru.norlezo.mineworld.crystal.10000", GooglePlay.Name, AppleAppStore.Name }
			});

			// File a request for store purchase listening
			// Plugin will call interface callbacks(OnInitialized/ProcessPurchase/OnInitializeFailed)
			UnityPurchasing.Initialize(this, builder);
		}

        public bool Initialized()
        {
            return storeController != null;
        }

		#endregion "SETUP"

		#region "PURCHASING" 

		/// <summary>
		/// Logs the screen and a purchase-start event when analytics exist, then starts the
		/// purchase; the outcome arrives in ProcessPurchase or OnPurchaseFailed, and
		/// storeController is null before initialization.
		/// </summary>
		public void BuyCrystals(string productId)
		{
            if (Singleton<GUIManager>.Instance.analyticsObj != null) {
                Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buycrystals");
                Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").
                    SetEventAction("purchase Start") .SetEventLabel (productId) );
            }
			storeController.InitiatePurchase(productId);
		}
		#endregion "PURCHASING"
	}
}
