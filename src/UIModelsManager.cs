/*
 * Drives a hero and weapon selection screen. It keeps a 1-based hero id and weapon id, shows only
 * the matching hero model and weapon object, and mirrors player state from the GlobalController
 * singleton's PlayerConf into panels, buttons and stat bars. ResetHeroesView must run first,
 * because it loads the saved selections and the upgrade records that the browse, unlock, select
 * and upgrade handlers read. Every handler that changes player state saves it and then redraws
 * through UpdateHeroStats or UpdateWeaponStats. Upgrades cost credits that grow with the current
 * upgrade level.
 */
using System;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;

public class UIModelsManager : MonoBehaviour {
    /// <summary>
    /// One entry per hero, indexed by hero id minus one; each entry's Weapons array is likewise
    /// indexed by weapon id minus one.
    /// </summary>
    public HeroModel[] HeroModel;

    public GameObject IsSelectedBtn;
    public GameObject IsLockedBtn;
    public GameObject IsSelectableBtn;
    public GameObject LockedHeroPanel;
    public GameObject UnlockedHeroPanel;

    /// <summary>
    /// Hero whose model is on display; it stays null until ResetHeroesView runs, and while it is
    /// null HasNextWeaponToShow reports false.
    /// </summary>
    private HeroModel selectedModel;
    /// <summary>
    /// Upgrade record of the displayed hero, fetched from PlayerConf and handed back through
    /// PlayerConf.UpdateHeroUpgrade after each purchase.
    /// </summary>
    private HeroUpgrade selectedHeroUpgrade;

    public HeroUpgradeUI upgradeHP;
    public HeroUpgradeUI upgradeDef;
    public WeaponStatsUI playerHpStats;
    public WeaponStatsUI playerDefStats;
    public TextMeshPro heroUnlockPrice;

    [Header("Heroes")]
    public int selectedHeroId = 1;

    [Space(5)]
    [Header("Hero SA")]
    public TextMeshPro SaTitle;
    public TextMeshPro SaDesc;
    public UISprite SaIco;

    [Space(5)]
    [Header("Weapons")]
    public int selectedWeaponId = 1;

    public GameObject IsWSelectedBtn;
    public GameObject IsWLockedBtn;
    public GameObject IsWSelectableBtn;
    public GameObject LockedWeaponPanel;
    public GameObject UnlockedWeaponPanel;
    public HeroUpgradeUI upgradeWeaponPower;
    public HeroUpgradeUI upgradeWeaponRange;
    public WeaponStatsUI weaponPowerStats;
    public WeaponStatsUI weaponRangeStats;
    public TextMeshPro weaponUnlockPrice;

    /// <summary>
    /// Upgrade record of the displayed weapon; it is looked up by weapon id alone, independent of
    /// the hero.
    /// </summary>
    private WeaponUpgrade selectedWeaponUpgrade;

    /// <summary>
    /// Outside play mode, this getter and the ones after it return fixed values and never touch
    /// GlobalController, so they can be read in the editor.
    /// </summary>
    public string HeroName {
        get {
            if (Application.isPlaying)
                return Singleton<GlobalController>.Instance.GetHeroName(selectedHeroId);
            else
                return "None";
        }
    }

    /// <summary>
    /// Keeps selectedHeroId within 1..HeroModel.Length: with 4 heroes, id 4 returns false, so
    /// ShowNextHero never indexes past HeroModel[3].
    /// </summary>
    public bool HasNextHeroToShow {
        get {
            if (Application.isPlaying)
                return selectedHeroId < HeroModel.Length;
            else
                return true;
        }
    }

    /// <summary>
    /// Ids start at 1, so stepping back stops at hero 1.
    /// </summary>
    public bool HasPrevHeroToShow {
        get {
            if (Application.isPlaying)
                return selectedHeroId > 1;
            else
                return true;
        }
    }

