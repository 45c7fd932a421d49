using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>The menu side: the eight things it does, then the rules they rest on.</summary>
public class MenuTests : SceneTest
{
	static GlobalController Global
	{
		get { return Singleton<GlobalController>.Instance; }
	}

	/// <summary>
	/// Grants credits through GlobalController so a test can afford its next step.
	/// </summary>
	static void Credit(int credits)
	{
		Global.AddCredits(credits);
	}

	/// <summary>
	/// Counts log lines containing the text, for checks that something happened exactly once.
	/// </summary>
	static int Count(string text)
	{
		return StandIn.Log.Count(l => l.Contains(text));
	}

	/// <summary>An object by name ("Name#2" for the second), then a child path under it.</summary>
	static GameObject At(string path)
	{
		// Splits at the first slash only, so the remainder can be a multi-level path for
		// transform.Find. A missing object or child throws here instead of returning null.
		string[] p = path.Split(new char[] { '/' }, 2);
		GameObject go = Play.Commands.Find(p[0], false);
		return p.Length == 1 ? go : go.transform.Find(p[1]).gameObject;
	}

	static string Label(string path)
	{
		return At(path).GetComponent<UILabel>().text;
	}

	static string Text(string path)
	{
		return At(path).GetComponent<TMPro.TextMeshPro>().text;
	}

	/// <summary>
	/// Uses activeSelf, so an object whose own flag is on counts as active even under an inactive
	/// parent.
	/// </summary>
	static bool Active(string path)
	{
		return At(path).activeSelf;
	}

	/// <summary>
	/// Reports each objective's full quantity, which completes the mission.
	/// </summary>
	static void Finish(int missionId)
	{
		foreach (MissionObjective o in Global.GetMissionModel(missionId).MissionObjectives)
			Conf.UpdateMissionObjectiveProgress(missionId, o.MissionObjectiveType, o.Quantity);
	}

	#region What the menu does

	/// <summary>
	/// After a mix of store, profile, mission and social actions, SaveState followed by a restart
	/// must bring every value back. That covers the balance, supplies, the single upgrade levels
	/// worth 0.1 each, the unlocked and selected weapon, mission 2 and rank 2, objective progress
	/// and the one-time reward flags.
	/// </summary>
	[Fact]
	public void ProgressSurvivesARestart()
	{
		Credit(40000);
		Do("tap MenuData ShowIgStore", "tap StoreItem2 PurchaseSupply", "tap StoreItem2 UpgradeSupply",
			"tap MenuData ShowProfile", "tap UIModelsManager UpgradeHeroHp", "tap UIModelsManager ShowNextWeapon",
			"tap UIModelsManager UnlockWeapon", "tap UIModelsManager SelectWeapon", "tap UIModelsManager UpgradeWeaponRange",
			"tap MissionsManager SkipCurrentMission", "tap SocialController FbLoginClick", "tap SocialController ShareMarsRush", "tap StoreProxy Purchase 8", "wait 1.5");
		// Written after the skip, so progress on the mission the skip moved to is checked across
		// the restart too.
		Conf.UpdateMissionObjectiveProgress(2, MissionObjectiveType.Doublekill, 2);
		Global.SaveState();
		int credits = Global.PlayerCredits;

		Start();

		Assert.Equal(credits, Global.PlayerCredits);
		Assert.Equal(1, Conf.GetOwnedSupplies(2));
		Assert.Equal(0.1f, (float)Conf.GetSupplyUpgrade(2).DurationTime, 3);
		Assert.Equal(0.1f, (float)Conf.GetHeroUpgrade(1).Health, 3);
		Assert.True(Conf.IsWeaponUnlocked(2));
		Assert.Equal(2, (int)Conf.SelectedWeapon);
		Assert.Equal(0.1f, (float)Conf.GetWeaponUpgrade(2).Range, 3);
		Assert.Equal(2, Conf.CurrentMissionId);
		Assert.Equal(2, Conf.CurrentRank.RankId);
		Assert.Equal(2, Conf.GetMissionObjectiveProgress(2, 2, MissionObjectiveType.Doublekill).Quantity);
		Assert.True(Conf.FbConnectReward && Conf.FbShareReward && Conf.RatingReward);
		Assert.Equal("Streak", Text("MissionName"));
	}

