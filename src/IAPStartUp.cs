/*
 * Wraps the OpenIAB billing plugin around a single unlock product. Start maps one SKU to the
 * Google, iOS and WP8 stores, fills the options and calls init, and the object is kept across
 * scene loads so its handlers stay registered. OnEnable subscribes to the OpenIABEventManager
 * events. When billing is supported an inventory query runs, and its result sets
 * SaveStateManager's IsFull flag from owned purchases. A successful purchase, or a restored
 * transaction for this SKU, goes through Purched, which sets IsFull and refreshes whichever screen
 * is loaded. A failed purchase shows the store's error in the GUI popup, and the save state is
 * written on pause and on quit.
 */
using UnityEngine;

public class IAPStartUp : MonoBehaviour {

	public string SKU = "sku_main";

    public void BuyFull()
    {
        // Only starts the store purchase flow. The outcome arrives later through
        // purchaseSucceededEvent or purchaseFailedEvent, not as a return value.
        OnePF.OpenIAB.purchaseProduct(SKU, string.Empty);
    }

	// Use this for initialization
	void Start () {

		// Keeps this object alive across scene changes, so billing callbacks still reach it after
		// the level selector or a game scene loads.
		DontDestroyOnLoad (gameObject);

		OnePF.OpenIAB.enableDebugLogging (true);

		// The same string is used as the internal id and as each store's id, so lookups by SKU are
		// the same on every platform.
		OnePF.OpenIAB.mapSku(SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU);
		OnePF.OpenIAB.mapSku(SKU, OnePF.OpenIAB_iOS.STORE, SKU);
		OnePF.OpenIAB.mapSku(SKU, OnePF.OpenIAB_WP8.STORE, SKU);

		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		/* default is 20 sec */
		OnePF.Options opt = new OnePF.Options();
		opt.checkInventoryTimeoutMs = 20000;

		/* default is 5 sec */
		opt.discoveryTimeoutMs = 10000;

		opt.checkInventory = true;
		opt.verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP;
		opt.prefferedStoreNames = new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE, OnePF.OpenIAB_iOS.STORE};
		opt.availableStoreNames = new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE, OnePF.OpenIAB_iOS.STORE};
		opt.storeKeys = new System.Collections.Generic.Dictionary<string, string> {{ OnePF.OpenIAB_Android.STORE_GOOGLE, key }};
		opt.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;

        // The mappings and options must be complete before this call, because they are passed in
        // here.
        OnePF.OpenIAB.init(opt);
	}

	private void queryInventoryFailedEvent(string error) 
	{
	}

	private void purchaseSucceededEvent(OnePF.Purchase purchase){
			Debug.Log ("purchaseSucceededEvent: " + purchase);
			Purched ();
	}

	private void Purched()
	{
		// The flag is set before the level selector is reloaded below, so the reloaded scene reads
		// the full state.
		SaveStateManager.Instance ().IsFull = true;
		LevelSelectorCamera cam = FindObjectOfType<LevelSelectorCamera> ();
		GameCameraMovement cam2 = FindObjectOfType<GameCameraMovement> ();
        // On the level selector the scene fades and reloads to redraw its locks. In a game scene
        // only the buy button is hidden. When neither camera exists, only the flag changes.
        if (cam != null)
        {
            ScreenTransitionHandler anim = cam.GetComponent<ScreenTransitionHandler>();
            anim.FadeOut("LevelSelector", 0.1f);
        }
        else if (cam2)
        {
            Transform st = FindObjectOfType<GUICallbacks>().transform;

            Utility.RecurseFind("BuyFullButton", st).gameObject.SetActive(false);
        }
	}

	private void purchaseFailedEvent(int errorCode, string errorMessage) {
		Transform canv = FindObjectOfType<GUICallbacks>().transform;
		
		// Hides the loading indicator and reuses the generic popup, putting the store's message
		// into its popup_str label.
		Utility.RecurseFind("Loading", canv).gameObject.SetActive(false);
		Transform popup = Utility.RecurseFind("Popup", canv);
		
		
		Utility.RecurseFind("popup_str", popup).GetComponent<UILabel>().text = errorMessage;
		
		
		popup.gameObject.SetActive(true);

	}

	private void consumePurchaseSucceededEvent(OnePF.Purchase purchase) {
		Debug.Log ("consumePurchaseSucceededEvent: " + purchase);
	}

	private void consumePurchaseFailedEvent(string error) {
		Debug.Log ("consumePurchaseFailedEvent: " + error);
	}

	private void billingSupportedEvent() {
		// Inventory is queried only after billing is confirmed, which is what lets
		// queryInventorySucceededEvent restore the flag on later launches.
		OnePF.OpenIAB.queryInventory();
	}

	private void billingNotSupportedEvent(string error) {
		Debug.Log ("billingNotSupportedEvent:" + error);
	}


	private void queryInventorySucceededEvent(OnePF.Inventory inv) {
		// The flag is recomputed from owned purchases, so it also becomes false when no purchase
		// with this SKU is found.
		SaveStateManager.Instance ().IsFull = inv.GetAllPurchases ().Find (x => x.Sku == SKU) != null;
		Debug.Log("queryInventorySucceededEvent: " + inv.GetAllOwnedSkus ().Count);
	}

	private void restoreTransac(string sku)
	{
		// Restored transactions for any other SKU are ignored.
		if (sku == SKU) {
			Purched ();
		}
	}

	public void RestorePurch() {
		OnePF.OpenIAB.restoreTransactions();
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable stops the static events from calling a
	/// disabled object.
	/// </summary>
	private void OnEnable() {
		// Listen to all events
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.transactionRestoredEvent += restoreTransac;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	private void OnDisable() {
		// Remove all event handlers
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.transactionRestoredEvent -= restoreTransac;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}


	private void OnApplicationQuit()
	{
        SaveStateManager.Instance().Save();

	}

	/// <summary>
	/// Saving on pause as well as on quit covers an app that is closed from the background without
	/// OnApplicationQuit.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
        SaveStateManager.Instance().Save();

	}



}
