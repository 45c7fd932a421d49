/*
 * Drives one in-game supply button. A tap spends one owned unit and adds the supply's effect to
 * the game's active effects for a set time. It also starts a separate cooldown, shown as the
 * foreground sprite's fill amount. LateUpdate moves both timers forward each frame. When the
 * effect timer ends, the effect is removed; if no units remain, the owning manager is asked to
 * destroy this button. Init reads both SupplyModel and SupplyUpgrade, so they must be assigned
 * before it runs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using TMPro;

public class IngameSupply : MonoBehaviour {

	public UISprite BgSprite;
	public UISprite FgSprite;
	
	public TextMeshPro suppliesNr;
	
	public Color InUseColor;
	public Color IdleColor;
	
	public SupplyModel SupplyModel {get;set;}
	public SupplyUpgrade SupplyUpgrade {get;set;}
	
	public IngameSupplyManager IngameSupplyManager {get;set;}
	
	float cReuseTime;
	float cInUseTime;
	float InUseTime;
	
	bool _InUse;
	bool _InReUse;

    private LTDescr leanDesc;
	
	
	public void Init()
	{
		_InUse = false;
		_InReUse = false;
		BgSprite.spriteName = SupplyModel.IconName;
		BgSprite.color = IdleColor;
		FgSprite.spriteName = SupplyModel.IconName;
		FgSprite.fillAmount = 1f;
		FgSprite.gameObject.transform.localScale = Vector3.one;
		// Effect length is the base duration scaled by the upgrade factor: base 10 s with an
		// upgrade of 0.3 gives 10 + 10*0.3 = 13 s.
		InUseTime = SupplyModel.DurationTime + SupplyModel.DurationTime*SupplyUpgrade.DurationTime;
		
		suppliesNr.text = Singleton<GlobalController>.Instance.PlayerConf.GetOwnedSupplies(SupplyModel.Id).ToString();
	}
	
	public void UpdateText()
	{
		suppliesNr.text = Singleton<GlobalController>.Instance.PlayerConf.GetOwnedSupplies(SupplyModel.Id).ToString();
	}
	
	public void UseSupply()
	{
		// Both flags must be clear, so the supply can't be triggered again while its effect runs
		// or while its cooldown is still filling. At least one unit must also be owned.
		if(!_InUse && !_InReUse && Singleton<GlobalController>.Instance.PlayerConf.GetOwnedSupplies(SupplyModel.Id) > 0)
		{
			BgSprite.color = InUseColor;
			_InUse = true;
			// The cooldown starts at the same moment as the effect but runs on its own, counting
			// up from 0 to ReuseTime while the effect timer counts down.
			_InReUse = true;
			cInUseTime = InUseTime;
			cReuseTime = 0.0f;
			Singleton<GlobalController>.Instance.PlayerConf.UseSupply(SupplyModel.Id);
			// The decrement is saved right away, before the effect has finished.
			Singleton<GlobalController>.Instance.SaveState();
			suppliesNr.text = Singleton<GlobalController>.Instance.PlayerConf.GetOwnedSupplies(SupplyModel.Id).ToString();
			FgSprite.fillAmount = 0f;
			
			Singleton<GameController>.Instance.GamePlayEffects.Add(SupplyModel.EffectType);
			if(SupplyModel.SoundUp.Length > 0)
			{
				MasterAudio.PlaySound3DAtTransformAndForget(SupplyModel.SoundUp, Singleton<GameController>.Instance.Player.cTransform);
			}
		}
	}
	
	public void Reset()
	{
		// Stops a running scale-back tween so it no longer animates the sprite after the button is
		// returned to idle.
		if (leanDesc != null) {
			LeanTween.cancel(leanDesc.id);
		}

		_InUse = false;
		_InReUse = false;
		cInUseTime = InUseTime;
		cReuseTime = 0.0f;
		FgSprite.fillAmount = 1f;
		FgSprite.gameObject.transform.localScale = Vector3.one;
		BgSprite.color = IdleColor;
	}
	
	// Update is called once per frame
	void LateUpdate () {
	
		if(_InUse)
		{
			cInUseTime -=Time.deltaTime;
			if(cInUseTime <=0)
			{
				_InUse = false;
				BgSprite.color = IdleColor;
				Singleton<GameController>.Instance.GamePlayEffects.Remove(SupplyModel.EffectType);
				if(SupplyModel.SoundDown.Length > 0)
				{
					MasterAudio.PlaySound3DAtTransformAndForget(SupplyModel.SoundDown, Singleton<GameController>.Instance.Player.cTransform);
				}
				// The button is removed only once the effect has ended, not when the last unit is
				// spent, so the last effect can run to its end.
				if(Singleton<GlobalController>.Instance.PlayerConf.GetOwnedSupplies(SupplyModel.Id) == 0)
				{
					IngameSupplyManager.RemoveSupply(SupplyModel.Id);
				}
			}
		}
		
		if(_InReUse)
		{
			cReuseTime += Time.deltaTime;
			if(cReuseTime >= SupplyModel.ReuseTime)
			{
				_InReUse = false;
				FgSprite.fillAmount = 1f;
				// Pops the icon to 1.5 times size, then tweens it back to 1 over 0.3 s to signal
				// the supply is ready again.
				FgSprite.gameObject.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				leanDesc =  LeanTween.scale(FgSprite.gameObject, Vector3.one, .3f).setOnComplete(()=>{
					FgSprite.gameObject.transform.localScale = Vector3.one;
					leanDesc = null;
				});
			}
			else
			{
				// The fill tracks the cooldown's progress: with ReuseTime 20 and 5 s elapsed, the
				// fill is 0.25.
				FgSprite.fillAmount = cReuseTime/SupplyModel.ReuseTime;
			}	
		}	
	}
}