	/// <summary>
	/// Mission 1 has two objectives: three double kills fill half the bar, and the artifact
	/// completes it.
	/// </summary>
	[Fact]
	public void MissionsShowPaySkipAndAskForFunds()
	{
		Assert.Equal("First Blood", Text("MissionName"));
		Conf.UpdateMissionObjectiveProgress(1, MissionObjectiveType.Doublekill, 3);
		Do("tap GameController BackToMenu");
		Assert.Equal(0.5f, Get<UISprite>("MissionProgress").fillAmount);

		// Completion, applied on the return to the menu, opens the award window, pays 1000 and
		// promotes to Corporal. It also unlocks the rank 2 achievement and moves on to mission 2.
		Conf.UpdateMissionObjectiveProgress(1, MissionObjectiveType.Artifact, 1);
		Do("tap GameController BackToMenu");
		Assert.True(Printed("window " + DialogController.MISSION_AWARD_DLG + " shown"));
		Assert.True(Printed("RewardMsg: Corporal / 1000 Credits"));
		Assert.True(Printed("google play: achievement achievement_rank_2 unlocked"));
		Assert.Equal(1000, Global.PlayerCredits);
		Assert.Equal(2, Conf.CurrentMissionId);
		Assert.Equal("Corporal", Label("RankName"));
		Assert.Equal("Streak", Text("MissionName"));

		Do("tap MissionsManager ShowMissionsTable");
		Assert.True(Active("MissionItem(Clone)#1/Completed") && !Active("MissionItem(Clone)#1/Locked"));
		Assert.True(Active("MissionItem(Clone)#2/Unlocked") && !Active("MissionItem(Clone)#2/Completed"));
		Assert.True(Active("MissionItem(Clone)#3/Locked") && !Active("MissionItem(Clone)#3/Unlocked"));

		// Skipping mission 2 costs 4000, so with 1000 the shortfall is 3000 and the 10,000 pack is
		// suggested. After 3000 more, the skip spends everything, fills the mission, moves to
		// mission 3 and promotes to Sergeant, with no credits in the reward.
		Do("tap MissionItem(Clone)#2 SkipMission");
		Assert.True(Printed("NofundsMsg: You need 3,000 more credits."));
		Assert.True(Printed("NofundsSuggest: Do you want the 10,000 credits pack?"));
		Assert.Equal(2, Conf.CurrentMissionId);

		Credit(3000);
		Do("tap MissionItem(Clone)#2 SkipMission");
		Assert.Equal(0, Global.PlayerCredits);
		Assert.Equal(1f, Conf.GetMissionProgressValue(2));
		Assert.Equal(3, Conf.CurrentMissionId);
		Assert.Equal(3, Conf.CurrentRank.RankId);
		Assert.True(Printed("RewardMsg: Sergeant"));
		Assert.True(Active("MissionItem(Clone)#2/Completed") && Active("MissionItem(Clone)#3/Unlocked"));
		Assert.Equal("Overkill", Text("MissionName"));
	}

	/// <summary>
	/// Overdrive costs 2500 and its first upgrade 200, and an upgrade adds a tenth of the 25 s
	/// base. From 3000, the buy leaves 500 and the upgrade leaves 300, with the next price at 400.
	/// The 400 upgrade is then 100 short and the 2500 buy 2200 short, and neither changes anything.
	/// </summary>
	[Fact]
	public void SupplyStoreSellsAndUpgrades()
	{
		Do("tap MenuData ShowIgStore");
		Assert.Equal("0", Label("StoreItem3/ProductsOwned"));
		Assert.Equal("Overdrive", Label("StoreItem3/ProductName"));
		Assert.Equal("A long power up: half again the weapon damage for longer.", Label("StoreItem3/ProductDesc"));
		Assert.Equal("Duration: 25 s", Label("StoreItem3/EffectDuration"));
		Assert.Equal("2500", Label("StoreItem3/ProductPrice"));
		Assert.Equal("200", Label("StoreItem3/UpgradePrice"));

		Credit(3000);
		Do("tap StoreItem3 PurchaseSupply");
		Assert.Equal("1", Label("StoreItem3/ProductsOwned"));
		Assert.Equal(500, Global.PlayerCredits);

		Do("tap StoreItem3 UpgradeSupply");
		Assert.Equal(300, Global.PlayerCredits);
		Assert.Equal("Duration: 27.5 s", Label("StoreItem3/EffectDuration"));
		Assert.Equal("400", Label("StoreItem3/UpgradePrice"));
		Assert.Equal(0.1f, At("StoreItem3/UpgradeBar").GetComponent<UIProgressBar>().value, 3);

		Do("tap StoreItem3 UpgradeSupply");
		Assert.True(Printed("NofundsMsg: You need 100 more credits."));
		Do("tap StoreItem3 PurchaseSupply");
		Assert.True(Printed("NofundsMsg: You need 2,200 more credits."));
		Assert.Equal(1, Conf.GetOwnedSupplies(3));
		Assert.Equal(300, Global.PlayerCredits);
	}

