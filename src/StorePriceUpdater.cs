/*
 * On each enable, shows the loaded price for androidIap in priceLabel. Until prices load, the
 * label keeps its existing text.
 */
using UnityEngine;

public class StorePriceUpdater : MonoBehaviour  
{
	
	public UILabel priceLabel;
	
	
	public string androidIap = "iap_1";
	public string iosIap = "iap_1";


	void OnEnable()
	{
		if( AndroidStoreManager.storePrices != null && AndroidStoreManager.storePrices.ContainsKey( androidIap ) ) 
		{
			priceLabel.text = AndroidStoreManager.storePrices[ androidIap ];
		}
		
	}
}