    /// <summary>
    /// True only for an unlocked hero that differs from the saved selection, so the select button
    /// hides both for locked heroes and for the one already chosen.
    /// </summary>
    public bool CanHeroBeSelected {
        get {
            if (Application.isPlaying)
                return Singleton<GlobalController>.Instance.PlayerConf.IsHeroUnlocked(selectedHeroId) && Singleton<GlobalController>.Instance.PlayerConf.SelectedHero != selectedHeroId;
            else
                return false;
        }
    }

    public bool IsHeroSelected {
        get {
            if (Application.isPlaying)
                return Singleton<GlobalController>.Instance.PlayerConf.SelectedHero == selectedHeroId;
            else
                return true;
        }
    }

    public bool IsHeroLocked {
        get {
            if (Application.isPlaying)
                return !Singleton<GlobalController>.Instance.PlayerConf.IsHeroUnlocked(selectedHeroId);
            else
                return false;
        }
    }

    public string WeaponName {
        get {
            if (Application.isPlaying)
                return Singleton<GlobalController>.Instance.GetWeaponName(selectedWeaponId);
            else
                return "None";
        }
    }

    /// <summary>
    /// The upper bound comes from the displayed hero's own Weapons array, so it can differ from
    /// hero to hero.
    /// </summary>
    public bool HasNextWeaponToShow {
        get {
            if (Application.isPlaying) {
                if (selectedModel != null)
                    return selectedWeaponId < selectedModel.Weapons.Length;
                else
                    return false;
            } else
                return true;
        }
    }

    public bool HasPrevWeaponToShow {
        get {
            if (Application.isPlaying)
                return selectedWeaponId > 1;
            else
                return true;
        }
    }

    public bool CanWeaponBeSelected {
        get {
            if (Application.isPlaying)
                return Singleton<GlobalController>.Instance.PlayerConf.IsWeaponUnlocked(selectedWeaponId) && Singleton<GlobalController>.Instance.PlayerConf.SelectedWeapon != selectedWeaponId;
            else
                return false;
        }
    }

    public bool IsWeaponSelected {
        get {
            if (Application.isPlaying)
                return Singleton<GlobalController>.Instance.PlayerConf.SelectedWeapon == selectedWeaponId;
            else
                return true;
        }
    }

    public bool IsWeaponLocked {
        get {
            if (Application.isPlaying)
                return !Singleton<GlobalController>.Instance.PlayerConf.IsWeaponUnlocked(selectedWeaponId);
            else
                return false;
        }
    }

    /// <summary>
    /// Entry point for the screen: hides every model, restores the saved hero and weapon, loads
    /// their upgrade records, and activates only the chosen hero model and weapon before drawing
    /// both stat panels.
    /// </summary>
    public void ResetHeroesView() {
        ResetModels();

        this.selectedHeroId = Singleton<GlobalController>.Instance.PlayerConf.SelectedHero;
        this.selectedWeaponId = Singleton<GlobalController>.Instance.PlayerConf.SelectedWeapon;

        this.selectedHeroUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetHeroUpgrade(selectedHeroId);
        this.selectedWeaponUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetWeaponUpgrade(selectedWeaponId);

        // Ids are 1-based, so hero 1 maps to HeroModel[0].
        this.selectedModel = this.HeroModel[selectedHeroId - 1];

        this.selectedModel.Weapons[this.selectedWeaponId - 1].SetActive(true);
        this.selectedModel.Model.SetActive(true);

        UpdateHeroStats();
        UpdateWeaponStats();
    }

    /// <summary>
    /// Browsing keeps selectedWeaponId and shows that weapon index on the new hero; the weapon
    /// upgrade record and the weapon panel are not refreshed here.
    /// </summary>
    public void ShowNextHero() {
        if(HasNextHeroToShow) {
            ResetModels();
            this.selectedHeroId++;
            this.selectedModel = this.HeroModel[selectedHeroId - 1];
            this.selectedModel.Weapons[this.selectedWeaponId-1].SetActive(true);
            this.selectedModel.Model.SetActive(true);
            this.selectedHeroUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetHeroUpgrade(selectedHeroId);

            UpdateHeroStats();
        }
    }