	[Fact]
	public void CreditStoreRoutesEachPurchase()
	{
		// Only the rating entry shows at first. With no purchase marked paid, pack 3 ends in the
		// error dialog with the store's code.
		Do("wait 0.2", "tap MenuData ShowStore");
		Assert.Equal("0.99 USD", Label("CreditsPack1/Price"));
		Assert.Equal("5.99 USD", Label("CreditsPack4/Price"));
		Assert.True(Active("RateOnStore") && !Active("RestoreStore") && !Active("FbShare") && !Active("PointsBooster"));

		Do("tap StoreProxy Purchase 3", "wait 0.1");
		Assert.True(Printed("DialogMessage: The purchase could not be completed. / Code: 1 Not paid: iap_3"));
		Assert.Equal(0, Global.PlayerCredits);

		// Entry 8 opens the store page and pays its 1000 once, even when tapped twice, and then
		// hides itself.
		Do("tap StoreProxy Purchase 8", "wait 0.5");
		Assert.True(Printed("OpenURL market://"));
		Assert.Equal(0, Global.PlayerCredits);
		Do("wait 0.6", "tap StoreProxy Purchase 8", "wait 1.5");
		Assert.Equal(1000, Global.PlayerCredits);
		Assert.Equal(1, Count("RewardMsg: 1000 Credits"));
		Assert.False(Active("RateOnStore"));

		// Entry 12 is bought with 2000 in-game credits and gives five shields.
		Do("tap StoreProxy Purchase 12");
		Assert.True(Printed("NofundsMsg: You need 2,000 more credits."));
		Credit(2000);
		Do("tap StoreProxy Purchase 12");
		Assert.Equal(0, Global.PlayerCredits);
		Assert.True(Printed("RewardMsg: 5 Protective Shields"));

		// Entries 7 and 16 open the offer wall, and entry 17 opens a video.
		Do("tap StoreProxy Purchase 7", "tap StoreProxy Purchase 16", "tap StoreProxy Purchase 17");
		Assert.Equal(2, Count("tapjoy: offer wall shown"));
		Assert.True(Printed("tapjoy: video shown"));

		Do("tap StoreProxy NofundsPurchase", "wait 0.1");
		Assert.True(Printed("Not paid: iap_1"));

		// The points booster appears once the offer-shown flag is saved and the store objects are
		// refreshed.
		ObscuredPrefs.SetBool("IapOfferShown", true);
		Do("tap StoreProxy UpdateStoreObjects");
		Assert.True(Active("PointsBooster"));
	}

	/// <summary>
	/// Both the store and the check server accept here, so pack 2 pays 24,000 and counts one
	/// purchase. Pack 5 turns on double credits, hides its entry and counts a second purchase.
	/// </summary>
	[Fact]
	public void PaidAndAcceptedPurchasesPay()
	{
		AndroidInAppPurchaseManager.SetPaidForTest(true);
		QBC.API.SetAcceptForTest(true);
		Do("wait 0.2", "tap MenuData ShowStore", "tap StoreProxy Purchase 2", "wait 0.2");
		Assert.Equal(24000, Global.PlayerCredits);
		Assert.True(Printed("RewardMsg: 24,000 Credits"));
		Assert.Equal(1, ObscuredPrefs.GetInt("TotalPurchases", 0));

		Do("tap StoreProxy Purchase 5", "wait 0.2");
		Assert.True(Conf.DoubleCredits);
		Assert.False(Active("CreditsBooster"));
		Assert.Equal(2, ObscuredPrefs.GetInt("TotalPurchases", 0));
	}

