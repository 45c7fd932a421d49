/*
 * Drives whole runs of the game scene one frame at a time and checks what each part of a run does:
 * the start of a run, enemies, weapons, pickups, kill streaks, supplies, markers, the camera, the
 * end of a run and how the player walks the grid. Every test sets saved progress on Conf first,
 * then taps scene objects through Do and steps frames through RunUntil or "wait". Start() is
 * called part way through some tests to begin a new session, so that what Conf saved can be
 * checked as the next session sees it. The static helpers read the live scene each time they are
 * called, so they always see the current run's objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The run: one test for each thing it does, then the rules those rest on. Saved progress (selection,
/// upgrades, supplies) is set on Conf as an earlier session would have left it.
/// </summary>
public class RunTests : SceneTest
{
	static GameController Game
	{
		// Resolved on every call, so after Start() it returns the controller of the new session
		// and never one held over from before.
		get { return Singleton<GameController>.Instance; }
	}

	static AISpawner Spawner
	{
		get { return Get<AISpawner>("AISpawner"); }
	}

	static PropsSpawner Props
	{
		get { return Get<PropsSpawner>("PropsSpawner"); }
	}

	static List<AIController> Enemies()
	{
		// Only living enemies are counted, so pooled or dying ones that are still active in the
		// scene are left out of Single() and Count.
		return UnityEngine.Object.FindObjectsOfType<AIController>().Where(a => a.isAlive).ToList();
	}

	/// <summary>Runs frames until the condition holds; false when it never did within the time.</summary>
	static bool RunUntil(Func<bool> condition, float seconds)
	{
		// Checks the condition before each step and once more after the loop, so a condition that
		// first holds on the final frame still counts. A seconds value of zero runs no frames and
		// only checks once.
		for (float t = 0f; t < seconds; t += Commands.Frame)
		{
			if (condition()) return true;
			StandIn.Step(Commands.Frame);
		}
		return condition();
	}

	/// <summary>
	/// Reads the counter of the current mission's first objective of that type. First throws when
	/// the mission has no such objective, which fails the test.
	/// </summary>
	static int Progress(MissionObjectiveType type)
	{
		MissionModel mission = Singleton<GlobalController>.Instance.GetMissionModel(Conf.CurrentMissionId);
		MissionObjective objective = mission.MissionObjectives.First(o => o.MissionObjectiveType == type);
		return Conf.GetMissionObjectiveProgress(mission.Id, objective.Id, type).Quantity;
	}

	static void Select(int hero, int weapon)
	{
		// Both are unlocked before they are selected, so the selection is one a player could
		// really have made.
		Conf.UnlockHero(hero);
		Conf.UnlockWeapon(weapon);
		Conf.SelectedHero = hero;
		Conf.SelectedWeapon = weapon;
	}

	/// <summary>
	/// Writes a hero upgrade and a weapon upgrade together. The tests pass 1 for health and defence
	/// when they want enemy hits to be too weak to end the run during long waits.
	/// </summary>
	static void Upgrade(int hero, float health, float defence, int weapon, float power, float range)
	{
		HeroUpgrade h = new HeroUpgrade(hero);
		h.Health = health;
		h.Defense = defence;
		Conf.UpdateHeroUpgrade(h);
		WeaponUpgrade w = new WeaponUpgrade(weapon);
		w.Power = power;
		w.Range = range;
		Conf.UpdateWeaponUpgrade(w);
	}

	[Fact]
	public void RunStartsWithTheSelectedHeroWeaponUpgradesSuppliesObjectivesAndEnemies()
	{
		Select(2, 5);
		Upgrade(2, 0.5f, 0.1f, 5, 0.2f, 0.3f);
		Conf.AddSupply(1, 2);
		Do("tap GameController StartGame", "wait 2");

		// Hero 2, weapon 5, the upgrades and two units of supply 1 set above are what the values
		// and objects below are checked against.
		Assert.Equal(GameState.Play, Game.GameState);
		Assert.Equal(375f, (float)Game.MaxHp, 3);
		Assert.Equal(0.33f, (float)Game.Defence, 3);
		Assert.Equal(72f, Game.WeaponDamage, 3);
		Assert.Equal(32.5f, Game.WeaponRange, 3);
		Assert.Equal(2, Game.PlayerModel.Id);
		Assert.NotNull(Commands.Find("Hero2_SniperRifle", true));
		// The model of the unselected hero must not be loaded in the scene.
		Assert.Null(Commands.Find("Hero1", true));
		Assert.Equal(WeaponType.SniperRifle, Get<Weapon>("Player").WeaponType);
		Assert.Equal(PlayerState.Walking, Game.Player.PlayerState);

		IngameSupply supply = Get<IngameSupply>("IngameSupply(Clone)");
		Assert.Equal("supply_rage", supply.BgSprite.spriteName);
		Assert.Equal("2", supply.suppliesNr.text);
		Assert.Equal(2, Get<UIGrid>("ObjectivesGrid").transform.childCount);
		// A single enemy is expected two seconds in, because the spawner cap starts at one.
		Assert.Single(Enemies());
		Assert.True(Printed("sound Incoming"));
	}

	[Fact]
	public void EnemiesSpawnAroundThePlayerRunAtItAttackDieAndGoBackToThePool()
	{
		Do("tap GameController StartGame", "wait 1.1");
		AIController enemy = Enemies().Single();
		WaypointManager grid = Get<WaypointManager>("WaypointManager");
		WaypointNode node = grid.GetWaypoint(enemy.startPos);
		Assert.True(node.Walkable);
		Assert.Equal(node.Position, enemy.startPos);
		// Enemies spawn on a walkable grid node between 3 and 7 units from the player.
		Assert.InRange(Vector3.Distance(enemy.startPos, Game.Player.cTransform.position), 3f, 7f);
		Assert.Equal(1, Spawner.MonstersOnScene);

		Assert.True(RunUntil(() => enemy.State == AIController.AIState.Run, 2f));
		float far = enemy.distance;
		Assert.True(RunUntil(() => Game.Hp < Game.MaxHp, 5f));
		Assert.True(Printed("sound AlienHit"));
		Assert.True(enemy.distance < far);
		// The hit is reduced by defence. For example, an attack power of 50 with Defence 0.2
		// leaves 40 off MaxHp.
		Assert.Equal((float)Game.MaxHp - enemy.attackPower * (1f - Game.Defence), (float)Game.Hp, 3);

		Do("tap TargetHud001 TargetSelected");
		Assert.True(RunUntil(() => !enemy.isAlive, 10f));
		// The short wait gives the kill time to pay out before score and credits are read.
		Do("wait 0.1");
		Assert.Equal(30, (int)Game.Score);
		Assert.Equal(5, (int)Game.Credits);
		// Conf.Credits equal to the in-run credits shows that the kill reward is saved at once,
		// not only when the run ends.
		Assert.Equal(5, (int)Conf.Credits);
		Assert.True(Printed("sound AlienDie"));
		Assert.NotNull(Commands.Find("DeadEvaporation001", true));
		Assert.Equal(AIController.AIState.Dead, enemy.State);
		Do("wait 3");
		// Three seconds after death the enemy object is inactive again, which shows it is kept for
		// reuse rather than destroyed.
		Assert.False(enemy.gameObject.activeSelf);

		// The player is made Idle so it stays on its node and the list of nodes around it does not
		// change during the spawn burst.
		Game.Player.PlayerState = PlayerState.Idle;
		List<WaypointNode> around = grid.GetWaypointsAround(grid.GetWaypoint(Game.Player.cTransform.position));
		Spawner.spawnTime = 0.05f;
		Spawner.monstersToSpawn = 20;
		Do("wait 1.5");
		// A high cap and a short spawn time fill the nodes around the player until the last node
		// in the list is used, so spawning must reach the end of the list.
		Assert.Contains(Enemies(), e => e.startPos == around[around.Count - 1].Position);
	}

	/// <summary>The Hp the next hit on the enemy takes off, under the given effects.</summary>
	static float NextHit(AIController enemy, params EffectType[] effects)
	{
		// Clears any earlier effects so that only the given ones apply. Hp is reset to 1000 so the
		// enemy survives and the first fall below 1000 measures exactly one hit.
		Game.GamePlayEffects.Clear();
		Game.GamePlayEffects.AddRange(effects);
		enemy.Hp = 1000f;
		Assert.True(RunUntil(() => enemy.Hp < 1000f, 3f));
		return 1000f - enemy.Hp;
	}

	/// <summary>Shotgun pellets that hit the enemy in the last burst, each a tenth of the damage.</summary>
	static int Pellets(AIController enemy)
	{
		// Single() requires exactly one shotgun burst in the scene. Its collision events with the
		// enemy are counted into a buffer of 16.
		ParticleSystem burst = UnityEngine.Object.FindObjectsOfType<ShotgunProjectile>().Single().GetComponent<ParticleSystem>();
		return burst.GetCollisionEvents(enemy.gameObject, new ParticleCollisionEvent[16]);
	}

	[Fact]
	public void EachWeaponTypeHitsTheTargetThroughItsOwnPathRaisedByRageAndPowerUp()
	{
		string[] paths = { "SoloGunBullet", "PlasmagunProjectile", "VulcanProjectile", "ShotgunBullet", "SniperTrail", "RailgunTrail", "SeekerProjectile", "PlasmaBeamTrail" };
		EffectType[][] effects = { new EffectType[0], new[] { EffectType.Rage }, new[] { EffectType.PowerUp }, new[] { EffectType.PowerUp, EffectType.Rage } };
		// The multipliers for each effect set in order: none 1, Rage 2, PowerUp 1.5. Rage with
		// PowerUp is still 2, not 3, so the two effects do not stack.
		float[] factors = { 1f, 2f, 1.5f, 2f };
		for (int weapon = 1; weapon <= 8; weapon++)
		{
			// Checks the log for exceptions from the previous weapon before Start() begins a new
			// session for the next one.
			Assert.DoesNotContain(StandIn.Log, l => l.StartsWith("Exception") || l.StartsWith("error:"));
			Start();
			Select(1, weapon);
			Do("tap GameController StartGame", "wait 1.1", "tap TargetHud001 TargetSelected");
			AIController enemy = Enemies().Single();
			WeaponType type = Get<Weapon>("Player").WeaponType;
			for (int i = 0; i < effects.Length; i++)
			{
				float hit = NextHit(enemy, effects[i]);
				// A shotgun hit is damage times pellets over ten. For example, damage 40 with 7
				// pellets landing gives 28, and Rage doubles that to 56.
				float expected = Game.WeaponDamage * factors[i] * (type == WeaponType.Shotgun ? Pellets(enemy) / 10f : 1f);
				Assert.True(Math.Abs(expected - hit) < 0.01f, type + " x" + factors[i] + ": " + hit + " not " + expected);
			}
			// Each weapon type leaves its own projectile or trail object, named in paths in the
			// order of weapon ids 1 to 8.
			Assert.NotNull(Commands.Find(paths[weapon - 1] + "001", false));
		}
	}

	[Fact]
	public void PickupsAppearNearThePlayerAndTappingTheirMarkerFetchesThem()
	{
		// The full health and defence upgrades keep the player alive for up to 22 seconds while
		// waiting for the first artifact.
		Upgrade(1, 1f, 1f, 1, 0f, 0f);
		Do("tap GameController StartGame");
		Assert.True(RunUntil(() => Props.ArtifactsOnScene == 1, 22f));
		ArtifactProp artifact = UnityEngine.Object.FindObjectOfType<ArtifactProp>();
		Assert.True(artifact.WpNode.PropsSpawned);
		// Artifacts are placed on a free node between 2 and 7 units from the player, and that node
		// is marked as holding a prop.
		Assert.InRange(Vector3.Distance(artifact.WpNode.Position, Game.Player.cTransform.position), 2f, 7f);
		Do("tap ArtifactHud001 TargetSelected");
		// Tapping the marker sends the player to the pickup's node.
		Assert.Same(artifact.WpNode, Game.Player.currentWaypoint);
		Assert.True(RunUntil(() => Props.ArtifactsOnScene == 0, 4f));
		Assert.Equal(1, Progress(MissionObjectiveType.Artifact));
		Assert.Equal(100, (int)Game.Score);
		Assert.Equal(20, (int)Conf.Credits);
		Assert.True(Printed("sound PropsPickup"));
		// Once the artifact is picked up its node is free again for later props.
		Assert.False(artifact.WpNode.PropsSpawned);

		Assert.True(RunUntil(() => Props.HpOnScene == 1 && Props.LootOnScene == 1, 12f));
		Do("tap HpHud001 TargetSelected");
		float hp = Game.Hp, healed = 0f;
		// healed keeps the largest rise in Hp over one frame, so hits from enemies taken at the
		// same time do not hide the heal. The 20 checked below means the heal comes in a single
		// jump.
		Assert.True(RunUntil(() => { healed = Math.Max(healed, Game.Hp - hp); hp = Game.Hp; return Props.HpOnScene == 0; }, 4f));
		Assert.Equal(20f, healed, 3);
		Assert.Equal(200, (int)Game.Score);

		Do("tap LootHud001 TargetSelected");
		Assert.True(RunUntil(() => Props.LootOnScene == 0, 4f));
		int supplies = Conf.OwnedSupplies.Sum(o => (int)o.Quantity);
		int credits = Conf.Credits;
		Assert.Equal(500, (int)Game.Score);
		// A loot pickup pays in one of two ways. If the player now owns any supply, credits are
		// 160; otherwise they are 360, so the two outcomes differ by 200 credits.
		Assert.Equal(supplies > 0 ? 160 : 360, credits);
		Start();
		// After Start() the same credits and supplies are read back, which shows that pickups are
		// saved as soon as they are collected.
		Assert.Equal(credits, (int)Conf.Credits);
		Assert.Equal(supplies, Conf.OwnedSupplies.Sum(o => (int)o.Quantity));

		Do("tap GameController StartGame");
		// Enemies are stopped and the player is kept still, so the free nodes around the player
		// stay the same while artifacts fill them.
		Spawner.StopSpawn();
		Game.Player.PlayerState = PlayerState.Idle;
		WaypointManager grid = Get<WaypointManager>("WaypointManager");
		List<WaypointNode> free = grid.GetPropsWaypointsAround(grid.GetWaypoint(Game.Player.cTransform.position));
		// The chained assignment sets the artifact timer and both the hp and loot limits to 0, so
		// only artifacts spawn and they spawn without waiting.
		Props.timeToSpawnArtifacts = Props.maxHpProps = Props.maxLootProps = 0;
		Props.maxArtifactsProps = free.Count - 1;
		Assert.True(RunUntil(() => Props.ArtifactsOnScene == Props.maxArtifactsProps, 30f));
		// Allowing one fewer artifact than there are free nodes still reaches the last node in the
		// list.
		Assert.True(free[free.Count - 1].PropsSpawned);
	}

	[Fact]
	public void FiveKillsInOneWindowPayEveryStreakAnnounceItAndCountForTheMission()
	{
		Do("tap GameController StartGame");
		Spawner.monstersToSpawn = 5;
		Assert.True(RunUntil(() => Enemies().Count == 5, 6f));
		Do("wait 0.1");
		foreach (AIController enemy in Enemies())
			enemy.AddDamage(1000f);
		Do("wait 0.1");

		foreach (string sound in new[] { "DoubleKill", "TripleKill", "OverKill", "Dominating" })
			Assert.True(Printed("sound " + sound), sound);
		// Each kill pays 30 score and 5 credits, and the streak adds 100, 200, 300 and 500 score
		// and 10, 20, 30 and 50 credits, for 1250 score and 135 credits in total.
		Assert.Equal(5 * 30 + 100 + 200 + 300 + 500, (int)Game.Score);
		Assert.Equal(5 * 5 + 10 + 20 + 30 + 50, (int)Conf.Credits);
		Assert.Equal("Dominating\n+500", Get<TMPro.TextMeshPro>("AnnouncementText").text);
		Assert.Equal(1, Progress(MissionObjectiveType.Doublekill));
		// The objective shows 1 done out of 3, with the done count coloured green.
		Assert.Equal("<color=green>1</color>\n3", Get<MissionObjectiveUI>("ObjectiveUI(Clone)").ProgText.text);
	}

	[Fact]
	public void UsingASupplyTakesAUnitTurnsItsEffectOnForItsUpgradedDurationAndFillsTheCooldown()
	{
		Conf.AddSupply(1, 1);
		SupplyUpgrade upgrade = new SupplyUpgrade(1);
		upgrade.DurationTime = 0.5f;
		Conf.UpdateSupplyUpgrade(upgrade);
		// The upgraded duration is set before the run starts so that the run uses it.
		Do("tap GameController StartGame", "tap IngameSupply(Clone) UseSupply");
		IngameSupply button = Get<IngameSupply>("IngameSupply(Clone)");

		Assert.Equal(0, Conf.GetOwnedSupplies(1));
		Assert.Equal("0", button.suppliesNr.text);
		Assert.Contains(EffectType.Rage, Game.GamePlayEffects);
		Assert.True(Printed("sound RageUp"));
		Assert.Equal(button.InUseColor, button.BgSprite.color);
		Do("wait 7.5");
		// The cooldown fill grows over 30 seconds from the moment the supply is used, so at 7.5 s
		// it reads 0.25.
		Assert.Equal(0.25f, button.FgSprite.fillAmount, 2);
		Do("wait 7.3");
		// With the 0.5 duration upgrade, Rage is still on after 14.8 s and off by 15 s.
		Assert.Contains(EffectType.Rage, Game.GamePlayEffects);
		Do("wait 0.2");
		Assert.DoesNotContain(EffectType.Rage, Game.GamePlayEffects);
		Assert.True(Printed("sound RageDown"));
		// Once the last unit is used, the button is gone at the end of the effect.
		Assert.Null(Commands.Find("IngameSupply(Clone)", false));
		Start();
		Assert.Equal(0, Conf.GetOwnedSupplies(1));
	}

	[Fact]
	public void AnEnemyMarkerShowsOnlyInFrontOfTheCameraAndInRangeAndPickupMarkersFollowTheirNode()
	{
		Select(1, 5);
		Do("tap GameController StartGame");
		Assert.True(RunUntil(() => Props.ArtifactsOnScene == 1, 22f));
		// The pause keeps the player still while the camera is dragged.
		Do("tap GameController PauseGame");
		PropsHudFollow propMarker = Get<PropsHudFollow>("ArtifactHud001");
		Camera ui = Get<Camera>("UICamera");
		foreach (string drag in new[] { "0", "300" })
		{
			Do("drag " + drag, "wait 0.5");
			Vector3 view = Game.mainCamera.WorldToViewportPoint(propMarker.Target.Position + propMarker.posOffset);
			// Setting z to zero puts the projected point on the UI camera's own plane, so a marker
			// that follows its node matches it at any drag.
			view.z = 0f;
			Assert.True(Vector3.Distance(ui.ViewportToWorldPoint(view), propMarker.cTransform.position) < 0.01f, "drag " + drag);
		}

		AIController enemy = Enemies()[0];
		Transform cam = Game.mainCamera.transform;
		Vector3 ahead = new Vector3(cam.forward.x, 0f, cam.forward.z).normalized;
		Vector3 player = Game.Player.cTransform.position;
		// Each entry is a distance along the flattened camera heading and whether a marker is
		// expected (1) or not. At 20 ahead it shows, at 30 it is out of range, at 20 behind it is
		// hidden, and at 5 ahead it shows.
		foreach (float[] place in new[] { new[] { 20f, 1f }, new[] { 30f, 0f }, new[] { -20f, 0f }, new[] { 5f, 1f } })
		{
			enemy.cTransform.position = player + ahead * place[0];
			Do("wait 0.2");
			Assert.True(enemy.targetHud.image.enabled == (place[1] == 1f), "at " + place[0]);
		}
	}

	/// <summary>Degrees from heading a to heading b, both flattened, in -180..180.</summary>
	static float Turn(Vector3 a, Vector3 b)
	{
		// Atan2 of x over z gives the compass heading of each vector. The difference is wrapped
		// into -180 to 180; for example, headings of 170 and -170 give -340, which becomes 20.
		float d = (float)((Math.Atan2(b.x, b.z) - Math.Atan2(a.x, a.z)) * 180.0 / Math.PI);
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	static float OffWaypoint(Transform pivot)
	{
		// How far the pivot faces away from the player's next waypoint, in degrees and ignoring
		// the side.
		return Math.Abs(Turn(pivot.forward, Game.Player.currentWaypoint.Position - pivot.position));
	}

	[Fact]
	public void ADragTurnsThePivotWhichTurnsBackTowardTheWaypointAndTheCameraFollowsThePlayer()
	{
		Do("tap GameController StartGame", "wait 2");
		Transform pivot = Commands.Find("CameraPivot", true).transform;
		Transform player = Game.Player.cTransform;
		Transform cam = Game.mainCamera.transform;
		Assert.Equal(player.position + Vector3.up, pivot.position);
		// The camera stays 10 units behind the pivot and 6 units above it.
		Assert.True(Vector3.Distance(pivot.position - pivot.forward * 10f + Vector3.up * 6f, cam.position) < 0.01f);

		Do("tap GameController PauseGame");
		Vector3 before = pivot.forward;
		Do("drag 450");
		// A drag of 450 turns the pivot 90 degrees, which is 5 pixels per degree.
		Assert.Equal(90f, Turn(before, pivot.forward), 2);
		float off = OffWaypoint(pivot);
		Do("wait 1.9");
		// For the first 1.9 seconds after a drag the pivot keeps the new heading. By five seconds
		// later it has turned back toward the waypoint by more than 5 degrees.
		Assert.Equal(off, OffWaypoint(pivot), 2);
		Do("wait 5");
		Assert.True(OffWaypoint(pivot) < off - 5f, off + " -> " + OffWaypoint(pivot));
		Assert.True(Vector3.Distance(pivot.position - pivot.forward * 10f + Vector3.up * 6f, cam.position) < 0.01f);

		// On a touch device the pointer mirrors the finger: the swipe still turns the pivot once.
		before = pivot.forward;
		Input.SetButtonDown("Fire1");
		Input.SetMousePosition(new Vector3(900f, 0f, 0f));
		// The pointer presses at x 900 and the drag starts from 0, then the pointer moves to 1350
		// with the drag at 450. Both report the same 450, and the pivot must turn 90 degrees only
		// once, not twice.
		Do("drag 0");
		Input.SetMousePosition(new Vector3(1350f, 0f, 0f));
		Do("drag 450");
		Assert.Equal(90f, Turn(before, pivot.forward), 2);
	}

	[Fact]
	public void AtZeroHpEnemiesWithdrawTheScoreIsSavedAndPostedAndBackOnTheMenuTheMissionPays()
	{
		// The artifact objective is already done and the double-kill one needs one more, so one
		// double kill below completes mission 1.
		Conf.UpdateMissionObjectiveProgress(1, MissionObjectiveType.Artifact, 1);
		Conf.UpdateMissionObjectiveProgress(1, MissionObjectiveType.Doublekill, 2);
		Do("tap GameController StartGame");
		Assert.True(RunUntil(() => Enemies().Count == 2, 13f));
		Do("wait 0.1");
		foreach (AIController enemy in Enemies())
			enemy.AddDamage(1000f);
		Do("wait 0.1");
		// The objectives grid is hidden once every objective of the mission is done.
		Assert.False(Commands.Find("ObjectivesGrid", false).activeSelf);
		int score = Game.Score;

		// Nothing kills enemies from here on, so they wear the player down to zero Hp within 60
		// seconds.
		Assert.True(RunUntil(() => Game.Hp <= 0f, 60f));
		Vector3 at = Game.Player.cTransform.position;
		Assert.Equal(GameState.StopGame, Game.GameState);
		Assert.Equal(PlayerState.Dead, Game.Player.PlayerState);
		Assert.Equal(SpawnerState.Idle, Spawner.State);
		Assert.Equal(SpawnerState.Idle, Props.State);
		Assert.True(Printed("GPG: Score Submited"));
		Assert.Equal(score, Singleton<GlobalController>.Instance.tmpBestScore);
		// Ending the run adds one to the saved "AdsSkipped" counter.
		Assert.Equal(1, ObscuredPrefs.GetInt("AdsSkipped", 0));
		Do("wait 6");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<AIController>());
		Assert.Equal(0, Spawner.MonstersOnScene);
		// A dead player stays where it died while the enemies withdraw.
		Assert.Equal(at, Game.Player.cTransform.position);

		int credits = Conf.Credits;
		Do("tap GameController BackToMenu");
		Assert.Equal(GameState.Menu, Game.GameState);
		// Going back to the menu pays the mission's 1000 credits, moves on to mission 2 and rank
		// 2, and opens the award dialog. Start() shows that all of this is saved.
		Assert.Equal(credits + 1000, (int)Conf.Credits);
		Assert.Equal(2, Conf.CurrentMissionId);
		Assert.Equal(2, Conf.CurrentRank.RankId);
		Assert.True(UIWindow.GetWindow(DialogController.MISSION_AWARD_DLG).gameObject.activeSelf);
		Start();
		Assert.Equal(score, Conf.GetPlayerScore());
		Assert.Equal(score, (int)Conf.BestScore);
		Assert.Equal(credits + 1000, (int)Conf.Credits);
		Assert.Equal(2, Conf.CurrentMissionId);
	}

	[Fact]
	public void RewardsAreRaisedByRankAndBoostersAndTheirCreditsSavedAtOnce()
	{
		Do("tap GameController StartGame");
		// Rank 2 doubles score but not credits: 30 and 5 become 60 and 5.
		Conf.IncreasePlayerRank();
		Game.AddIgReward(30, 5);
		Assert.Equal(60, (int)Game.Score);
		Assert.Equal(5, (int)Game.Credits);
		Conf.DoubleScore = true;
		Conf.DoubleCredits = true;
		// DoubleScore, DoubleCredits and rank together give 30 times 4 and 5 times 2. The
		// precalculated reward is added as it is.
		Game.AddIgReward(30, 5);
		Game.AddIgPrecalculatedReward(100, 10);
		Assert.Equal(60 + 120 + 100, (int)Game.Score);
		Assert.Equal(5 + 10 + 10, (int)Game.Credits);
		Start();
		// Only the credits are saved straight away, so the new session reads 5 plus 10 plus 10.
		Assert.Equal(25, (int)Conf.Credits);
	}

	[Fact]
	public void DamageCountsOnlyWhilePlayingLessDefenceAndZeroHpEndsTheRunOnce()
	{
		Upgrade(1, 0f, 1f, 1, 0f, 0f);
		// Damage outside a run is ignored.
		Game.TakeDamage(50f);
		Assert.Equal(GameState.Menu, Game.GameState);
		Do("tap GameController StartGame");
		Game.TakeDamage(50f);
		// 50 damage leaves 170, so 30 got through. With the 200 cap that AddHpBonus shows next,
		// this means a full defence upgrade gives defence 0.4.
		Assert.Equal(170f, (float)Game.Hp, 3);
		Game.AddHpBonus(100f);
		Assert.Equal(200f, (float)Game.Hp, 3);
		Do("tap GameController PauseGame");
		Game.TakeDamage(50f);
		// While paused, damage is ignored.
		Assert.Equal(200f, (float)Game.Hp, 3);
		Do("tap GameController ResumeGame");
		Game.TakeDamage(1000f);
		// Hp stops at zero and does not go below it, and the run ends in that same call.
		Assert.Equal(0f, (float)Game.Hp);
		Assert.Equal(GameState.StopGame, Game.GameState);
		Game.AddHpBonus(10f);
		Game.EndGame();
		// At zero Hp a heal does nothing, and a second EndGame does not end the run again:
		// AdsSkipped stays at 1.
		Assert.Equal(0f, (float)Game.Hp);
		Assert.Equal(1, ObscuredPrefs.GetInt("AdsSkipped", 0));
	}

	[Fact]
	public void TheSpawnerCapGrowsWithTimeAndEnemiesLeaveItOnDeathAndWithdrawal()
	{
		Upgrade(1, 1f, 1f, 1, 0f, 0f);
		Do("tap GameController StartGame", "wait 9.9");
		// The cap rises from 1 to 2 at 10 seconds and to 3 at 30 seconds.
		Assert.Equal(1, Spawner.monstersToSpawn);
		Do("wait 0.2");
		Assert.Equal(2, Spawner.monstersToSpawn);
		Do("wait 19.8");
		Assert.Equal(2, Spawner.monstersToSpawn);
		Assert.Equal(2, Enemies().Count);
		Do("wait 0.2");
		Assert.Equal(3, Spawner.monstersToSpawn);
		Assert.True(RunUntil(() => Spawner.MonstersOnScene == 3, 2f));
		Assert.Equal(3, Enemies().Count);

		Enemies()[0].AddDamage(1000f);
		Do("wait 0.05");
		// A kill removes the enemy from the count within a few frames.
		Assert.Equal(2, Spawner.MonstersOnScene);
		Game.EndGame();
		Do("wait 1.5");
		AIController leaving = Enemies()[0];
		Vector3 from = leaving.cTransform.position;
		Do("wait 0.3");
		Assert.Equal(AIController.AIState.Despawn, leaving.State);
		// A withdrawing enemy heads back toward the node it spawned on.
		Assert.True(Vector3.Dot((leaving.cTransform.position - from).normalized, (leaving.startPos - from).normalized) > 0.98f);
		Do("wait 4.2");
		Assert.Equal(0, Spawner.MonstersOnScene);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<AIController>());
	}

	[Fact]
	public void ResumingWaitsBeforeSpawningLowersTheCapAndShowsTheTutorialOnce()
	{
		Upgrade(1, 1f, 1f, 1, 0f, 0f);
		Do("tap GameController StartGame", "wait 10.5", "tap GameController PauseGame");
		Assert.Equal(SpawnerState.Idle, Spawner.State);
		Assert.Equal(SpawnerState.Idle, Props.State);
		Do("tap GameController ResumeGame");
		// Resuming at 10.5 s sets the cap back to 1, even though it had already reached 2.
		Assert.Equal(1, Spawner.monstersToSpawn);
		Do("wait 2.8");
		Assert.Equal(SpawnerState.Idle, Spawner.State);
		Do("wait 0.3");
		// After a resume, spawning waits about three seconds before it starts again.
		Assert.Equal(SpawnerState.Spawning, Spawner.State);
		Assert.Equal(SpawnerState.Spawning, Props.State);
		Do("wait 3", "tap GameController PauseGame", "tap GameController ResumeGame", "wait 7");
		Assert.True(Game.TutorialPlayed);
		// The second pause and resume do not show the tutorial window again.
		Assert.Single(StandIn.Log, l => l == "window " + DialogController.TUTORIAL_CLICK + " shown");
	}

	[Fact]
	public void AnUnpickedPickupExpiresAfterItsTimeAndFreesItsNodeWithoutPaying()
	{
		Do("tap GameController StartGame");
		Assert.True(RunUntil(() => Props.ArtifactsOnScene == 1, 22f));
		Do("tap GameController PauseGame");
		ArtifactProp artifact = UnityEngine.Object.FindObjectOfType<ArtifactProp>();
		WaypointNode node = artifact.WpNode;
		int score = Game.Score;
		// The expiry timer keeps counting while the game is paused, and the artifact is gone
		// between 29.5 and 30.1 seconds.
		Do("wait 29.5");
		Assert.Equal(1, Props.ArtifactsOnScene);
		Do("wait 0.6");
		Assert.Equal(0, Props.ArtifactsOnScene);
		Assert.False(node.PropsSpawned);
		Assert.False(artifact.gameObject.activeSelf);
		Assert.Null(Commands.Find("ArtifactHud001", true));
		Assert.Equal(score, (int)Game.Score);
		Assert.Equal(0, Progress(MissionObjectiveType.Artifact));
		Assert.False(Printed("sound PropsPickup"));
	}

	[Fact]
	public void KillsCountAsAStreakOnlyWithinTheWindowEachExtendingItAndBonusesRiseWithRageBoosterAndRank()
	{
		AnnouncerManager announcer = Game.AnnouncerManager;
		Do("tap GameController StartGame");
		announcer.ActivateEvent(AnounceEvent.Kill);
		// A gap of 3.1 seconds breaks the streak but a gap of 2.9 keeps it. After the third kill,
		// a gap of 1.2 seconds already ends the streak.
		Do("wait 3.1");
		announcer.ActivateEvent(AnounceEvent.Kill);
		Assert.False(Printed("sound DoubleKill"));
		Do("wait 2.9");
		announcer.ActivateEvent(AnounceEvent.Kill);
		Assert.True(Printed("sound DoubleKill"));
		Do("wait 1");
		announcer.ActivateEvent(AnounceEvent.Kill);
		Assert.True(Printed("sound TripleKill"));
		Do("wait 1.2");
		announcer.ActivateEvent(AnounceEvent.Kill);
		Assert.False(Printed("sound OverKill"));
		// Only the streak bonuses are paid, 100 plus 200 score and 10 plus 20 credits. The events
		// alone pay nothing for the kills themselves.
		Assert.Equal(300, (int)Game.Score);
		Assert.Equal(30, (int)Game.Credits);
		Assert.Equal(1, Progress(MissionObjectiveType.Doublekill));

		Do("wait 3.1");
		Conf.IncreasePlayerRank();
		Conf.DoubleScore = true;
		Game.GamePlayEffects.Add(EffectType.Rage);
		// Six kills in a row still pay only four bonuses. Score is multiplied by 8 (rank 2,
		// DoubleScore and Rage, each times 2), but credits are not raised.
		for (int kill = 1; kill <= 6; kill++)
			announcer.ActivateEvent(AnounceEvent.Kill);
		Assert.Equal(300 + (100 + 200 + 300 + 500) * 8, (int)Game.Score);
		Assert.Equal(30 + 10 + 20 + 30 + 50, (int)Game.Credits);
	}

	[Fact]
	public void ASupplyWaitsForItsCooldownAfterItsEffectEndsAndTheEndOfARunResetsIt()
	{
		Upgrade(1, 1f, 1f, 1, 0f, 0f);
		Conf.AddSupply(2, 2);
		Do("tap GameController StartGame", "tap IngameSupply(Clone) UseSupply", "wait 16");
		IngameSupply button = Get<IngameSupply>("IngameSupply(Clone)");
		Assert.Empty(Game.GamePlayEffects);
		Do("tap IngameSupply(Clone) UseSupply");
		Assert.Equal(1, Conf.GetOwnedSupplies(2));
		Assert.Empty(Game.GamePlayEffects);
		// A use during the cooldown is refused and takes no unit. The fill shows 16 of the 30
		// cooldown seconds.
		Assert.Equal(16f / 30f, button.FgSprite.fillAmount, 1);
		Do("wait 14");
		Assert.Equal(1f, button.FgSprite.fillAmount);
		Do("tap IngameSupply(Clone) UseSupply");
		Assert.Equal(0, Conf.GetOwnedSupplies(2));
		Assert.Equal(new[] { EffectType.PowerUp }, Game.GamePlayEffects);
		Assert.Equal(0f, button.FgSprite.fillAmount, 2);
		Game.EndGame();
		// Ending the run fills the cooldown and puts the idle colour back, so the next run starts
		// ready.
		Assert.Equal(1f, button.FgSprite.fillAmount);
		Assert.Equal(button.IdleColor, button.BgSprite.color);
	}

	[Fact]
	public void VampiricHealsAndDeathHandKillsOnSomeHits()
	{
		Do("tap GameController StartGame", "wait 1.1");
		Game.TakeDamage(100f);
		AIController enemy = Enemies().Single();
		enemy.Hp = 1000f;
		// Each of the 40 small hits may heal. Any heal comes in steps of 5, and the total checked
		// is between 5 and 50.
		for (int hit = 0; hit < 40; hit++)
			enemy.AddDamage(1f);
		float healed = Game.Hp - 120f;
		Assert.InRange(healed, 5f, 50f);
		Assert.Equal(0f, healed % 5f);

		Start();
		Select(2, 1);
		Do("tap GameController StartGame", "wait 1.1");
		enemy = Enemies().Single();
		enemy.Hp = 1000f;
		// Hero 2 must kill the enemy with fewer than 200 hits of 1 damage against 1000 Hp, which
		// only a lethal hit can do. The loop stops as soon as the enemy is dead.
		for (int hit = 0; hit < 200 && enemy.isAlive; hit++)
			enemy.AddDamage(1f);
		Assert.False(enemy.isAlive);
		Assert.Equal("Lethal", Get<TMPro.TextMeshPro>("AnnouncementText").text);
	}

	[Fact]
	public void TheChosenEnemyIsFiredAtOnlyWithinRangeAndLetGoWhenDead()
	{
		Do("tap GameController StartGame", "wait 1.1", "tap TargetHud001 TargetSelected");
		AIController enemy = Enemies().Single();
		// While the enemy is the chosen target, its marker is faded to 0.25 alpha. After the enemy
		// dies, the marker is back at full alpha.
		Assert.Equal(0.25f, enemy.targetHud.image.color.a);
		Weapon weapon = Get<Weapon>("Player");
		Assert.True(weapon.isFiring);
		// 16 units away is out of range, so firing stops.
		enemy.cTransform.position = Game.Player.cTransform.position + new Vector3(16f, 0f, 0f);
		Do("wait 0.05");
		Assert.False(weapon.isFiring);
		TargetHudFollow marker = enemy.targetHud;
		enemy.AddDamage(1000f);
		Do("wait 0.1");
		Assert.False(weapon.isFiring);
		Assert.Equal(1f, marker.image.color.a);
	}

	[Fact]
	public void ThePlayerWalksTheGridToUnwalkedNeighbourNodes()
	{
		Do("tap GameController StartGame");
		List<WaypointNode> walked = new List<WaypointNode> { Game.Player.currentWaypoint };
		while (walked.Count < 8)
		{
			WaypointNode from = walked[walked.Count - 1];
			Assert.True(RunUntil(() => Game.Player.currentWaypoint != from, 3f));
			Assert.True(Vector3.Distance(from.Position, Game.Player.cTransform.position) <= 0.05f);
			// The player reaches a node within 0.05 units before moving on, and each node walked
			// so far has been walked exactly once.
			Assert.Equal(1, from.WalkedTimes);
			WaypointNode to = Game.Player.currentWaypoint;
			// Each step goes to a walkable neighbour, one cell or less away on each axis, that has
			// not been walked yet.
			Assert.True(to.Walkable && Math.Abs(to.xPos - from.xPos) <= 1 && Math.Abs(to.yPos - from.yPos) <= 1);
			Assert.DoesNotContain(to, walked);
			walked.Add(to);
		}

		// Walled in on every side, the player stays on its node.
		WaypointManager grid = Get<WaypointManager>("WaypointManager");
		WaypointNode at = Game.Player.currentWaypoint;
		foreach (WaypointNode node in grid.GetWaypointsAround(at))
			node.Walkable = false;
		Do("wait 3");
		Assert.Same(at, Game.Player.currentWaypoint);

		// A grid placed away from the origin maps a position to the node there.
		GameObject go = new GameObject("OffOrigin");
		// The object starts inactive so the grid size and node radius are set before the
		// component's Awake runs, which waits until the object is activated.
		go.SetActive(false);
		go.transform.position = new Vector3(100f, 0f, 50f);
		WaypointManager moved = go.AddComponent<WaypointManager>();
		moved.gridWorldSize = new Vector2(40f, 40f);
		moved.nodeRadius = 2f;
		go.SetActive(true);
		// The 40 by 40 grid is centred on (100, 50) with nodes 4 units wide, so node centres lie
		// at 82, 86 and so on up to 118 on x, and from 32 to 68 on z. The node at (94, 56) must
		// map to itself.
		Assert.Equal(new Vector3(94f, 0f, 56f), moved.GetWaypoint(new Vector3(94f, 0f, 56f)).Position);
	}
}
