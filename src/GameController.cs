using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Runs one game in the shared menu-and-game scene: start, pause and resume, the end and the way
/// back to the menu. Holds the run's score and credits, the player's HP and defence and the
/// selected weapon's damage and range, which the enemies, weapons and pickups read.
/// </summary>
public class GameController : Singleton<GameController>
{
	[Header("Scene")]
	public GameObject hudParentGo;
	public Camera mainCamera;
	public PlayerController Player;
	public AnnouncerManager AnnouncerManager;
	public AISpawner AISpawner;
	public PropsSpawner PropsSpawner;
	public CameraManager CameraManager;
	public MenuData MenuData;

	/// <summary>
	/// Seconds before the spawners start again after the in-game menu closes.
	/// </summary>
	[Header("Run")]
	[Space(3)]
	public float resumeSpawnDelay = 3f;

	public GameState GameState { get; private set; }

	/// <summary>
	/// Effects of the supplies in use; each IngameSupply adds its effect when used and removes it
	/// when the effect runs out, so one entry stands for one supply in use.
	/// </summary>
	public List<EffectType> GamePlayEffects { get; private set; }

	/// <summary>
	/// The hero of the current run, read by the enemies for the hero's ability on each hit.
	/// </summary>
	public PlayerModel PlayerModel { get; private set; }

	public float WeaponDamage { get; private set; }
	public float WeaponRange { get; private set; }

	public ObscuredFloat MaxHp { get; private set; }
	public ObscuredFloat Hp { get; private set; }

	/// <summary>
	/// The share of each hit the hero stops (BaseDef is a fraction in the game data).
	/// </summary>
	public ObscuredFloat Defence { get; private set; }

	public ObscuredInt Score { get; private set; }
	public ObscuredInt Credits { get; private set; }

	/// <summary>
	/// Kept in prefs under the key AISpawner writes when the tutorial has shown, so it is shown
	/// once per install.
	/// </summary>
	public bool TutorialPlayed
	{
		get { return ObscuredPrefs.GetBool("TutorialPlayed", false); }
		set { ObscuredPrefs.SetBool("TutorialPlayed", value); }
	}

	void Awake()
	{
		GamePlayEffects = new List<EffectType>();
		GameState = GameState.Menu;
	}

	/// <summary>
	/// Starts a run with the saved hero and weapon, their upgrades applied. The menu's play button
	/// calls this.
	/// </summary>
	public void StartGame()
	{
		PlayerConf playerConf = Singleton<GlobalController>.Instance.PlayerConf;

		PlayerModel = Singleton<GlobalController>.Instance.GetPlayerModel(playerConf.SelectedHero);
		WeaponModel weaponModel = Singleton<GlobalController>.Instance.GetWeaponModel(playerConf.SelectedWeapon);
		HeroUpgrade heroUpgrade = playerConf.GetHeroUpgrade(PlayerModel.Id);
		WeaponUpgrade weaponUpgrade = playerConf.GetWeaponUpgrade(weaponModel.Id);

		// Same base * (1 + level) scaling the hero and weapon screens show.
		MaxHp = PlayerModel.BaseHp * (1f + heroUpgrade.Health);
		Defence = PlayerModel.BaseDef * (1f + heroUpgrade.Defense);
		WeaponDamage = weaponModel.BaseDamage * (1f + weaponUpgrade.Power);
		WeaponRange = weaponModel.BaseRange * (1f + weaponUpgrade.Range);

		Hp = MaxHp;
		Score = 0;
		Credits = 0;
		// Supplies of the last run were reset without removing their effects.
		GamePlayEffects.Clear();

		Player.Init(PlayerModel.Id, weaponModel);

		Singleton<IngameSupplyManager>.Instance.Init();
		Singleton<MissionsManager>.Instance.IniIgMissionUI();
		CameraManager.JumpToTarget();

		AISpawner.ResetSpawn();
		AISpawner.StartSpawn();
		PropsSpawner.StartSpawn();

		GameState = GameState.Play;
	}