	/// <summary>
	/// The profile starts on the Vulcan Rifle, selected and unlocked, with Ranger shown. Reaper
	/// costs 25,000, so 26,000 leaves 1000 after the unlock, and a 500 defence upgrade leaves 500,
	/// with the next price at 1000. The Plasma Gun at 5000 is then 4500 short, and the Solo Gun
	/// power upgrade at 500 takes the balance to 0.
	/// </summary>
	[Fact]
	public void HeroesAndWeaponsUnlockSelectAndUpgrade()
	{
		Conf.SelectedWeapon = 3;
		Conf.UnlockWeapon(3);
		Do("tap MenuData ShowProfile");
		Assert.Equal("Ranger", Label("HeroName"));
		Assert.Equal("Vulcan Rifle", Label("WeaponName"));
		Assert.True(Active("MenuHero1_VulcanRifle") && Active("HeroSelected") && Active("WeaponSelected"));
		Assert.Equal("10% of your hits heal you.", Text("SaDesc"));

		Do("tap UIModelsManager ShowNextHero");
		Assert.Equal("Reaper", Label("HeroName"));
		Assert.True(Active("MenuHero2_VulcanRifle") && !Active("MenuHero1"));
		Assert.True(Active("HeroLocked") && Active("LockedHeroPanel") && !Active("UnlockedHeroPanel"));
		Assert.Equal("25000", Text("HeroUnlockPrice"));
		Do("tap UIModelsManager UnlockHero");
		Assert.True(Printed("NofundsMsg: You need 25,000 more credits."));

		Credit(26000);
		Do("tap UIModelsManager UnlockHero");
		Assert.True(Conf.IsHeroUnlocked(2) && Active("SelectHeroButton") && !Active("HeroLocked"));
		Do("tap UIModelsManager SelectHero");
		Assert.Equal(2, (int)Conf.SelectedHero);
		Assert.True(Active("HeroSelected") && !Active("SelectHeroButton"));

		Assert.Equal("500", Text("UpgradeDefPrice"));
		Do("tap UIModelsManager UpgradeHeroDef");
		Assert.Equal(500, Global.PlayerCredits);
		Assert.Equal("1000", Text("UpgradeDefPrice"));
		Assert.Equal(0.55f, Get<UIProgressBar>("DefStats").value, 3);

		Do("tap UIModelsManager ShowPrevWeapon");
		Assert.Equal("Plasma Gun", Label("WeaponName"));
		Assert.True(Active("WeaponLocked") && Active("LockedWeaponPanel"));
		Assert.Equal("5000", Text("WeaponUnlockPrice"));
		Do("tap UIModelsManager UnlockWeapon");
		Assert.True(Printed("NofundsMsg: You need 4,500 more credits."));
		Do("tap UIModelsManager ShowPrevWeapon");
		Assert.Equal("Solo Gun", Label("WeaponName"));
		Do("tap UIModelsManager UpgradeWeaponPower", "tap UIModelsManager SelectWeapon");
		Assert.Equal(0, Global.PlayerCredits);
		Assert.Equal(1, (int)Conf.SelectedWeapon);
		Assert.Equal(0.22f, Get<UIProgressBar>("PowerStats").value, 3);
		Assert.Equal("1000", Text("UpgradePowerPrice"));
	}

	/// <summary>
	/// The menu and in-game mute toggles mirror each other. High quality enables fog and FxPro,
	/// while medium enables fog only. Both the quality choice and the mute survive a restart.
	/// </summary>
	[Fact]
	public void SettingsMuteAndQualityAreKept()
	{
		DynamicFogAndMist.DynamicFog fog = Get<DynamicFogAndMist.DynamicFog>("GameCamera");
		FxPro fx = Get<FxPro>("GameCamera");
		Assert.True(Get<UIToggle>("LowQ").value);
		Assert.False(fog.enabled || fx.enabled);

		Do("set MAudio true");
		Assert.True(Printed("audio muted"));
		Assert.True(Get<UIToggle>("IgMAudio").value);
		Do("set IgMAudio false");
		Assert.True(Printed("audio unmuted"));
		Assert.False(Get<UIToggle>("MAudio").value);

		Do("set HighQ true");
		Assert.True(fog.enabled && fx.enabled);
		Do("set IgMediumQ true");
		Assert.True(fog.enabled && !fx.enabled);
		Do("set MAudio true");

		Start();
		Assert.True(Get<UIToggle>("MAudio").value && Get<UIToggle>("IgMAudio").value);
		Assert.True(Printed("audio muted"));
		Assert.True(Get<UIToggle>("MediumQ").value && Get<UIToggle>("IgMediumQ").value && !Get<UIToggle>("LowQ").value);
		Assert.True(Get<DynamicFogAndMist.DynamicFog>("GameCamera").enabled);
		Assert.False(Get<FxPro>("GameCamera").enabled);
	}

