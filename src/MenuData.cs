/*
 * Provides display strings and button actions for the main menu. Each string getter returns a
 * fixed placeholder when not in play mode or when no player config is loaded, so it can be read
 * outside a running game. In play mode the getters read credits, score, rank and version from the
 * global controller. Start begins the menu music and applies the saved mute setting.
 * MainMenuAccessed and EndGameShown keep counters in ObscuredPrefs that decide when to show a
 * one-time purchase offer and when to request an ad.
 */
using UnityEngine;
using SmartLocalization;
using DarkTonic.MasterAudio;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuData : MonoBehaviour
{
    public string PlayerCreditsStr
    {
        get 
        {
			if(Application.isPlaying){
				
				if(Singleton<GlobalController>.Instance.PlayerConf != null)
				{
					if(Singleton<GlobalController>.Instance.PlayerCredits == 0)
		            {
		                return "0";
		            } else{
		                return FormatNumber(Singleton<GlobalController>.Instance.PlayerCredits);
		                
		            }
				}
				else
				{
					return "0";
				}
			}
			else
			{
				return "0";
			}                       
        }
    }
	
	public string PlayerScoreStr
    {
        get 
        {
			if(Application.isPlaying)
			{
				if(Singleton<GlobalController>.Instance.PlayerConf != null)
				{
					if(Singleton<GlobalController>.Instance.PlayerConf.GetPlayerScore() == 0)
		            {
		                return "0";
		            } 
					else
					{
		                // Zero is handled above because a format made only of # placeholders
		                // prints nothing for 0. The spaced groups split digits into threes, and
		                // Trim removes leading spaces left by unused groups, so 1234567 becomes "1
		                // 234 567".
		                return Singleton<GlobalController>.Instance.PlayerConf.GetPlayerScore().ToString("### ### ### ###").Trim();
		            }
				}
				else
				{
					return "0";
				}  
			}
			else
			{
				return "0";
			}                          
        }
    }
	
	public string AppVersion
    {
        get 
        {
			if(Application.isPlaying)
			{
				return Singleton<GlobalController>.Instance.DataContainer.Version;                  
			}
			else
			{
				return "0";
			}
        }
    }
	
	public string CurrentRankIcoStr
    {
        get 
        {
			if(Application.isPlaying){
				if(Singleton<GlobalController>.Instance.PlayerConf != null)
				{
					return Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankIco;
				}
				else
				{
					return "rnk_1";
				}
			}
			else
			{
				return "rnk_1";
			}
        }
    }
	
	public string CurrentRankName
    {
        get 
        {
			if(Application.isPlaying){
				if(Singleton<GlobalController>.Instance.PlayerConf != null)
				{
					// The localization key is built from the rank id, so RankId 3 looks up
					// "Rank.Rankname3".
					return LanguageManager.Instance.GetTextValue("Rank.Rankname"+Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankId);
				}
				else
				{
					return "Rank";
				}
			}
			else
			{
				return "Rank";
			}
        }
    }
	
	public string RankBonusNf
    {
        get 
        {
			if(Application.isPlaying){
				if(Singleton<GlobalController>.Instance.PlayerConf != null)
				{
					// A bonus of zero shows nothing; any other value is shown with an "X" prefix,
					// so 2 becomes "X2".
					if(Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankBonus == 0)
		            {
		                return string.Empty;
		            }
		            else
		            {
		                return "X"+Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankBonus;
		            }
				}
				else
				{
					return "X1";
				}
			}
			else
			{
				return "X1";
			}
        }
    }
	
	private string FormatNumber(double value)
	{
        string[] suffixes = new string[] {" k", " m", " b", " t", " q"};
        // Tries the largest suffix first, with k running from 5 down to 1 against 1000^k.
        // suffixes[--k] maps k to index k-1. For 2,500,000, k=2 is the first match (1e6), giving
        // "2.5 m". Values below 1000 fall through to a whole number with group separators.
        for (var k=suffixes.Length; k>0; k--)
        {
			double exponentiation = System.Math.Pow(1000, k);
            if (value >= exponentiation) {
                return (value/exponentiation).ToString("#,##0.0") + suffixes[--k];
            }
        }
        return value.ToString("#,##0");
    }

    public void ShowStore()
    {
        UIWindow.GetWindow(DialogController.STORE_DLG).Show();
    }
	
	public void ShowIgStore()
    {
        UIWindow.GetWindow(DialogController.IG_STORE_DLG).Show();
    }
	
	public void ShowProfile()
    {
        UIWindow.GetWindow(DialogController.PROFILE_DLG).Show();
    }
	
	public void ShowSettings()
    {
        UIWindow.GetWindow(DialogController.OPTIONS_DLG).Show();
    }
	
	void Start()
	{
		MasterAudio.StartPlaylist("MenuBg");
		// The saved mute is applied after the playlist starts, so the menu music begins silenced.
		if(ObscuredPrefs.GetBool("AudioMute", false))
		{
			MasterAudio.MuteEverything();
		}
	}
	
	public void MainMenuAccessed()
	{
		int totalPurchases = ObscuredPrefs.GetInt("TotalPurchases", 0);
		int menuAccesses = ObscuredPrefs.GetInt("MainMenuAccess", 0);
		int skiped = ObscuredPrefs.GetInt("AdsSkipped", 0);
		bool iaptOfferShown = ObscuredPrefs.GetBool("IapOfferShown", false);
		// The visit counter only grows once at least one purchase has been recorded, so the offer
		// below needs both a purchase and more than five counted visits.
		if(totalPurchases > 0)
		{
			menuAccesses ++;
			ObscuredPrefs.SetInt("MainMenuAccess", menuAccesses);
		}
		if(menuAccesses > 5 && !iaptOfferShown)
		{
			// The shown flag is set inside the delayed callback, so the offer counts as shown only
			// once it actually opens 2 s later.
			LeanTween.delayedCall(2f,()=> {
			ObscuredPrefs.SetBool("IapOfferShown", true);
			UIWindow.GetWindow(DialogController.SPECIAL_IAP_OFFER).Show();
			});
		}
		// The count is raised by EndGameShown and is not reset here, so each menu visit at 3 or
		// more requests an ad.
		if(skiped >= 3)
		{
			Singleton<UnityAdsManager>.Instance.ShowAd(1);
		}
	}
	
	public void EndGameShown()
	{
		// Each end-game screen adds one to the skipped-ads count read by MainMenuAccessed.
		int skiped = ObscuredPrefs.GetInt("AdsSkipped", 0);
		ObscuredPrefs.SetInt("AdsSkipped", skiped+1);
	}
}