	/// <summary>
	/// Opening the in-game menu: no new enemies or pickups, the player stands still and takes no
	/// damage.
	/// </summary>
	public void PauseGame()
	{
		if (GameState != GameState.Play)
			return;

		GameState = GameState.Pause;

		AISpawner.PauseSpawn();
		PropsSpawner.PauseSpawn();
	}

	/// <summary>
	/// Closing the in-game menu; the spawners wait resumeSpawnDelay, so the player gets a moment
	/// before new enemies come.
	/// </summary>
	public void ResumeGame()
	{
		if (GameState != GameState.Pause)
			return;

		GameState = GameState.Play;

		AISpawner.ResumeSpawn(resumeSpawnDelay);
		PropsSpawner.ResumeSpawn(resumeSpawnDelay);
	}

	/// <summary>
	/// Called once per enemy death (AIController's ToDead).
	/// </summary>
	public void AIDead(int scorePoints, int creditPoints)
	{
		// Frees the enemy's place under the spawner's cap.
		AISpawner.MonstersOnScene--;

		AddIgReward(scorePoints, creditPoints);

		AnnouncerManager.ActivateEvent(AnounceEvent.Kill);
	}

	/// <summary>
	/// Called once per enemy that withdrew alive.
	/// </summary>
	public void AIDespawn()
	{
		AISpawner.MonstersOnScene--;
	}

	/// <summary>
	/// Points are raised by the rank bonus and the score booster, credits by the credits booster.
	/// </summary>
	public void AddIgReward(int points, int credits)
	{
		PlayerConf playerConf = Singleton<GlobalController>.Instance.PlayerConf;

		points *= playerConf.CurrentRank.RankBonus;
		if (playerConf.DoubleScore)
			points *= 2;
		if (playerConf.DoubleCredits)
			credits *= 2;

		AddIgPrecalculatedReward(points, credits);
	}

	/// <summary>
	/// For rewards already raised by the caller (the kill streaks). Credits go into the saved
	/// credits at once, so they are kept even if the run is left unfinished.
	/// </summary>
	public void AddIgPrecalculatedReward(int points, int credits)
	{
		Score = Score + points;
		Credits = Credits + credits;

		if (credits != 0)
			Singleton<GlobalController>.Instance.AddCredits(credits);
	}

	public void AddHpBonus(float hp)
	{
		// A hit landing after the end must not bring the player back.
		if (GameState != GameState.Play)
			return;

		Hp = Mathf.Clamp(Hp + hp, 0f, MaxHp);
	}

	/// <summary>
	/// Enemies keep attacking in the in-game menu and while withdrawing, so damage counts only
	/// while playing.
	/// </summary>
	public void TakeDamage(float damage)
	{
		if (GameState != GameState.Play)
			return;

		Hp = Mathf.Clamp(Hp - damage * (1f - Mathf.Clamp01(Defence)), 0f, MaxHp);

		if (Hp <= 0f)
			EndGame();
	}

	/// <summary>
	/// Ends the run: at 0 HP, or when the run is left for the menu. Enemies see StopGame (or the
	/// dead player) and withdraw.
	/// </summary>
	public void EndGame()
	{
		if (GameState != GameState.Play && GameState != GameState.Pause)
			return;

		Player.PlayerState = PlayerState.Dead;
		GameState = GameState.StopGame;

		AISpawner.StopSpawn();
		PropsSpawner.StopSpawn();
		Singleton<IngameSupplyManager>.Instance.Reset();

		Singleton<GlobalController>.Instance.PlayerConf.AddPlayerScore(Score);
		Singleton<GlobalController>.Instance.tmpBestScore = Score;
		Singleton<GlobalController>.Instance.SaveState();

		// PostScore reads the saved best score, so it comes after AddPlayerScore.
		Singleton<SocialController>.Instance.PostScore(Score);
		MenuData.EndGameShown();
	}

	/// <summary>
	/// Back to the menu from the end of a run, or from the in-game menu, which ends the run first.
	/// </summary>
	public void BackToMenu()
	{
		EndGame();

		GameState = GameState.Menu;

		// Pays a mission finished in the run and moves to the next one.
		Singleton<MissionsManager>.Instance.UpdateMissionUI();
		Singleton<GlobalController>.Instance.SaveState();

		MenuData.MainMenuAccessed();
	}
}