	[Fact]
	public void MenuDataShowsProgressAndOpensWindows()
	{
		// 1,500,000 shows as 1.5 m and the score is grouped with spaces. One rank up gives
		// Corporal, sprite rnk_2 and an X2 bonus.
		Credit(1500000);
		Conf.AddPlayerScore(1234567);
		Conf.IncreasePlayerRank();
		Do("wait 0.1");
		Assert.Equal("1.5 m", Label("Credits"));
		Assert.Equal("1 234 567", Label("Score"));
		Assert.Equal("1.0.0", Label("Version"));
		Assert.Equal("Corporal", Label("RankName"));
		Assert.Equal("rnk_2", Get<UISprite>("RankIco").spriteName);
		Assert.Equal("X2", Label("RankBonus"));

		Do("tap MenuData ShowStore", "tap MenuData ShowIgStore", "tap MenuData ShowProfile", "tap MenuData ShowSettings");
		// Each Show call activates its own window: 9 is the store, 11 the in-game store, 7 the
		// profile and 2 the settings.
		Assert.True(Active("Window9") && Active("Window11") && Active("Window7") && Active("Window2"));

		// No ad appears before the third round; after three returns the skipped count is 3 and the
		// ad has been shown.
		for (int run = 1; run <= 3; run++)
		{
			Assert.False(Printed("ad shown"));
			Do("tap GameController StartGame", "wait 0.5", "tap GameController BackToMenu");
		}
		Assert.Equal(3, ObscuredPrefs.GetInt("AdsSkipped", 0));
		Assert.True(Printed("ad shown: zone 1"));
	}

	[Fact]
	public void SocialSignInsPayAndListScores()
	{
		// Facebook login pays 5000 and swaps the connect button for invites and high scores.
		Do("tap SocialController FbLoginClick");
		Assert.Equal(5000, Global.PlayerCredits);
		Assert.True(Printed("RewardMsg: 5000 Credits"));
		Assert.False(Active("FbConnectButton"));
		Assert.True(Active("FbInviteFriends") && Active("HighScoresActive"));

		Conf.AddPlayerScore(4200);
		Do("tap SocialController PostScore 4200", "tap SocialController UpdateFbRanks");
		Assert.True(Printed("facebook score posted: 4200"));
		Assert.Equal("4200", Label("HighScores/RankItem(Clone)/Score"));
		Assert.Equal("Player", Label("TopRuns/RankItem(Clone)/Name"));
		Assert.Equal("4200", Label("TopRuns/RankItem(Clone)/Score"));
		// A friend's picture that comes after the rows are drawn goes to that friend's row alone.
		SocialController social = Singleton<SocialController>.Instance;
		social.Scores.Add(new System.Collections.Generic.Dictionary<string, object> { { "score", 100L }, { "user", new System.Collections.Generic.Dictionary<string, object> { { "id", "friend" }, { "name", "Friend" } } } });
		social.RedrawFbUI();
		Texture picture = new Texture2D(1, 1);
		social.FriendImages["friend"] = picture;
		social.UpdateFbAvatars("friend");
		// The player's 4200 row comes first and the friend's 100 row second, hence false and then
		// true.
		Assert.Equal(new[] { false, true }, social.HighScoresHolder.transform.Cast<Transform>().Select(row => row.GetComponent<RankItemUI>().Avatar.mainTexture == picture));

		Do("tap StoreProxy UpdateStoreObjects", "tap MenuData ShowStore");
		Assert.True(Active("FbShare"));
		// Sharing pays 1000 once, making 6000. Two Twitter rank posts pay 1000 only once, making
		// 7000, and the score post adds 300, making 7300.
		Do("tap SocialController ShareMarsRush");
		Assert.Equal(6000, Global.PlayerCredits);
		Assert.False(Active("FbShare"));

		Global.tmpBestScore = 4200;
		Do("tap SocialController ShareTwitterAchievement", "tap SocialController ShareTwitterAchievement");
		Assert.True(Printed("twitter post: I was promoted to Private rank!"));
		Assert.Equal(7000, Global.PlayerCredits);
		Do("tap SocialController ShareTwitterScore");
		Assert.True(Printed("twitter post: I just scored 4200 points"));
		Assert.Equal(7300, Global.PlayerCredits);

		// A player with no Game Center score yet still gets the board's scores loaded at sign-in.
		Assert.True(Printed("Game Center: Scores loaded"));
		// Submitting 900 and reconnecting makes 900 the first loaded Game Center score.
		Do("tap IosGame SubmitScore 900", "tap IosGame SubmitAchievement ios_rank_2", "tap IosGame Connect", "wait 0.1");
		Assert.True(Printed("game center: achievement ios_rank_2 completed"));
		Assert.Equal(900, Get<IosGame>("IosGame").IOSScores[0].LongScore);

		// Twenty more posts and submissions on top of the earlier one give 21 of each, yet both
		// lists hold 20.
		for (int i = 1; i < 21; i++)
			Do("tap SocialController PostScore " + i, "tap IosGame SubmitScore " + i);
		Do("tap IosGame Connect");
		Assert.Equal(20, Get<IosGame>("IosGame").IOSScores.Count);
		Assert.Equal(20, Get<UIGrid>("TopRuns").transform.childCount);
	}

