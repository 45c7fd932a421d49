/*
 * Shows one supply in the store: owned count, localized name and description, upgraded effect
 * duration and price. It lets the player buy a unit, or buy a duration upgrade, with credits. Init
 * loads the supply's upgrade record and fills the labels. After that, each re-enable refreshes
 * them, since counts and credits can change while the panel is hidden. SupplyModel must be set
 * before Init.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoreItem : MonoBehaviour
{
    [Header("Store Item")]																							
	public UILabel ProductsOwned;																					
	public UILabel ProductName;																						
	public UILabel ProductDesc;																						
	public UILabel EffectDuration;
	public UILabel ProductPrice;
	public UISprite ProductIcon;																					
	
	[Space(5)]
	[Header("Store Item Upgrade")]																					
	public UILabel coinsTxt;																						
	public UIProgressBar progresssBar;																				
	public GameObject upgradeButton;																				
	
	private SupplyUpgrade SupplyUpgrade;
	
	public SupplyModel SupplyModel {get;set;}
	private bool _isInit;
	
	private void OnEnable()																							
	{
		// The guard stops a re-enable that happens before Init from reading an unset model and
		// upgrade.
		if(_isInit)
		{
			UpdateData();
		}
	}
	
	public void Init()
	{
		SupplyUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetSupplyUpgrade(SupplyModel.Id);
		UpdateData();
		_isInit = true;   
	}
	
	public void UpgradeSupply()
	{
		// Cost grows in steps of 200 with the upgrade level: factor 0 costs 200, and 0.3 costs
		// round(4)*200 = 800.
		int upgradeCost = Mathf.RoundToInt(SupplyUpgrade.DurationTime*10+1)*200;
		if(Singleton<GlobalController>.Instance.PlayerCredits >= upgradeCost)
		{
			// Each upgrade adds 10% of the base duration.
			SupplyUpgrade.DurationTime += .1f;
			Singleton<GlobalController>.Instance.PlayerConf.UpdateSupplyUpgrade(SupplyUpgrade);
			Singleton<GlobalController>.Instance.MinusCredits(upgradeCost);
			UpdateData();
		}
		else
		{
			// The dialog gets the shortfall between the cost and the player's credits.
			StoreProxy.ShowInsufficientFunds(upgradeCost - Singleton<GlobalController>.Instance.PlayerConf.Credits);
		}
	}
	
	public void PurchaseSupply()
	{
		if(Singleton<GlobalController>.Instance.PlayerCredits >= SupplyModel.Price)
		{
			Singleton<GlobalController>.Instance.PlayerConf.AddSupply(SupplyModel.Id, 1);
			Singleton<GlobalController>.Instance.MinusCredits(SupplyModel.Price);
			UpdateData();
		}
		else
		{
			StoreProxy.ShowInsufficientFunds(SupplyModel.Price - Singleton<GlobalController>.Instance.PlayerConf.Credits);
		}
	}
	
	private void UpdateData()
	{
		ProductsOwned.text = Singleton<GlobalController>.Instance.PlayerConf.GetOwnedSupplies(SupplyModel.Id).ToString();
		ProductName.text = LanguageManager.Instance.GetTextValue("IGStore.SupplyName"+SupplyModel.Id);
		ProductDesc.text = LanguageManager.Instance.GetTextValue("IGStore.SupplyDesc"+SupplyModel.Id);
		// Same duration formula the in-game button uses, so the store shows the time a use will
		// actually last.
		float duration = SupplyModel.DurationTime + SupplyModel.DurationTime * SupplyUpgrade.DurationTime;
		EffectDuration.text = LanguageManager.Instance.GetTextValue("IGStore.Duration") + duration.ToString() + LanguageManager.Instance.GetTextValue("IGStore.Sec");
		ProductPrice.text = SupplyModel.Price.ToString();
		ProductIcon.spriteName = SupplyModel.IconName;
		
		UpdateSupplyUpgrade();
	}
	
	private void UpdateSupplyUpgrade()
	{
		// The upgrade caps at a factor of 1.0, which doubles the base duration. The bar shows the
		// factor directly on its 0 to 1 scale.
		if(SupplyUpgrade.DurationTime >= 1.0f)
		{
			upgradeButton.SetActive(false);
			progresssBar.value = 1f;
			coinsTxt.text = string.Empty; 
		}
		else
		{
			upgradeButton.SetActive(true);
			progresssBar.value = SupplyUpgrade.DurationTime;
			// Same cost formula as UpgradeSupply; the two must stay in step or the shown price
			// won't match the charge.
			coinsTxt.text = (Mathf.RoundToInt(SupplyUpgrade.DurationTime*10+1)*200).ToString();	
		}
	}
}
