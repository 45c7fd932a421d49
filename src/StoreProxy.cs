/*
 * Runs the in-game store screen. It fills supply rows, shows or hides offer objects from the
 * player's saved flags, and turns a numeric purchase id into an action. Ids 1 to 6 start a
 * real-money purchase through AndroidStoreManager, whose success and fail events come back here to
 * grant credits or boosters and show dialogs. Other ids open offers, the rating page, or trade
 * credits for items after a balance check. When the balance is short, ShowInsufficientFunds
 * suggests a credit pack and stores its id in DialogController for NofundsPurchase to replay.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoreProxy : Singleton<StoreProxy> 
{
	
	/// <summary>
	/// The member and its type share a name. Static access such as
	/// AndroidStoreManager.OnIapPurchaseSuccess therefore resolves to the type's event, while
	/// DoPurchase calls go to this instance.
	/// </summary>
	public AndroidStoreManager AndroidStoreManager;
	public IosStoreManager IosStoreManager;
	public UIGrid StoreGrid;
	
	public GameObject CreditsBoosterGO;
	public GameObject PointsBoosterGO;
	public GameObject RateOnStoreGO;
	public GameObject RestoreStoreGO;
	
	public UISprite RateOnStoreSprite;
	
	public GameObject FbConnectGO;
	public GameObject FbShareGO;
	
	/// <summary>
	/// Found by object name in Start. Ids 7, 16 and 17 call into it.
	/// </summary>
	private TapJoyGame _TapJoyGame;
	

	ObscuredInt				PurchaseId;
	
	/// <summary>
	/// Scratch buffer for dialog text; each case overwrites it before use.
	/// </summary>
	private string msgString;
	
	/// <summary>
	/// Only a temporary. The running count lives in ObscuredPrefs under TotalPurchases, so it
	/// persists across sessions.
	/// </summary>
	private int totalPurchases;
	
	void Start ()
	{
		// Start ends with UpdateStoreObjects, so the grid repositions after the rows are
		// initialised.
		_TapJoyGame = GameObject.Find ("TapJoyStore").GetComponent<TapJoyGame>();
	
		// Each supply store row (active or not) gets one supply of the data, in order, then shows it.
		StoreItem[] rows = FindObjectsOfType<StoreItem>(true);
		// The loop stops at the shorter of the two lists. Extra rows stay uninitialised and extra
		// models are not shown.
		for (int i = 0; i < rows.Length && i < Singleton<GlobalController>.Instance.DataContainer.SupplyModels.Count; i++) {
			rows[i].SupplyModel = Singleton<GlobalController>.Instance.DataContainer.SupplyModels[i];
			rows[i].Init();
		}
		UpdateStoreObjects ();
	}
	
	/// <summary>
	/// Only the Android manager's success and fail events are hooked here.
	/// </summary>
	void OnEnable() {
	
		AndroidStoreManager.OnIapPurchaseSuccess += OnIapPurchaseSuccess;
		AndroidStoreManager.OnIapPurchaseFail += OnIapPurchaseFail;

		
	}

	void OnDisable() {
	
		AndroidStoreManager.OnIapPurchaseSuccess -= OnIapPurchaseSuccess;
		AndroidStoreManager.OnIapPurchaseFail -= OnIapPurchaseFail;

		
	}	

	/// <summary>
	/// Recomputes visibility from PlayerConf, then calls Reposition so the grid closes the gaps
	/// left by hidden items.
	/// </summary>
	public void UpdateStoreObjects()
	{
		
		// The connect object is only ever hidden here, once its reward is taken; this method never
		// shows it again.
		if( Singleton<GlobalController>.Instance.PlayerConf.FbConnectReward) {
			FbConnectGO.SetActive(false);
		}
		// The share offer shows only when the share reward is not yet taken, the connect reward is
		// taken, and a login is active.
		if( Singleton<GlobalController>.Instance.PlayerConf.FbShareReward ) {
			FbShareGO.SetActive(false);
		} else if( Singleton<GlobalController>.Instance.PlayerConf.FbConnectReward && FBLogin.IsFbLogged() ) {
			FbShareGO.SetActive(true);
		} else {
			FbShareGO.SetActive(false);
		}
		
		// Like the connect object, the credits booster is only hidden here, once DoubleCredits is
		// owned.
		if( Singleton<GlobalController>.Instance.PlayerConf.DoubleCredits ) {
			CreditsBoosterGO.SetActive(false);
		}

		// The points booster shows only once the stored IapOfferShown flag is true and DoubleScore
		// is not owned.
		bool ShowIapOffer = ObscuredPrefs.GetBool("IapOfferShown",false);	
		
		if( ShowIapOffer && !Singleton<GlobalController>.Instance.PlayerConf.DoubleScore) { 
			PointsBoosterGO.SetActive(true);
		} else {
			PointsBoosterGO.SetActive(false);
		}
		
		if( Singleton<GlobalController>.Instance.PlayerConf.RatingReward) {
			RateOnStoreGO.SetActive(false);
		} else {
			// The sprite is set each time the rating object is shown.
			RateOnStoreSprite.spriteName = "google_play";
			RateOnStoreGO.SetActive(true);
		}
		
		RestoreStoreGO.SetActive(false);
		
		StoreGrid.Reposition();
	}


	public void RestorePurchases()
	{
		IosStoreManager.RestorePurchases();
	}


	/// <summary>
	/// Id map: 1 to 6 buy iap_1 to iap_6, 7 and 16 call showTapjoyOffers, 17 calls showTapjoyVideo,
	/// 8 opens the rating page, and 9 to 15 spend credits. Any other id does nothing.
	/// </summary>
	public void Purchase( int PurchaseId )
	{
		this.PurchaseId = PurchaseId;

		switch( PurchaseId ) {
			case 1:
				// This only starts the purchase. Goods are granted later in OnIapPurchaseSuccess,
				// after the check service and, for iap_1 to iap_4, after consumption.
				AndroidStoreManager.DoPurchase("iap_1");
				break;
			case 2:
				AndroidStoreManager.DoPurchase("iap_2");
				break;
			case 3:
				AndroidStoreManager.DoPurchase("iap_3");
				break;
			case 4:
				AndroidStoreManager.DoPurchase("iap_4");
			break;
			case 5:
 				AndroidStoreManager.DoPurchase("iap_5");
			break;
			case 6:
 				AndroidStoreManager.DoPurchase("iap_6");
			break;
			
			case 7:
				_TapJoyGame.showTapjoyOffers();
				break;
				
			case 8:
				Application.OpenURL("market://details?id=com.example.marsrush");
				// The flag is set at once, so the reward is granted only once and a second tap
				// only opens the page. The 1000 credits and the dialog follow one second later
				// through LeanTween.delayedCall.
				if( !Singleton<GlobalController>.Instance.PlayerConf.RatingReward ) {
					Singleton<GlobalController>.Instance.PlayerConf.RatingReward = true;
					
					LeanTween.delayedCall(1.0f, ()=>{
						Singleton<GlobalController>.Instance.AddCredits( 1000 );
						Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourReward");
						
						msgString = "1000 "; msgString+=LanguageManager.Instance.GetTextValue("Menu.Credits");
						Singleton<DialogController>.Instance.RewardMsg = msgString;
						
						Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
						UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
					} );
					
					// This runs at once, before the delayed reward, so the rating object hides
					// straight away.
					UpdateStoreObjects ();
				}
				break;
			
			case 9:
				// Cases 9 to 15 share one pattern. If credits cover the price, it is deducted and
				// the reward dialog shown; otherwise ShowInsufficientFunds receives the shortfall.
				// For example, 1000 credits with id 9 passes 3600 - 1000 = 2600.
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 3600 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 3600 );
					// The title comes from localisation; only the quantity digits in the message
					// are fixed.
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = "10 "; msgString+=LanguageManager.Instance.GetTextValue("Menu.PowerPack");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "PowerPack";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (3600 - Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
				
			case 10:
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 5000 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 5000 );
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = "5 "; msgString+=LanguageManager.Instance.GetTextValue("Game.ScoreMultiplier");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "igmultiplier";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (5000 - Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
				
			case 11:
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 9000 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 9000 );
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = "10 "; msgString+=LanguageManager.Instance.GetTextValue("Game.ScoreMultiplier");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "igmultiplier";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (9000 - Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
			
			case 12:
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 3000 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 3000 );
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = "5 "; msgString+=LanguageManager.Instance.GetTextValue("Game.ProtectiveShield");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "IgShieldBox";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (3000 -  Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
			
			case 13:
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 5000 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 5000 );
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = "10 "; msgString+=LanguageManager.Instance.GetTextValue("Game.ProtectiveShield");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "IgShieldBox";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (5000 - Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
			
			case 14:
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 5000 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 5000 );
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					
					msgString = "5 "; msgString+=LanguageManager.Instance.GetTextValue("Game.EmpBomb");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "empbomb";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (5000 - Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
				
			case 15:
				if( Singleton<GlobalController>.Instance.PlayerCredits >= 9000 ) {
					Singleton<GlobalController>.Instance.MinusCredits( 9000 );
					Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
					msgString = "10 "; msgString+=LanguageManager.Instance.GetTextValue("Game.EmpBomb");
					Singleton<DialogController>.Instance.RewardMsg = msgString;
					Singleton<DialogController>.Instance.RewardSprite = "empbomb";
					UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				} else {
					ShowInsufficientFunds (9000 - Singleton<GlobalController>.Instance.PlayerCredits);
				}
				break;
			case 16:
				_TapJoyGame.showTapjoyOffers();
				break;
			case 17:
				_TapJoyGame.showTapjoyVideo();
				break;

		}

	}


	/// <summary>
	/// Builds the no-funds dialog. The first line states the shortfall. Then it suggests the
	/// smallest pack larger than the shortfall and stores that pack's quantity, price and id in
	/// DialogController for NofundsPurchase.
	/// </summary>
	public static void ShowInsufficientFunds( int dif )
	{
		string msgString = LanguageManager.Instance.GetTextValue("Store.YouNeed");
		// N0 groups thousands by the current culture, so 2600 becomes "2,600" in an English
		// culture.
		msgString += " "+dif.ToString( "N0" )+" ";
		msgString += LanguageManager.Instance.GetTextValue("Store.MoreCredits");

		Singleton<DialogController>.Instance.NofundsMsg = msgString;
	
		msgString = LanguageManager.Instance.GetTextValue("Store.DoYouWantPack");
		
		// The thresholds match the pack sizes: below 10000 suggests iap_1, below 24000 iap_2,
		// below 48000 iap_3 and below 128000 iap_4. With a non-negative balance, Purchase passes
		// at most 9000, so its calls land in this first branch.
		if( dif < 10000 ) 
		{
			msgString += " 10,000 "; msgString += LanguageManager.Instance.GetTextValue("Store.CreditsAsk");
			Singleton<DialogController>.Instance.NofundsQuantity = "10.000";
			Singleton<DialogController>.Instance.IapCall = 1;
			
			// The loaded store price is preferred. The fixed string is shown when prices have not
			// loaded or the SKU is absent.
			if( AndroidStoreManager.storePrices.ContainsKey( "iap_1" ) ) 
			{
				Singleton<DialogController>.Instance.NofundsPrice = AndroidStoreManager.storePrices[ "iap_1" ];
			} else {
				Singleton<DialogController>.Instance.NofundsPrice = "0.99";
			}
		}
		else if( dif < 24000 ) 
		{
			msgString += " 24,000 "; msgString += LanguageManager.Instance.GetTextValue("Store.CreditsAsk");
			Singleton<DialogController>.Instance.NofundsQuantity = "24.000";
			Singleton<DialogController>.Instance.IapCall = 2;
			

			if( AndroidStoreManager.storePrices.ContainsKey( "iap_2" ) ) 
			{
				Singleton<DialogController>.Instance.NofundsPrice = AndroidStoreManager.storePrices[ "iap_2" ];
			} else {
				Singleton<DialogController>.Instance.NofundsPrice = "1.99";
			}
		}
		else if( dif < 48000 ) 
		{
			msgString += " 48,000 "; msgString += LanguageManager.Instance.GetTextValue("Store.CreditsAsk");
			Singleton<DialogController>.Instance.NofundsQuantity = "48.000";
			Singleton<DialogController>.Instance.IapCall = 3;
			
			if( AndroidStoreManager.storePrices.ContainsKey( "iap_3" ) ) 
			{
				Singleton<DialogController>.Instance.NofundsPrice = AndroidStoreManager.storePrices[ "iap_3" ];
			} else {
				Singleton<DialogController>.Instance.NofundsPrice = "2.99";
			}
		}
		else if( dif < 128000 ) 
		{
			msgString += " 128,000 "; msgString += LanguageManager.Instance.GetTextValue("Store.CreditsAsk");
			Singleton<DialogController>.Instance.NofundsQuantity = "128.000";
			Singleton<DialogController>.Instance.IapCall = 4;
			
			if( AndroidStoreManager.storePrices.ContainsKey( "iap_4" ) ) 
			{
				Singleton<DialogController>.Instance.NofundsPrice = AndroidStoreManager.storePrices[ "iap_4" ];
			} else {
				Singleton<DialogController>.Instance.NofundsPrice = "5.99";
			}
		}
		
		Singleton<DialogController>.Instance.NofundsSuggest = msgString;
		// NofundsSuggest is assigned just before the dialog opens, so the dialog shows the text
		// built above.
		UIWindow.GetWindow( DialogController.NO_FUNDS_DLG ).Show();
	}
	

	/// <summary>
	/// Grants goods for a verified SKU. The credit packs add 10000, 24000, 48000 and 128000
	/// credits. The boosters set their flag, save, and call UpdateStoreObjects to hide their offer.
	/// Every known SKU also logs an analytics transaction and increments TotalPurchases, and any
	/// other string is ignored.
	/// </summary>
	private void OnIapPurchaseSuccess( string iap )
	{
		switch( iap ) {
			case "iap_1":
				Singleton<GlobalController>.Instance.AddCredits( 10000 );
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				
				msgString = "10,000 "; msgString+=LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				
				Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
				
				UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				
				// The transaction amount is a fixed literal in USD, not the loaded store price.
				Analytics.Transaction( "Small Credits Pack", 0.99m, "USD" );
				
				// The stored count is read, incremented and written back, so a stored 3 becomes 4.
				// The default 0 applies when nothing has been stored yet.
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases",0);
				totalPurchases ++;
				ObscuredPrefs.SetInt("TotalPurchases",totalPurchases);
				
				break;

			case "iap_2":
				Singleton<GlobalController>.Instance.AddCredits( 24000 );
				
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				
				msgString = "24,000 "; 
				msgString+=LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				
				Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
				
				UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				
				Analytics.Transaction( "Medium Credits Pack", 1.99m, "USD" );
				
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases",0);
				totalPurchases ++;
				ObscuredPrefs.SetInt("TotalPurchases",totalPurchases);
								
				break;

			case "iap_3":
				Singleton<GlobalController>.Instance.AddCredits( 48000 );
				
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = "48,000 "; 
				msgString+=LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				
				Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
				
				UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				
				Analytics.Transaction( "Big Credits Pack", 2.99m, "USD" );
				
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases",0);
				totalPurchases ++;
				ObscuredPrefs.SetInt("TotalPurchases",totalPurchases);
								
				break;
			
			case "iap_4":
				Singleton<GlobalController>.Instance.AddCredits( 128000 );
				
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = "128,000 "; 
				msgString+=LanguageManager.Instance.GetTextValue("Menu.Credits");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
			
				Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
				UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
						
				Analytics.Transaction( "Mega Credits Pack", 5.99m, "USD" );
				
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases",0);
				totalPurchases ++;
				ObscuredPrefs.SetInt("TotalPurchases",totalPurchases);
				
				break;

			case "iap_5":
				// AndroidStoreManager may already have set and saved this flag before raising the
				// event; setting it again leaves the same state.
				Singleton<GlobalController>.Instance.PlayerConf.DoubleCredits = true;
				Singleton<GlobalController>.Instance.SaveState();
				
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = LanguageManager.Instance.GetTextValue("Store.CreditsBooster");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "CreditsBonusx2";
				UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				
				UpdateStoreObjects ();
				
				Analytics.Transaction( "Credits Booster", 0.99m, "USD" );
				
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases",0);
				totalPurchases ++;
				ObscuredPrefs.SetInt("TotalPurchases",totalPurchases);
				
				break;

			case "iap_6":
				Singleton<GlobalController>.Instance.PlayerConf.DoubleScore = true;
				Singleton<GlobalController>.Instance.SaveState();
				
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Store.GetYourPurchase");
				msgString = LanguageManager.Instance.GetTextValue("Store.PointsBooster");
				Singleton<DialogController>.Instance.RewardMsg = msgString;
				Singleton<DialogController>.Instance.RewardSprite = "PointsBonusx2";
				UIWindow.GetWindow( DialogController.PURCHASE_EXECUTED_DLG ).Show();
				
				UpdateStoreObjects ();
				
				Analytics.Transaction( "Points Booster", 0.99m, "USD" );
				
				totalPurchases = ObscuredPrefs.GetInt("TotalPurchases",0);
				totalPurchases ++;
				ObscuredPrefs.SetInt("TotalPurchases",totalPurchases);
				
				break;

			default:
				break;
			}
	}
	
	
	/// <summary>
	/// The argument is appended after the fail-code label. Depending on the path it is an SKU, a
	/// response code with message, or a full sentence from AndroidStoreManager.
	/// </summary>
	private void OnIapPurchaseFail( string iap )
	{
		Singleton<DialogController>.Instance.DialogTitle = LanguageManager.Instance.GetTextValue("Menu.GameStore");
		Singleton<DialogController>.Instance.DialogMessage = LanguageManager.Instance.GetTextValue("Menu.PurchaseFail");
		Singleton<DialogController>.Instance.DialogMessage += "\n";
		Singleton<DialogController>.Instance.DialogMessage += LanguageManager.Instance.GetTextValue("Menu.PurchaseFailCode");
		Singleton<DialogController>.Instance.DialogMessage += iap;
		UIWindow.GetWindow( DialogController.GENERAL_DLG ).Show();
	}

	/// <summary>
	/// Shows a pending-purchase notice under the store title, with no SKU in the text.
	/// </summary>
	private void OnIapPurchaseDeffered( string iap )
	{
		Singleton<DialogController>.Instance.DialogTitle = LanguageManager.Instance.GetTextValue("Menu.GameStore");
		Singleton<DialogController>.Instance.DialogMessage = LanguageManager.Instance.GetTextValue("Menu.PurchaseDeffered");
		UIWindow.GetWindow( DialogController.GENERAL_DLG ).Show();
	}
	
	/// <summary>
	/// Replays the pack chosen by ShowInsufficientFunds. IapCall 1 to 4 maps straight to Purchase
	/// cases 1 to 4, which buy iap_1 to iap_4.
	/// </summary>
	public void NofundsPurchase()
	{
		Purchase( Singleton<DialogController>.Instance.IapCall );
	}

}