	#endregion

	#region The rules they rest on

	/// <summary>
	/// Prices are (level + 1) × 200 for supply 1 and (level + 1) × 500 for hero health. Ten levels
	/// therefore cost 200 × 55 = 11,000 and 500 × 55 = 27,500, exactly the credit granted. At level
	/// ten the buttons hide, the prices go blank and the bars fill.
	/// </summary>
	[Fact]
	public void UpgradePricesRiseByLevelAndStopAtFull()
	{
		Credit(11000 + 27500);
		Do("tap MenuData ShowIgStore", "tap MenuData ShowProfile");
		for (int level = 0; level < 10; level++)
		{
			Assert.Equal(((level + 1) * 200).ToString(), Label("StoreItem1/UpgradePrice"));
			Assert.Equal(((level + 1) * 500).ToString(), Text("UpgradeHpPrice"));
			Do("tap StoreItem1 UpgradeSupply", "tap UIModelsManager UpgradeHeroHp");
		}
		Assert.Equal(0, Global.PlayerCredits);
		Assert.False(Active("StoreItem1/UpgradeButton") || Active("UpgradeHpButton"));
		Assert.Equal("", Label("StoreItem1/UpgradePrice"));
		Assert.Equal("", Text("UpgradeHpPrice"));
		Assert.Equal(1f, At("StoreItem1/UpgradeBar").GetComponent<UIProgressBar>().value);
		Assert.Equal(1f, Get<UIProgressBar>("UpgradeHpBar").value);
		Assert.Equal("Duration: 20 s", Label("StoreItem1/EffectDuration"));
		Assert.Equal(1f, Get<UIProgressBar>("HpStats").value, 3);
	}

	[Fact]
	public void NoFundsSuggestsThePackThatCoversTheShortfall()
	{
		DialogController dialogs = Get<DialogController>("DialogController");
		// Being exactly 10,000 short already suggests the 24,000 pack (IapCall 2), not the 10,000
		// one. Reaper's 25,000 shortfall suggests 48,000 (IapCall 3), and 50,000 short suggests
		// 128,000 at 5.99 USD. The quantity string groups with a dot, unlike the comma in the
		// message.
		Do("wait 0.2", "tap MenuData ShowProfile", "tap UIModelsManager ShowNextWeapon", "tap UIModelsManager ShowNextWeapon", "tap UIModelsManager UnlockWeapon");
		Assert.True(Printed("NofundsMsg: You need 10,000 more credits."));
		Assert.True(Printed("NofundsSuggest: Do you want the 24,000 credits pack?"));
		Assert.Equal(2, dialogs.IapCall);

		Do("tap UIModelsManager ShowNextHero", "tap UIModelsManager UnlockHero");
		Assert.Equal("48.000", dialogs.NofundsQuantity);
		Assert.Equal(3, dialogs.IapCall);

		for (int i = 0; i < 5; i++)
			Do("tap UIModelsManager ShowNextWeapon");
		Do("tap UIModelsManager UnlockWeapon");
		Assert.True(Printed("NofundsMsg: You need 50,000 more credits."));
		Assert.Equal("128.000", dialogs.NofundsQuantity);
		Assert.Equal("5.99 USD", dialogs.NofundsPrice);

		// The suggested pack, iap_4, is the one requested, and an unpaid purchase changes neither
		// the balance nor the weapon.
		Do("tap StoreProxy NofundsPurchase", "wait 0.1");
		Assert.True(Printed("Not paid: iap_4"));
		Assert.Equal(0, Global.PlayerCredits);
		Assert.False(Conf.IsWeaponUnlocked(8));
	}