    public void ShowPrevHero() {
        if (HasPrevHeroToShow) {
            ResetModels();
            this.selectedHeroId--;
            this.selectedModel = this.HeroModel[selectedHeroId - 1];
            this.selectedModel.Weapons[this.selectedWeaponId-1].SetActive(true);
            this.selectedModel.Model.SetActive(true);
            this.selectedHeroUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetHeroUpgrade(selectedHeroId);

            UpdateHeroStats();
        }
    }

    public void UnlockHero() {

        // The price check and the shortfall both read PlayerConf.Credits.
        if (Singleton<GlobalController>.Instance.PlayerConf.Credits >= Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).UnlockPrice) {
            Singleton<GlobalController>.Instance.MinusCredits(Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).UnlockPrice);
            Singleton<GlobalController>.Instance.PlayerConf.UnlockHero(selectedHeroId);
            // Credits are deducted and the hero unlocked before SaveState, so both changes are
            // saved together; the redraw then swaps the locked panel for the upgrade panel.
            Singleton<GlobalController>.Instance.SaveState();

            UpdateHeroStats();
        } else {
            // Reports the shortfall: a price of 3000 with 1200 credits shows 1800.
            StoreProxy.ShowInsufficientFunds(Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).UnlockPrice - Singleton<GlobalController>.Instance.PlayerConf.Credits);
        }


    }

    /// <summary>
    /// Stores the displayed hero as the saved selection and saves, then redraws so the selected and
    /// selectable buttons swap.
    /// </summary>
    public void SelectHero() {
        Singleton<GlobalController>.Instance.PlayerConf.SelectedHero=selectedHeroId;
        Singleton<GlobalController>.Instance.SaveState();

        UpdateHeroStats();
    }

    public void UpgradeHeroHp() {
        UpgradeHeroStats(1);
    }

    public void UpgradeHeroDef() {
        UpgradeHeroStats(2);
    }

    /// <summary>
    /// Type 1 upgrades health and type 2 defense; other values fall through the switch and do
    /// nothing. Each purchase adds 0.1 to the level at a price of (level*10+1)*500 credits.
    /// </summary>
    private void UpgradeHeroStats(int type) {
        switch (type) {
            case 1:
                // Price example: Health 0.3 gives 0.3*10+1 = 4, so 2000 credits, and level 0 costs
                // 500. RoundToInt absorbs the float drift from repeated 0.1f additions, so
                // 0.3000001 still yields 4.
                if (Mathf.RoundToInt((selectedHeroUpgrade.Health*10)+1)*500 <= Singleton<GlobalController>.Instance.PlayerConf.Credits) {
                    Singleton<GlobalController>.Instance.MinusCredits(Mathf.RoundToInt((selectedHeroUpgrade.Health * 10) + 1) * 500);
                    selectedHeroUpgrade.Health += 0.1f;
                    // The record is changed in place and then passed to PlayerConf before saving,
                    // so the saved state includes the new level.
                    Singleton<GlobalController>.Instance.PlayerConf.UpdateHeroUpgrade(selectedHeroUpgrade);
                    Singleton<GlobalController>.Instance.SaveState();

                    UpdateHeroStats();
                }else {
                   // Shows how many credits are missing: a price of 2000 with 500 credits reports
                   // 1500.
                   StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((selectedHeroUpgrade.Health * 10) + 1) * 500 - Singleton<GlobalController>.Instance.PlayerConf.Credits);
                }
                break;
            case 2:
                // Same pricing as health, applied to the defense level.
                if (Mathf.RoundToInt((selectedHeroUpgrade.Defense*10)+1)*500 <= Singleton<GlobalController>.Instance.PlayerConf.Credits) {
                    Singleton<GlobalController>.Instance.MinusCredits(Mathf.RoundToInt((selectedHeroUpgrade.Defense * 10) + 1) * 500);
                    selectedHeroUpgrade.Defense += 0.1f;
                    Singleton<GlobalController>.Instance.PlayerConf.UpdateHeroUpgrade(selectedHeroUpgrade);
                    Singleton<GlobalController>.Instance.SaveState();

                    UpdateHeroStats();
                }else {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((selectedHeroUpgrade.Defense * 10) + 1) * 500 - Singleton<GlobalController>.Instance.PlayerConf.Credits);
                }
                break;
        }
    }

    /// <summary>
    /// Stays within the displayed hero's weapons; only this hero's weapons are reset, because
    /// ResetModels already left every other hero's weapons inactive.
    /// </summary>
    public void ShowNextWeapon() {
        if (HasNextWeaponToShow) {
            ResetWeapons(this.selectedModel);
            this.selectedWeaponId++;
            this.selectedModel.Weapons[selectedWeaponId-1].SetActive(true);
            this.selectedWeaponUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetWeaponUpgrade(selectedWeaponId);

            UpdateWeaponStats();
        }
    }

    public void ShowPrevWeapon() {
        if (HasPrevWeaponToShow) {
            ResetWeapons(this.selectedModel);
            this.selectedWeaponId--;
            this.selectedModel.Weapons[selectedWeaponId-1].SetActive(true);
            this.selectedWeaponUpgrade = Singleton<GlobalController>.Instance.PlayerConf.GetWeaponUpgrade(selectedWeaponId);

            UpdateWeaponStats();
        }
    }

    /// <summary>
    /// Same flow as UnlockHero, priced from the weapon model's UnlockPrice.
    /// </summary>
    public void UnlockWeapon() {
        if (Singleton<GlobalController>.Instance.PlayerConf.Credits >= Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).UnlockPrice) {
            Singleton<GlobalController>.Instance.MinusCredits(Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).UnlockPrice);
            Singleton<GlobalController>.Instance.PlayerConf.UnlockWeapon(selectedWeaponId);
            Singleton<GlobalController>.Instance.SaveState();

            UpdateWeaponStats();
        } else {
            StoreProxy.ShowInsufficientFunds(Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).UnlockPrice - Singleton<GlobalController>.Instance.PlayerConf.Credits);
        }
    }

    /// <summary>
    /// Saves the displayed weapon id as the player's selection, independent of which hero is
    /// selected.
    /// </summary>
    public void SelectWeapon() {
        Singleton<GlobalController>.Instance.PlayerConf.SelectedWeapon = selectedWeaponId;
        Singleton<GlobalController>.Instance.SaveState();

        UpdateWeaponStats();
    }

    public void UpgradeWeaponPower() {
        UpgradeWeaponStats(1);
    }

    public void UpgradeWeaponRange() {
        UpgradeWeaponStats(2);
    }

    /// <summary>
    /// Mirrors UpgradeHeroStats for weapons: type 1 buys power and type 2 range, each step adding
    /// 0.1 at (level*10+1)*500 credits, so range 0.5 costs 3000.
    /// </summary>
    private void UpgradeWeaponStats(int type) {
        switch (type) {
            case 1:
                if (Mathf.RoundToInt((selectedWeaponUpgrade.Power * 10) + 1)*500 <= Singleton<GlobalController>.Instance.PlayerConf.Credits) {
                    Singleton<GlobalController>.Instance.MinusCredits(Mathf.RoundToInt((selectedWeaponUpgrade.Power * 10) + 1) * 500);
                    selectedWeaponUpgrade.Power += 0.1f;
                    // Writes the updated record back before SaveState so the new level is
                    // persisted.
                    Singleton<GlobalController>.Instance.PlayerConf.UpdateWeaponUpgrade(selectedWeaponUpgrade);
                    Singleton<GlobalController>.Instance.SaveState();

                    UpdateWeaponStats();
                } else {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((selectedWeaponUpgrade.Power * 10) + 1) * 500-Singleton<GlobalController>.Instance.PlayerConf.Credits);
                }
                break;
            case 2:
                if (Mathf.RoundToInt((selectedWeaponUpgrade.Range * 10) + 1)*500 <= Singleton<GlobalController>.Instance.PlayerConf.Credits) {
                    Singleton<GlobalController>.Instance.MinusCredits(Mathf.RoundToInt((selectedWeaponUpgrade.Range * 10) + 1) * 500);
                    selectedWeaponUpgrade.Range += 0.1f;
                    Singleton<GlobalController>.Instance.PlayerConf.UpdateWeaponUpgrade(selectedWeaponUpgrade);
                    Singleton<GlobalController>.Instance.SaveState();

                    UpdateWeaponStats();
                } else {
                    StoreProxy.ShowInsufficientFunds(Mathf.RoundToInt((selectedWeaponUpgrade.Range * 10) + 1) * 500 - Singleton<GlobalController>.Instance.PlayerConf.Credits);
                }
                break;
        }
    }

    /// <summary>
    /// Hides every hero model and every weapon on each of them, leaving the caller to activate
    /// exactly one model and one weapon.
    /// </summary>
    private void ResetModels() {
        for (int i = 0; i < HeroModel.Length; i++) {
            ResetWeapons(HeroModel[i]);
            HeroModel[i].Model.SetActive(false);
        }
    }

    private void ResetWeapons(HeroModel heroModel) {
        for (int i = 0; i < heroModel.Weapons.Length; i++) {
            heroModel.Weapons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the hero panel. Each stat is base*(1+upgrade): a base hp of 0.5 with Health 0.2
    /// gives 0.5+0.1 = 0.6 on the bar. Ability text keys are built by appending the ability Id to
    /// PlayerSA.Name and PlayerSA.Desc.
    /// </summary>
    private void UpdateHeroStats() {

        float playerHp=Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerHp + (Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerHp * this.selectedHeroUpgrade.Health);
        float playerDef=Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerDef + (Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerDef * this.selectedHeroUpgrade.Defense);
        // TriggerPercentage is read as a fraction: 0.25 becomes 25 and is shown as "25% " before
        // the description.
        int SaTriggerValue=Mathf.RoundToInt((Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerAbility.TriggerPercentage*100));

        SaTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("PlayerSA.Name" + Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerAbility.Id);
        SaDesc.text = SaTriggerValue + "% " + SmartLocalization.LanguageManager.Instance.GetTextValue("PlayerSA.Desc" + Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerAbility.Id);
        SaIco.spriteName = Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).PlayerAbility.PlayerAbilityIcon;
        playerHpStats.progresssBar.value = playerHp;
        playerDefStats.progresssBar.value = playerDef;

        // A locked hero shows its unlock price instead of the upgrade controls; UpdateHeroUpgrade
        // runs only for unlocked heroes.
        if(IsHeroLocked) {
            LockedHeroPanel.SetActive(true);
            UnlockedHeroPanel.SetActive(false);
            heroUnlockPrice.text = Singleton<GlobalController>.Instance.GetPlayerModel(selectedHeroId).UnlockPrice.ToString();
        } else {
            LockedHeroPanel.SetActive(false);
            UnlockedHeroPanel.SetActive(true);
            UpdateHeroUpgrade();
        }

        // Each button's visibility is recomputed from the current PlayerConf on every redraw, so
        // it reflects the latest unlock or selection.
        if(IsHeroSelected) {
            IsSelectedBtn.SetActive(true);
        } else {
            IsSelectedBtn.SetActive(false);
        }

        if(IsHeroLocked) {
            IsLockedBtn.SetActive(true);
        } else {
            IsLockedBtn.SetActive(false);
        }

        if(CanHeroBeSelected) {
            IsSelectableBtn.SetActive(true);
        } else {
            IsSelectableBtn.SetActive(false);
        }

    }

    /// <summary>
    /// A level of 1 or more counts as maxed: the button hides, the bar shows full and no price
    /// appears. Below that, the bar shows the level and the next price, so 0.9 shows 5000.
    /// </summary>
    private void UpdateHeroUpgrade() {
        if (selectedHeroUpgrade.Health>=1) {
            upgradeHP.upgradeButton.SetActive(false);
            upgradeHP.progresssBar.value = 1;
            upgradeHP.coinsTxt.text = string.Empty;
        } else {
            upgradeHP.upgradeButton.SetActive(true);
            upgradeHP.progresssBar.value = selectedHeroUpgrade.Health;
            upgradeHP.coinsTxt.text = (Mathf.RoundToInt((selectedHeroUpgrade.Health*10) + 1)*500).ToString();
        }
        

        if (selectedHeroUpgrade.Defense>=1) {
            upgradeDef.upgradeButton.SetActive(false);
            upgradeDef.progresssBar.value = 1;
            upgradeDef.coinsTxt.text = string.Empty;
        } else {
            upgradeDef.upgradeButton.SetActive(true);
            upgradeDef.progresssBar.value = selectedHeroUpgrade.Defense;
            upgradeDef.coinsTxt.text = (Mathf.RoundToInt((selectedHeroUpgrade.Defense*10) + 1)*500).ToString();
        }
        
    }

    /// <summary>
    /// Redraws the weapon panel the same way as UpdateHeroStats, with power and range computed as
    /// base*(1+upgrade); a base power of 0.4 with upgrade 0.5 gives 0.6.
    /// </summary>
    private void UpdateWeaponStats() {
        float power = Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).Power + (Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).Power * this.selectedWeaponUpgrade.Power);
        float range = Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).Range + (Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).Range * this.selectedWeaponUpgrade.Range);

        weaponPowerStats.progresssBar.value = power;
        weaponRangeStats.progresssBar.value = range;

        // Locked weapons show the unlock price; only unlocked ones get the upgrade controls.
        if (IsWeaponLocked) {
            LockedWeaponPanel.SetActive(true);
            UnlockedWeaponPanel.SetActive(false);
            weaponUnlockPrice.text = Singleton<GlobalController>.Instance.GetWeaponModel(selectedWeaponId).UnlockPrice.ToString();
        } else {
            LockedWeaponPanel.SetActive(false);
            UnlockedWeaponPanel.SetActive(true);
            UpdateWeaponUpgrade();
        }

        if (IsWeaponSelected) {
            IsWSelectedBtn.SetActive(true);
        } else {
            IsWSelectedBtn.SetActive(false);
        }

        if (IsWeaponLocked) {
            IsWLockedBtn.SetActive(true);
        } else {
            IsWLockedBtn.SetActive(false);
        }

        if (CanWeaponBeSelected) {
            IsWSelectableBtn.SetActive(true);
        } else {
            IsWSelectableBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Same maxed-at-1 rule as UpdateHeroUpgrade, applied to weapon power and range.
    /// </summary>
    private void UpdateWeaponUpgrade() {
        if (selectedWeaponUpgrade.Power>=1) {
            upgradeWeaponPower.upgradeButton.SetActive(false);
            upgradeWeaponPower.progresssBar.value = 1;
            upgradeWeaponPower.coinsTxt.text = string.Empty;
        } else {
            upgradeWeaponPower.upgradeButton.SetActive(true);
            upgradeWeaponPower.progresssBar.value = selectedWeaponUpgrade.Power;
            upgradeWeaponPower.coinsTxt.text = (Mathf.RoundToInt((selectedWeaponUpgrade.Power*10)+1)*500).ToString();
        }

        if (selectedWeaponUpgrade.Range>=1) {
            upgradeWeaponRange.upgradeButton.SetActive(false);
            upgradeWeaponRange.progresssBar.value = 1;
            upgradeWeaponRange.coinsTxt.text = string.Empty;
        } else {
            upgradeWeaponRange.upgradeButton.SetActive(true);
            upgradeWeaponRange.progresssBar.value = selectedWeaponUpgrade.Range;
            upgradeWeaponRange.coinsTxt.text = (Mathf.RoundToInt((selectedWeaponUpgrade.Range*10)+1)*500).ToString();
        }

    }

}
