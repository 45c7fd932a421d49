/*
 * Keeps a grid of in-game supply buttons in step with the player's owned supplies, stored by
 * supply id. Init empties the grid and builds a button for each owned entry with a positive
 * quantity. AddSupply refreshes an existing button or adds a new one, and runs a full Init if none
 * has happened yet. RemoveSupply is called back by a button whose stock ran out and whose effect
 * has ended.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class IngameSupplyManager : Singleton<IngameSupplyManager> {
	
	public UIGrid IngameSuppliesGrid;
	public GameObject IngameSupplyPrefab;
	
	Dictionary<int, IngameSupply> IngameSupplies;
	bool _isInited;

	public void Init()
	{
		List<GameObject> childs = new List<GameObject>();
		IngameSupplies = new Dictionary<int, IngameSupply>();
		
		foreach (Transform child in IngameSuppliesGrid.transform){
        	childs.Add(child.gameObject);
    	}
		if(childs.Count > 0)
		{
			// Each old child is detached from the grid before it is destroyed, so the grid's later
			// Reposition lays out only the new buttons.
			for(int i = childs.Count-1; i>=0; i--)
			{
				childs[i].transform.parent =null;
				NGUITools.Destroy(childs[i].gameObject);
			}
		}
		childs.Clear();
		
		for(int i = 0; i < Singleton<GlobalController>.Instance.PlayerConf.OwnedSupplies.Count; i++)
		{
			if(Singleton<GlobalController>.Instance.PlayerConf.OwnedSupplies[i].Quantity > 0)
			{
				GameObject go = NGUITools.AddChild(IngameSuppliesGrid.gameObject, IngameSupplyPrefab);
				IngameSupply item = go.GetComponent<IngameSupply>();
				item.SupplyModel = Singleton<GlobalController>.Instance.GetSupplyModel(Singleton<GlobalController>.Instance.PlayerConf.OwnedSupplies[i].SupplyId);
				item.SupplyUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetSupplyUpgrade(Singleton<GlobalController>.Instance.PlayerConf.OwnedSupplies[i].SupplyId);
				item.IngameSupplyManager = this;
				// Each SupplyId may appear only once in OwnedSupplies, because Dictionary.Add
				// throws on a repeated key.
				IngameSupplies.Add(Singleton<GlobalController>.Instance.PlayerConf.OwnedSupplies[i].SupplyId,item);
				// Init is called last because it reads the model and upgrade assigned just above.
				item.Init();
			}
		}
		// Layout is done once, after all buttons exist.
		IngameSuppliesGrid.Reposition();
		_isInited = true;
	}
	
	public void RemoveSupply(int supplyId)
	{
		
		// An id with no button is ignored.
		if(IngameSupplies.ContainsKey(supplyId))
		{
			NGUITools.Destroy(IngameSupplies[supplyId].gameObject);
			IngameSupplies.Remove(supplyId);
			IngameSuppliesGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Returns every button to idle and clears its timers. Owned quantities and the game's effect
	/// list are left untouched. Before the first Init, the dictionary is null and nothing happens.
	/// </summary>
	public void Reset()
	{
		if(IngameSupplies != null)
		{
			foreach(KeyValuePair<int,IngameSupply> item in IngameSupplies)
			{
				item.Value.Reset();
			}
		}
	}
	
	public void AddSupply(int supplyId)
	{
		bool hasSupply = false;
		
		// Before the first Init, the whole grid is built from the player's config instead. That
		// build picks up this supply if its stored quantity is positive.
		if(_isInited)
		{
			if(IngameSupplies.ContainsKey(supplyId))
			{
				// The button already exists, so only its count label needs refreshing.
				IngameSupplies[supplyId].UpdateText();
				hasSupply = true;
			}
			
			if(!hasSupply)	
			{
				GameObject go = NGUITools.AddChild(IngameSuppliesGrid.gameObject, IngameSupplyPrefab);
				IngameSupply item = go.GetComponent<IngameSupply>();
				item.SupplyModel = Singleton<GlobalController>.Instance.GetSupplyModel(supplyId);
				item.SupplyUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetSupplyUpgrade(supplyId);
				item.IngameSupplyManager = this;
				IngameSupplies.Add(supplyId,item);
				item.Init();
				IngameSuppliesGrid.Reposition();
			}
		}
		else
		{
			Init();
		}
	}
}