	/// <summary>
	/// The store marks the purchase paid but the check server refuses it. The result is an error
	/// dialog with the product code, no credits and no purchase counted.
	/// </summary>
	[Fact]
	public void CheckServerRefusalPaysNothing()
	{
		AndroidInAppPurchaseManager.SetPaidForTest(true);
		Do("wait 0.2", "tap StoreProxy Purchase 1", "wait 0.2");
		Assert.True(Printed("DialogMessage: The purchase could not be completed. / Code: iap_1"));
		Assert.Equal(0, Global.PlayerCredits);
		Assert.Equal(0, ObscuredPrefs.GetInt("TotalPurchases", 0));
	}

	[Fact]
	public void OneTimeRewardsStayPaidAfterARestart()
	{
		// Login pays 5000, sharing 1000 and rating 1000, making 7000. After a restart the same
		// taps pay nothing, show no reward and leave their entries hidden.
		Do("tap SocialController FbLoginClick", "tap SocialController ShareMarsRush", "tap StoreProxy Purchase 8", "wait 1.5");
		Assert.Equal(7000, Global.PlayerCredits);

		Start();
		Do("tap SocialController FbLoginClick", "tap SocialController ShareMarsRush", "tap StoreProxy Purchase 8", "wait 1.5");
		Assert.Equal(7000, Global.PlayerCredits);
		Assert.Equal(0, Count("RewardMsg"));
		Assert.False(Active("FbConnect") || Active("FbShare") || Active("RateOnStore"));
	}

	/// <summary>
	/// A mission finished before a restart is awarded on the next start and not on the one after.
	/// Its 1000 and its promotion apply once.
	/// </summary>
	[Fact]
	public void AMissionFinishedBeforeARestartPaysOnce()
	{
		Finish(1);
		Global.SaveState();
		Start();
		Assert.True(Printed("window " + DialogController.MISSION_AWARD_DLG + " shown"));
		Start();
		Assert.False(Printed("window " + DialogController.MISSION_AWARD_DLG + " shown"));
		Assert.Equal(1000, Global.PlayerCredits);
		Assert.Equal(2, Conf.CurrentMissionId);
		Assert.Equal(2, Conf.CurrentRank.RankId);
	}

	[Fact]
	public void SkipListsEachObjectiveOnce()
	{
		// Reading an objective with no progress returns 0 without adding a record, so only the
		// double-kill record exists.
		Conf.UpdateMissionObjectiveProgress(1, MissionObjectiveType.Doublekill, 2);
		Assert.Equal(0, Conf.GetMissionObjectiveProgress(1, 2, MissionObjectiveType.Artifact).Quantity);
		Assert.Single(Conf.GetMissionProgress(1).ObjectivesProgress);

		// The skips cost 2000 and 4000. After them and a restart, each mission holds one record
		// per objective at its full quantity, with no duplicate for the double kills counted
		// earlier.
		Credit(2000 + 4000);
		Do("tap MissionsManager SkipCurrentMission", "tap MissionsManager SkipCurrentMission");
		Start();
		foreach (int mission in new int[] { 1, 2 })
		{
			var records = Conf.GetMissionProgress(mission).ObjectivesProgress;
			Assert.Equal(new int[] { 1, 2 }, records.Select(o => o.ObjectiveId).OrderBy(i => i));
			Assert.All(records, o => Assert.Equal(Global.GetMissionObjective(mission, o.ObjectiveId).Quantity, o.Quantity));
		}
		Assert.Equal(0, Global.PlayerCredits);
		Assert.Equal(3, Conf.CurrentMissionId);
	}

	/// <summary>
	/// Mission 5 has four objectives, each worth a quarter. Twelve double kills are capped at the
	/// needed 10. Triple kills add up across calls: 4 falls short and one more reaches the target.
	/// An unknown mission reads 0.
	/// </summary>
	[Fact]
	public void MissionProgressIsTheShareOfObjectivesReached()
	{
		Assert.Equal(0f, Conf.GetMissionProgressValue(5));
		Conf.UpdateMissionObjectiveProgress(5, MissionObjectiveType.Doublekill, 12);
		Assert.Equal(10, Conf.GetMissionObjectiveProgress(5, 1, MissionObjectiveType.Doublekill).Quantity);
		Assert.Equal(0.25f, Conf.GetMissionProgressValue(5));
		Conf.UpdateMissionObjectiveProgress(5, MissionObjectiveType.Tripplekill, 4);
		Assert.Equal(0.25f, Conf.GetMissionProgressValue(5));
		Conf.UpdateMissionObjectiveProgress(5, MissionObjectiveType.Tripplekill, 1);
		Assert.Equal(0.5f, Conf.GetMissionProgressValue(5));
		Assert.Equal(0f, Conf.GetMissionProgressValue(99));
	}

	[Fact]
	public void LastMissionHidesTheHolderAndRankStopsAtTheTop()
	{
		// Four increases take the rank from 1 to 5, so finishing mission 5 promotes to Major, rank
		// 6, and pays 10,000. With no mission after it, the holder hides. Rank 6 is the top:
		// another increase keeps it and unlocks the achievement no second time.
		Conf.CurrentMissionId = 5;
		for (int i = 0; i < 4; i++)
			Conf.IncreasePlayerRank();
		Finish(5);
		Do("tap GameController BackToMenu");
		Assert.True(Printed("RewardMsg: Major / 10000 Credits"));
		Assert.Equal(6, Conf.CurrentRank.RankId);
		Assert.False(Active("MissionHolder"));

		Conf.IncreasePlayerRank();
		Assert.Equal(6, Conf.CurrentRank.RankId);
		Assert.Equal(1, Count("achievement_rank_6"));
	}

	[Fact]
	public void NumbersAreShortenedAndGrouped()
	{
		// Credits under 1000 are shown whole. From 1000 up they get one decimal and k, m or b:
		// 1000 gives 1.0 k, 1,234,567 gives 1.2 m and 2,000,000,000 gives 2.0 b. Scores are
		// grouped by threes with spaces instead.
		MenuData menu = Get<MenuData>("MenuData");
		Assert.Equal("0", menu.PlayerCreditsStr);
		Credit(999);
		Assert.Equal("999", menu.PlayerCreditsStr);
		Credit(1);
		Assert.Equal("1.0 k", menu.PlayerCreditsStr);
		Credit(1233567);
		Assert.Equal("1.2 m", menu.PlayerCreditsStr);
		Credit(2000000000 - 1234567);
		Assert.Equal("2.0 b", menu.PlayerCreditsStr);
		Assert.Equal("0", menu.PlayerScoreStr);
		Conf.AddPlayerScore(1234);
		Assert.Equal("1 234", menu.PlayerScoreStr);
	}

	[Fact]
	public void OfferAfterTheSixthPayingVisitOnceAndAdsOnEveryVisit()
	{
		// Seven visits without purchases, then five with one, show no offer. The sixth paying
		// visit opens it as window 10, which is not there at 1.9 s but is by 2.1 s. A further
		// visit does not show it again.
		for (int i = 0; i < 7; i++)
			Do("tap MenuData MainMenuAccessed");
		ObscuredPrefs.SetInt("TotalPurchases", 1);
		for (int i = 0; i < 5; i++)
			Do("tap MenuData MainMenuAccessed");
		Do("wait 3");
		Assert.False(Printed("window " + DialogController.SPECIAL_IAP_OFFER + " shown"));

		Do("tap MenuData MainMenuAccessed", "wait 1.9");
		Assert.False(Printed("window " + DialogController.SPECIAL_IAP_OFFER + " shown"));
		Do("wait 0.2");
		Assert.True(Active("Window10"));
		Do("tap MenuData MainMenuAccessed", "wait 3");
		Assert.Equal(1, Count("window " + DialogController.SPECIAL_IAP_OFFER + " shown"));

		// Two end games and then a visit give no ad. After a third end game, each of the next two
		// visits shows one.
		Do("tap MenuData EndGameShown", "tap MenuData EndGameShown", "tap MenuData MainMenuAccessed");
		Assert.False(Printed("ad shown"));
		Do("tap MenuData EndGameShown", "tap MenuData MainMenuAccessed", "tap MenuData MainMenuAccessed");
		Assert.Equal(2, Count("ad shown: zone 1"));
	}

	[Fact]
	public void ScorePostsGoToFacebookOnlyWhenTheBestBeatsIt()
	{
		// Facebook gets a score only when it beats the stored best, so 300 after 500 is not posted
		// and FbScore stays 500. Google Play receives both, listed best first.
		Do("tap SocialController FbLoginClick");
		Conf.AddPlayerScore(500);
		Do("tap SocialController PostScore 500");
		Conf.AddPlayerScore(300);
		Do("tap SocialController PostScore 300");
		Assert.Equal(1, Count("facebook score posted"));
		Assert.Equal(500, (int)Conf.FbScore);
		Assert.Equal(new long[] { 500, 300 }, Get<GoogleGame>("GoogleGame").GoogleScores.Select(s => s.LongScore));
	}

	#endregion
}
