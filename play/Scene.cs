// The game's one scene (menu and run share it), built in code the way a scene file would hold it:
// the GameObjects, components and prefabs of src/ wired as the files expect, with blank
// placeholders for art and effects. The start (Program) and the tests both build it here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using PathologicalGames;
using TMPro;

namespace Play
{
	/// <summary>
	/// Build's steps share the static fields below, and their order matters. BuildDialogs makes the
	/// windows that Win looks up, so it runs before every step that calls Win. BuildWorld sets
	/// Player before BuildCamera reads it. BuildCamera makes GameCamera before BuildMenu finds it
	/// by name. Game exists before BuildHud binds labels to it.
	/// </summary>
	public static class Scene
	{
		/// <summary>
		/// Each layer is also used as a mask bit, written 1 &lt;&lt; layer; for example GroundLayer
		/// 8 gives 256 and ObstacleLayer 12 gives 4096.
		/// </summary>
		public const int UiLayer = 5, GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, PropsLayer = 11, ObstacleLayer = 12;

		/// <summary>What shots and projectiles can hit: ground, enemies and obstacles.</summary>
		public const int ShotMask = (1 << GroundLayer) | (1 << EnemyLayer) | (1 << ObstacleLayer);

		/// <summary>
		/// Build assigns these afresh on every call, so they point at the latest scene only. The
		/// later steps parent their UI under UiRoot or Hud.
		/// </summary>
		public static GameObject UiRoot, Hud, Player;
		public static GameController Game;

		/// <summary>The SpaceD_Spells asset; it belongs to no GameObject.</summary>
		public static SpaceD_Spells Spells;

		/// <summary>
		/// Unloads the previous scene (its behaviours get OnDisable and OnDestroy, so their static
		/// subscriptions end), empties the world with StandIn.Reset and builds the scene. No frame
		/// runs: Start and the first Update come with the first StandIn.Step.
		/// </summary>
		public static void Build(string persistentDataPath)
		{
			// Passing true includes inactive objects, so hidden windows and inactive hero models
			// go too. Only roots are destroyed, because their children go with them. After a root
			// is gone, its children's transforms compare equal to null, so the null check skips
			// them. DestroyImmediate ensures the FindObjectOfType calls further down never meet an
			// old object.
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
				if (t != null && t.parent == null) UnityEngine.Object.DestroyImmediate(t.gameObject);
			StandIn.Reset(persistentDataPath);

			GlobalController global = Obj("GlobalController").AddComponent<GlobalController>();
			// The DataContainer is read straight after AddComponent. It supplies the hero, weapon,
			// supply and mission lists whose counts size the models, store rows and textures built
			// below.
			DataContainer data = global.DataContainer;
			Game = Obj("GameController").AddComponent<GameController>();
			Obj("DialogController").AddComponent<DialogController>();
			Obj("UnityAdsManager").AddComponent<UnityAdsManager>();
			Obj("TapJoyStore").AddComponent<TapJoyGame>();

			// Obj copies a parent's layer to its children, so everything created under UiRoot
			// lands on UiLayer unless it is given another layer.
			UiRoot = Obj("UI Root", null, UiLayer);
			Camera uiCamera = Obj("UICamera", UiRoot).AddComponent<Camera>();
			uiCamera.orthographic = true;
			// This camera draws only the UI layer, and GameCamera draws every other layer, so each
			// layer is drawn by exactly one camera. Depth 1 places it after a camera left at the
			// default depth of 0.
			uiCamera.cullingMask = 1 << UiLayer;
			uiCamera.depth = 1;
			Hud = Obj("HUD", UiRoot);

			// The build order is fixed: world before camera, because the camera follows Player;
			// dialogs before menu, stores, social and hero screen, because they all fetch windows
			// through Win.
			BuildPools();
			BuildWorld(data);
			BuildCamera();
			BuildDialogs();
			BuildMenu();
			BuildStores(data);
			BuildSocial(data);
			BuildHeroScreen(data);
			BuildHud();
			BuildKit();

			Game.hudParentGo = Hud;
			// GameObject.Find matches active objects by name. GameCamera is an active root made in
			// BuildCamera.
			Game.mainCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
			Game.Player = Player.GetComponent<PlayerController>();
			// FindObjectOfType returns only active objects, and it returns null when none exists.
			// That is why AnnouncerManager is switched back on after it has been wired.
			Game.AnnouncerManager = UnityEngine.Object.FindObjectOfType<AnnouncerManager>();
			Game.AISpawner = UnityEngine.Object.FindObjectOfType<AISpawner>();
			Game.PropsSpawner = UnityEngine.Object.FindObjectOfType<PropsSpawner>();
			Game.CameraManager = UnityEngine.Object.FindObjectOfType<CameraManager>();
			Game.MenuData = UnityEngine.Object.FindObjectOfType<MenuData>();
		}

		#region The run: ground, waypoints, player, spawners, camera

		static void BuildWorld(DataContainer data)
		{
			GameObject ground = Obj("Ground", null, GroundLayer);
			ground.tag = "Terrain";
			BoxCollider groundBox = ground.AddComponent<BoxCollider>();
			// A height-1 box centred at y -0.5 puts the top face at y 0. With size 60 it spans -30
			// to 30 on both x and z.
			groundBox.center = new Vector3(0f, -0.5f, 0f);
			groundBox.size = new Vector3(60f, 1f, 60f);
			// The rocks go on ObstacleLayer, which is the layer the waypoint grid treats as
			// unwalkable below.
			Rock("Rock1", new Vector3(10f, 1f, 10f));
			Rock("Rock2", new Vector3(-10f, 1f, 6f));

			// WaypointManager builds its grid in Awake, so it is wired while inactive.
			GameObject wpGo = Obj("WaypointManager");
			wpGo.SetActive(false);
			WaypointManager waypoints = wpGo.AddComponent<WaypointManager>();
			// The 40×40 grid area fits inside the ground's 60×60 box.
			waypoints.gridWorldSize = new Vector2(40f, 40f);
			waypoints.nodeRadius = 2f;
			// Only obstacles (bit 4096) block nodes, and only ground (bit 256) is scanned for
			// height.
			waypoints.unwalkableMask = 1 << ObstacleLayer;
			waypoints.layerScanHeightMask = 1 << GroundLayer;
			// Reactivating the object runs WaypointManager's Awake, now with all four fields
			// already set.
			wpGo.SetActive(true);

			Player = Obj("Player", null, PlayerLayer);
			Player.tag = "Player";
			SphereCollider body = Player.AddComponent<SphereCollider>();
			// A sphere centred 1 unit up with radius 0.5 spans heights 0.5 to 1.5 above the
			// player's origin.
			body.center = new Vector3(0f, 1f, 0f);
			body.radius = 0.5f;
			Player.AddComponent<Rigidbody>();
			// The walk animation's footstep event.
			Player.AddComponent<Animator>().AddEvent("Walking", "PlayFootstep");
			Player.AddComponent<AnimatorEventsListener>();
			// Two feet are made, at x -0.15 and x 0.15. The negative side is named FootL. Both
			// inherit PlayerLayer from Player.
			foreach (float side in new float[] { -0.15f, 0.15f })
			{
				FootstepTrigger foot = Obj(side < 0 ? "FootL" : "FootR", Player).AddComponent<FootstepTrigger>();
				foot.transform.localPosition = new Vector3(side, 0.05f, 0f);
				foot.Sounds = new string[] { "Footstep" };
			}

			// One model a hero, each holding one weapon object a weapon, in id order.
			List<PlayerModel> heroes = SortedHeroes(data);
			// Heroes and weapons are both sorted by Id, so index h or w means the same hero or
			// weapon here and in BuildHeroScreen.
			List<WeaponModel> weapons = SortedWeapons(data);
			PlayerModelUI[] models = new PlayerModelUI[heroes.Count];
			for (int h = 0; h < heroes.Count; h++)
			{
				GameObject model = Obj("Hero" + heroes[h].Id, Player);
				// JetPacks and AimBones are empty arrays rather than null. Weapons gets one slot
				// for each weapon model.
				models[h] = new PlayerModelUI { Model = model, JetPacks = new GameObject[0], AimBones = new Transform[0], Weapons = new WeaponModelUI[weapons.Count] };
				for (int w = 0; w < weapons.Count; w++)
				{
					// The name joins the hero id and the weapon type, so every hero–weapon pair
					// gets its own object name.
					GameObject weapon = Obj("Hero" + heroes[h].Id + "_" + weapons[w].WeaponType, model);
					GameObject firePoint = Obj("FirePoint", weapon);
					// The fire point sits 0.3 to the side, 1.2 up and 0.6 forward of its weapon
					// object.
					firePoint.transform.localPosition = new Vector3(0.3f, 1.2f, 0.6f);
					models[h].Weapons[w] = new WeaponModelUI { Model = weapon, WeaponType = weapons[w].WeaponType, FirePoint = firePoint.transform };
					weapon.SetActive(false);
				}
				// Every hero model and every weapon starts inactive; nothing in this method turns
				// one on.
				model.SetActive(false);
			}

			// Weapon and PlayerController hold references to each other, so both links are set:
			// player.Weapon and gun.Player.
			Weapon gun = Player.AddComponent<Weapon>();
			gun.layerMask = ShotMask;
			PlayerController player = Player.AddComponent<PlayerController>();
			player.waypointManager = waypoints;
			player.Weapon = gun;
			player.PlayerModels = models;
			gun.Player = player;

			// Both spawners share the same PlayerController and the same waypoint grid as the
			// player.
			AISpawner aiSpawner = Obj("AISpawner").AddComponent<AISpawner>();
			aiSpawner.Player = player;
			aiSpawner.waypointManager = waypoints;
			PropsSpawner propsSpawner = Obj("PropsSpawner").AddComponent<PropsSpawner>();
			propsSpawner.Player = player;
			propsSpawner.waypointManager = waypoints;
		}

		static void Rock(string name, Vector3 position)
		{
			GameObject rock = Obj(name, null, ObstacleLayer);
			rock.transform.position = position;
			// A box 2 units tall, centred on a rock placed at y 1, has its bottom at y 0, on the
			// ground's top face.
			rock.AddComponent<BoxCollider>().size = new Vector3(3f, 2f, 3f);
		}

		static void BuildCamera()
		{
			// The pivot follows the player and turns with drags; the camera stands behind the pivot.
			GameObject pivot = Obj("CameraPivot");
			CameraPivot cameraPivot = pivot.AddComponent<CameraPivot>();
			cameraPivot.followTransform = Player.transform;
			GameObject pivotStart = Obj("CameraPivotStart");
			// The pivot starts at (0,1,0) and the camera at (0,6,-10). That puts the camera 5
			// units above the pivot and 10 units behind it.
			pivotStart.transform.position = new Vector3(0f, 1f, 0f);
			GameObject cameraStart = Obj("CameraStart");
			cameraStart.transform.position = new Vector3(0f, 6f, -10f);

			GameObject cam = Obj("GameCamera");
			cam.tag = "MainCamera";
			cam.transform.position = cameraStart.transform.position;
			// The complement of the UI bit, so this camera draws every layer except UiLayer.
			cam.AddComponent<Camera>().cullingMask = ~(1 << UiLayer);
			cam.AddComponent<DynamicFogAndMist.DynamicFog>();
			cam.AddComponent<FxPro>();
			cam.AddComponent<RtsCamera>();
			CameraManager manager = cam.AddComponent<CameraManager>();
			// The manager targets the pivot, and it also gets both start transforms to return to.
			manager.target = pivot;
			manager.cameraStartPos = cameraStart.transform;
			manager.cameraPivot = pivot.transform;
			manager.cameraPivotStartPos = pivotStart.transform;
		}

		#endregion

		#region Pools and prefabs spawned by name

		static void BuildPools()
		{
			// Pools are created and found by name. The strings "CharacterPool", "GamePool" and
			// "PropsPool" must match the Pool value that Effect gives each DespawnAfter. The HUD
			// pool's prefabs have no DespawnAfter.
			SpawnPool hud = PoolManager.Pools.Create("HUD");
			GameObject targetHud = Prefab("TargetHud", UiLayer);
			TargetHudFollow follow = targetHud.AddComponent<TargetHudFollow>();
			// The follower's image is a UISprite on the same prefab object.
			follow.image = targetHud.AddComponent<UISprite>();
			follow.image.spriteName = "target_marker";
			follow.orColor = Color.red;
			follow.posOffset = new Vector3(0f, 2.5f, 0f);
			hud.AddPrefab(targetHud);
			foreach (string name in new string[] { "ArtifactHud", "HpHud", "LootHud" })
			{
				GameObject propHud = Prefab(name, UiLayer);
				PropsHudFollow propFollow = propHud.AddComponent<PropsHudFollow>();
				propFollow.image = propHud.AddComponent<UISprite>();
				// The sprite name is the prefab name in lower case; for example "HpHud" becomes
				// "hphud".
				propFollow.image.spriteName = name.ToLowerInvariant();
				propFollow.orColor = Color.white;
				propFollow.posOffset = new Vector3(0f, 1.5f, 0f);
				hud.AddPrefab(propHud);
			}

			SpawnPool characters = PoolManager.Pools.Create("CharacterPool");
			// Two alien kinds share one layout, built by Alien, and differ only in type and move
			// speed: 3 and 2.5.
			characters.AddPrefab(Alien("Alien1", AIType.Alien1, 3f));
			characters.AddPrefab(Alien("Alien2", AIType.Alien2, 2.5f));
			// The spawn effect lives in CharacterPool, so its DespawnAfter returns it there, not
			// to GamePool.
			characters.AddPrefab(Effect("AlienSpawnFx", "CharacterPool", 1f));

			SpawnPool game = PoolManager.Pools.Create("GamePool");
			game.AddPrefab(Projectile("SoloGunBullet", ProjectileType.SoloGun));
			game.AddPrefab(Projectile("PlasmagunProjectile", ProjectileType.PlasmaGun));
			game.AddPrefab(Projectile("VulcanProjectile", ProjectileType.Vulcan));
			game.AddPrefab(Projectile("SeekerProjectile", ProjectileType.Seeker));
			GameObject shotgun = Effect("ShotgunBullet", "GamePool", 0.5f);
			shotgun.AddComponent<ShotgunProjectile>();
			ParticleSystem pellets = shotgun.AddComponent<ParticleSystem>();
			// The shotgun prefab holds both a ShotgunProjectile and a particle system set to 10
			// particles, a 5-degree spread and a range of 12.
			pellets.particleCount = 10;
			pellets.spreadAngle = 5f;
			pellets.range = 12f;
			game.AddPrefab(shotgun);
			foreach (string name in new string[] { "SniperTrail", "RailgunTrail", "PlasmaBeamTrail" })
			{
				GameObject trail = Effect(name, "GamePool", 0.3f);
				WeaponBeam beam = trail.AddComponent<WeaponBeam>();
				// Each trail has two frames, named after the prefab with "_0" and "_1". The frames
				// step every 0.05 s, and the trail returns to its pool after 0.3 s.
				beam.BeamFrames = new Texture[] { Tex(name + "_0"), Tex(name + "_1") };
				beam.FrameStep = 0.05f;
				beam.beamScale = 1f;
				game.AddPrefab(trail);
			}
			// Muzzle flashes are made for seven weapons and last 0.1 s, giving names such as
			// "SoloGunMuzzle".
			foreach (string weapon in new string[] { "SoloGun", "Plasmagun", "VulcanRifle", "SniperRifle", "Railgun", "Seeker", "PlasmaBeam" })
				game.AddPrefab(Effect(weapon + "Muzzle", "GamePool", 0.1f));
			// Impacts cover the same seven weapons plus Shotgun, so Shotgun has an impact here but
			// no muzzle.
			foreach (string weapon in new string[] { "SoloGun", "Plasmagun", "VulcanRifle", "SniperRifle", "Railgun", "Seeker", "PlasmaBeam", "Shotgun" })
				game.AddPrefab(Effect(weapon + "Impact", "GamePool", 0.5f));
			game.AddPrefab(Effect("DeadEvaporation", "GamePool", 1f));

			SpawnPool props = PoolManager.Pools.Create("PropsPool");
			// Every prop shares one layout, built by Prop, and differs only in the component type
			// added.
			props.AddPrefab(Prop<ArtifactProp>("Artifact1"));
			props.AddPrefab(Prop<ArtifactProp>("Artifact2"));
			props.AddPrefab(Prop<HpProp>("HpProp"));
			props.AddPrefab(Prop<LootProp>("LootProp"));
			foreach (string name in new string[] { "ArtifactPickup", "HpPickup", "LootPickup" })
				props.AddPrefab(Effect(name, "PropsPool", 1f));
		}

		static GameObject Alien(string name, AIType type, float speed)
		{
			GameObject alien = Prefab(name, EnemyLayer);
			alien.tag = "AI";
			// The Body child holds the skinned renderer that AIController is given. It starts with
			// the base material; the disintegrate material is stored alongside it.
			SkinnedMeshRenderer skin = Obj("Body", alien).AddComponent<SkinnedMeshRenderer>();
			GameObject aimPoint = Obj("AimPoint", alien);
			aimPoint.transform.localPosition = new Vector3(0f, 1f, 0f);
			BoxCollider box = alien.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(1f, 2f, 1f);
			Animator animator = alien.AddComponent<Animator>();
			// "Attacking" fires PlayerAttack and "Running" fires PlayFootstep; the listener is
			// added right after the Animator.
			animator.AddEvent("Attacking", "PlayerAttack");
			animator.AddEvent("Running", "PlayFootstep");
			alien.AddComponent<AnimatorEventsListener>();
			alien.AddComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().MoveSpeed = speed;
			alien.AddComponent<ShadowProjector>();
			alien.AddComponent<MapMarker>();
			AIController ai = alien.AddComponent<AIController>();
			ai.Type = type;
			ai.smRenderer = skin;
			ai.baseMaterial = new Material { name = name + "Skin" };
			ai.deadMaterial = new Material { name = name + "Disintegrate" };
			skin.sharedMaterial = ai.baseMaterial;
			ai.AimPoint = aimPoint.transform;
			return alien;
		}

		static GameObject Projectile(string name, ProjectileType type)
		{
			// Projectiles sit on layer 0, which ShotMask leaves out, but they hit the same layers
			// as the player's Weapon.
			GameObject bullet = Prefab(name, 0);
			WeaponProjectile projectile = bullet.AddComponent<WeaponProjectile>();
			projectile.fxType = type;
			projectile.layerMask = ShotMask;
			return bullet;
		}

		static GameObject Prop<T>(string name) where T : Component
		{
			GameObject prop = Prefab(name, PropsLayer);
			// Props are picked up through a trigger sphere of radius 1 on PropsLayer, not through
			// a solid collider.
			SphereCollider trigger = prop.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 1f;
			prop.AddComponent<MapMarker>();
			prop.AddComponent<T>();
			return prop;
		}

		/// <summary>A blank effect that goes back to its pool after a while, as the real effects do.</summary>
		static GameObject Effect(string name, string pool, float seconds)
		{
			// Effects sit on layer 0. Seconds is how long each spawned copy stays out before
			// DespawnAfter returns it.
			GameObject fx = Prefab(name, 0);
			DespawnAfter despawn = fx.AddComponent<DespawnAfter>();
			despawn.Pool = pool;
			despawn.Seconds = seconds;
			return fx;
		}

		#endregion

		#region Windows, menu, stores, social, hero screen, HUD

		static void BuildDialogs()
		{
			// All 15 windows are created hidden. Every DialogController id passed to Win below
			// must fall in 1..15, or Win fails.
			for (int id = 1; id <= 15; id++)
				Window(id);
			Label("Message", Win(DialogController.EXIT_DLG), "Exit?");
			DialogText(DialogController.NO_FUNDS_DLG, "NofundsMsg", "NofundsSuggest", "NofundsQuantity", "NofundsPrice", "NofundsSprite");
			DialogText(DialogController.PURCHASE_EXECUTED_DLG, "RewardTitle", "RewardMsg", "RewardSprite");
			DialogText(DialogController.GENERAL_DLG, "DialogTitle", "DialogMessage");
			DialogText(DialogController.MISSION_AWARD_DLG, "RewardTitle", "RewardMsg", "RewardSprite", "RewardSprite2");
			Label("Message", Win(DialogController.SPECIAL_IAP_OFFER), "Special offer");
			Label("Message", Win(DialogController.TUTORIAL_FLICK), "Flick to turn");
			Label("Message", Win(DialogController.TUTORIAL_CLICK), "Tap a marker to fire");
		}

		/// <summary>Labels (sprites for *Sprite*) showing DialogController's texts; they print when shown.</summary>
		static void DialogText(int id, params string[] members)
		{
			// DialogController is searched for again on each call; Build created it as an active
			// root.
			DialogController dialogs = UnityEngine.Object.FindObjectOfType<DialogController>();
			foreach (string member in members)
			{
				GameObject g = Obj(member, Win(id));
				// Members containing "Sprite", such as "NofundsSprite" or "RewardSprite2", get a
				// UISprite. All others get a UILabel.
				if (member.Contains("Sprite")) g.AddComponent<UISprite>();
				else g.AddComponent<UILabel>();
				// Report makes Bind print this text whenever its window's "shown" entry appears in
				// the log.
				BindTo(g, dialogs, member).Report = true;
			}
		}

		static void BuildMenu()
		{
			GameObject menu = Obj("MenuData", UiRoot);
			MenuData menuData = menu.AddComponent<MenuData>();
			// Each label shows a MenuData member read by name every frame, so the strings must
			// match member names exactly.
			BoundLabel("Credits", menu, menuData, "PlayerCreditsStr");
			BoundLabel("Score", menu, menuData, "PlayerScoreStr");
			BoundLabel("Version", menu, menuData, "AppVersion");
			BoundLabel("RankName", menu, menuData, "CurrentRankName");
			BoundLabel("RankBonus", menu, menuData, "RankBonusNf");
			GameObject rankIco = Obj("RankIco", menu);
			rankIco.AddComponent<UISprite>();
			BindTo(rankIco, menuData, "CurrentRankIcoStr");

			GameObject holder = Obj("MissionHolder", menu);
			// The missions table lives inside the missions window. Its grid stacks the rows
			// vertically.
			MissionsTable table = Obj("MissionsTable", Win(DialogController.MISSIONS_DLG)).AddComponent<MissionsTable>();
			table.missionsGrid = Obj("MissionsGrid", table.gameObject).AddComponent<UIGrid>();
			table.missionsGrid.arrangement = UIGrid.Arrangement.Vertical;
			table.missionItemPrefab = MissionItemPrefab();

			MissionsManager missions = Obj("MissionsManager").AddComponent<MissionsManager>();
			missions.MissionHolder = holder;
			// The mission name, progress bar and objective parts are TextMeshPro or UISprite
			// children, made by the Text and Sprite helpers.
			missions.MissionName = Text("MissionName", holder);
			missions.Progressbar = Sprite("MissionProgress", holder, "progress");
			missions.MissionsTable = table;
			missions.ObjectivesGrid = Obj("ObjectivesGrid", Hud).AddComponent<UIGrid>();
			GameObject objective = Prefab("ObjectiveUI", UiLayer);
			MissionObjectiveUI objectiveUi = objective.AddComponent<MissionObjectiveUI>();
			objectiveUi.Icon = Sprite("Icon", objective);
			objectiveUi.ProgText = Text("Progress", objective);
			missions.ObjectiveUIPrefab = objective;

			// Main-menu toggles in the options window, in-game ones in the in-game menu.
			SettingsManager settings = Obj("SettingsManager").AddComponent<SettingsManager>();
			// GameCamera already exists, because BuildCamera ran before BuildMenu.
			settings.GameCamera = GameObject.Find("GameCamera");
			GameObject options = Win(DialogController.OPTIONS_DLG);
			GameObject igMenu = Obj("IngameMenu", Hud);
			// Audio toggles use group 0. The three main-menu quality toggles share group 1, and
			// the three in-game ones share group 2. All toggles in a group call the same handler.
			settings.MAudio = Toggle("MAudio", options, 0, settings.MuteAudio);
			settings.LowQ = Toggle("LowQ", options, 1, settings.SetQuality);
			settings.MediumQ = Toggle("MediumQ", options, 1, settings.SetQuality);
			settings.HighQ = Toggle("HighQ", options, 1, settings.SetQuality);
			settings.IgMAudio = Toggle("IgMAudio", igMenu, 0, settings.IgMuteAudio);
			settings.IgLowQ = Toggle("IgLowQ", igMenu, 2, settings.SetIgQuality);
			settings.IgMediumQ = Toggle("IgMediumQ", igMenu, 2, settings.SetIgQuality);
			settings.IgHighQ = Toggle("IgHighQ", igMenu, 2, settings.SetIgQuality);
		}

		static GameObject MissionItemPrefab()
		{
			GameObject row = Prefab("MissionItem", UiLayer);
			GameObject background = Obj("Background", row);
			MissionItemUI item = row.AddComponent<MissionItemUI>();
			item.Background = background.AddComponent<UISprite>();
			item.Nr = Label("Nr", row);
			item.Name = Label("Name", row);
			item.Desc = Label("Desc", row);
			item.Unlocked = Obj("Unlocked", row);
			item.Locked = Obj("Locked", row);
			item.Completed = Obj("Completed", row);
			item.SkipPrice = Label("SkipPrice", row);
			item.RewardIco = Sprite("RewardIco", row);
			item.RewardCredits = Label("RewardCredits", row);
			return row;
		}

		static void BuildStores(DataContainer data)
		{
			// AndroidStoreManager first: it loads the catalogue in Awake and StoreProxy listens to it.
			AndroidStoreManager android = Obj("AndroidStoreManager").AddComponent<AndroidStoreManager>();
			IosStoreManager ios = Obj("IosStoreManager").AddComponent<IosStoreManager>();

			GameObject store = Win(DialogController.STORE_DLG);
			UIGrid grid = Obj("StoreGrid", store).AddComponent<UIGrid>();
			// The packs CreditsPack1 to CreditsPack4 use "iap_1" to "iap_4", and the boosters use
			// "iap_5" and "iap_6", making six priced rows in the grid.
			for (int i = 1; i <= 4; i++)
				PriceRow("CreditsPack" + i, grid.gameObject, "iap_" + i);
			StoreProxy proxy = Obj("StoreProxy").AddComponent<StoreProxy>();
			proxy.AndroidStoreManager = android;
			proxy.IosStoreManager = ios;
			proxy.StoreGrid = grid;
			proxy.CreditsBoosterGO = PriceRow("CreditsBooster", grid.gameObject, "iap_5");
			proxy.PointsBoosterGO = PriceRow("PointsBooster", grid.gameObject, "iap_6");
			proxy.RateOnStoreGO = Obj("RateOnStore", grid.gameObject);
			proxy.RateOnStoreSprite = Sprite("RateOnStoreSprite", proxy.RateOnStoreGO);
			proxy.RestoreStoreGO = Obj("RestoreStore", grid.gameObject);
			proxy.FbConnectGO = Obj("FbConnect", grid.gameObject);
			proxy.FbShareGO = Obj("FbShare", grid.gameObject);

			// The supply store: one row a supply of the data (StoreProxy gives each its supply).
			GameObject supplies = Obj("SupplyStoreGrid", Win(DialogController.IG_STORE_DLG));
			supplies.AddComponent<UIGrid>();
			// Rows are numbered from 1, StoreItem1 to StoreItemN, one per supply model; with no
			// supply models, no rows are made.
			for (int i = 1; i <= data.SupplyModels.Count; i++)
			{
				GameObject row = Obj("StoreItem" + i, supplies);
				StoreItem item = row.AddComponent<StoreItem>();
				item.ProductsOwned = Label("ProductsOwned", row);
				item.ProductName = Label("ProductName", row);
				item.ProductDesc = Label("ProductDesc", row);
				item.EffectDuration = Label("EffectDuration", row);
				item.ProductPrice = Label("ProductPrice", row);
				item.ProductIcon = Sprite("ProductIcon", row);
				item.coinsTxt = Label("UpgradePrice", row);
				item.progresssBar = Obj("UpgradeBar", row).AddComponent<UIProgressBar>();
				item.upgradeButton = Obj("UpgradeButton", row);
			}

			IngameSupplyManager ingame = Obj("IngameSupplyManager").AddComponent<IngameSupplyManager>();
			ingame.IngameSuppliesGrid = Obj("SuppliesGrid", Hud).AddComponent<UIGrid>();
			GameObject button = Prefab("IngameSupply", UiLayer);
			IngameSupply supply = button.AddComponent<IngameSupply>();
			supply.BgSprite = Sprite("Bg", button);
			supply.FgSprite = Sprite("Fg", button);
			supply.suppliesNr = Text("Count", button);
			// In-use supplies are tinted (1, 0.8, 0); idle ones stay white.
			supply.InUseColor = new Color(1f, 0.8f, 0f, 1f);
			supply.IdleColor = Color.white;
			ingame.IngameSupplyPrefab = button;
		}

		static GameObject PriceRow(string name, GameObject parent, string iap)
		{
			GameObject row = Obj(name, parent);
			UILabel price = Label("Price", row);
			StorePriceUpdater updater = row.AddComponent<StorePriceUpdater>();
			updater.priceLabel = price;
			updater.androidIap = iap;
			// Android and iOS use the same product id for each row.
			updater.iosIap = iap;
			return row;
		}

		static void BuildSocial(DataContainer data)
		{
			Obj("GoogleGame").AddComponent<GoogleGame>();
			Obj("IosGame").AddComponent<IosGame>();
			TwitterGame twitter = Obj("TwitterGame").AddComponent<TwitterGame>();
			// One picture a rank: a first rank and one more a mission.
			twitter.AchTextures = new Texture2D[data.MissionModels.Count + 1];
			// The names are 1-based while the array is 0-based. For example, 10 missions give 11
			// textures, named "rank_post_1" to "rank_post_11".
			for (int i = 0; i < twitter.AchTextures.Length; i++)
				twitter.AchTextures[i] = Tex("rank_post_" + (i + 1));
			twitter.ScoreTexture = Tex("score_post");

			GameObject ranking = Win(DialogController.RANKING_SELECT_DLG);
			GameObject row = Prefab("RankItem", UiLayer);
			GameObject background = Obj("Background", row);
			RankItemUI item = row.AddComponent<RankItemUI>();
			item.Background = background.AddComponent<UISprite>();
			item.Rank = Label("Rank", row);
			item.Name = Label("Name", row);
			item.Score = Label("Score", row);
			item.Avatar = Obj("Avatar", row).AddComponent<UITexture>();

			SocialController social = Obj("SocialController").AddComponent<SocialController>();
			social.Username = "Player";
			social.UserTexture = Tex("user");
			social.RankItemPrefab = row;
			// Each list has an active and an inactive holder in the ranking window. The entry
			// grids sit under the active holders and stack vertically.
			social.highScoresActive = Obj("HighScoresActive", ranking);
			social.highScoresInactive = Obj("HighScoresInactive", ranking);
			social.HighScoresHolder = Obj("HighScores", social.highScoresActive);
			social.HighScoresHolder.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
			social.topRunsActive = Obj("TopRunsActive", ranking);
			social.topRunsInactive = Obj("TopRunsInactive", ranking);
			social.TopRunsHolder = Obj("TopRuns", social.topRunsActive);
			social.TopRunsHolder.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
			social.topRunsLoginIco = Sprite("TopRunsLoginIco", social.topRunsInactive);
			social.fbConnectBtn = Obj("FbConnectButton", ranking);
			social.fbInviteFriends = Obj("FbInviteFriends", ranking);
			// The invite button starts hidden; the connect button stays visible.
			social.fbInviteFriends.SetActive(false);
		}

		static void BuildHeroScreen(DataContainer data)
		{
			// The sorting and naming match BuildWorld, but these models hang under HeroStage with
			// a "MenuHero" prefix, and all start inactive.
			List<PlayerModel> heroes = SortedHeroes(data);
			List<WeaponModel> weapons = SortedWeapons(data);
			GameObject stage = Obj("HeroStage");
			HeroModel[] heroModels = new HeroModel[heroes.Count];
			for (int h = 0; h < heroes.Count; h++)
			{
				GameObject model = Obj("MenuHero" + heroes[h].Id, stage);
				heroModels[h] = new HeroModel { Model = model, Weapons = new GameObject[weapons.Count] };
				for (int w = 0; w < weapons.Count; w++)
				{
					heroModels[h].Weapons[w] = Obj("MenuHero" + heroes[h].Id + "_" + weapons[w].WeaponType, model);
					heroModels[h].Weapons[w].SetActive(false);
				}
				model.SetActive(false);
			}

			GameObject screen = Win(DialogController.PROFILE_DLG);
			GameObject managerGo = Obj("UIModelsManager");
			// The manager is an active root, not a child of the hidden profile window. The
			// window's labels bind to it by member name.
			UIModelsManager manager = managerGo.AddComponent<UIModelsManager>();
			manager.HeroModel = heroModels;
			BoundLabel("HeroName", screen, manager, "HeroName");
			BoundLabel("WeaponName", screen, manager, "WeaponName");
			manager.IsSelectedBtn = Obj("HeroSelected", screen);
			manager.IsLockedBtn = Obj("HeroLocked", screen);
			manager.IsSelectableBtn = Obj("SelectHeroButton", screen);
			manager.LockedHeroPanel = Obj("LockedHeroPanel", screen);
			manager.UnlockedHeroPanel = Obj("UnlockedHeroPanel", screen);
			manager.heroUnlockPrice = Text("HeroUnlockPrice", manager.LockedHeroPanel);
			manager.upgradeHP = Upgrade("UpgradeHp", manager.UnlockedHeroPanel);
			manager.upgradeDef = Upgrade("UpgradeDef", manager.UnlockedHeroPanel);
			manager.playerHpStats = new WeaponStatsUI { progresssBar = Obj("HpStats", screen).AddComponent<UIProgressBar>() };
			manager.playerDefStats = new WeaponStatsUI { progresssBar = Obj("DefStats", screen).AddComponent<UIProgressBar>() };
			manager.SaTitle = Text("SaTitle", screen);
			manager.SaDesc = Text("SaDesc", screen);
			manager.SaIco = Sprite("SaIco", screen);
			manager.IsWSelectedBtn = Obj("WeaponSelected", screen);
			manager.IsWLockedBtn = Obj("WeaponLocked", screen);
			manager.IsWSelectableBtn = Obj("SelectWeaponButton", screen);
			manager.LockedWeaponPanel = Obj("LockedWeaponPanel", screen);
			manager.UnlockedWeaponPanel = Obj("UnlockedWeaponPanel", screen);
			manager.weaponUnlockPrice = Text("WeaponUnlockPrice", manager.LockedWeaponPanel);
			manager.upgradeWeaponPower = Upgrade("UpgradePower", manager.UnlockedWeaponPanel);
			manager.upgradeWeaponRange = Upgrade("UpgradeRange", manager.UnlockedWeaponPanel);
			manager.weaponPowerStats = new WeaponStatsUI { progresssBar = Obj("PowerStats", screen).AddComponent<UIProgressBar>() };
			manager.weaponRangeStats = new WeaponStatsUI { progresssBar = Obj("RangeStats", screen).AddComponent<UIProgressBar>() };

			// The screen shows the saved selection each time it opens.
			Hook show = screen.AddComponent<Hook>();
			// Hook calls ResetHeroesView every time the profile window is enabled.
			show.Target = manager;
			show.Method = "ResetHeroesView";
		}

		static HeroUpgradeUI Upgrade(string name, GameObject parent)
		{
			// Children are named after the row, for example "UpgradeHpPrice", "UpgradeHpBar" and
			// "UpgradeHpButton".
			GameObject row = Obj(name, parent);
			return new HeroUpgradeUI
			{
				coinsTxt = Text(name + "Price", row),
				progresssBar = Obj(name + "Bar", row).AddComponent<UIProgressBar>(),
				upgradeButton = Obj(name + "Button", row)
			};
		}

		static void BuildHud()
		{
			// AnnouncerManager reads its holder in Awake, so it is wired while inactive.
			GameObject announcerGo = Obj("AnnouncerManager", Hud);
			announcerGo.SetActive(false);
			AnnouncerManager announcer = announcerGo.AddComponent<AnnouncerManager>();
			// The KOT duration is set to 3; the field name is used as it stands.
			announcer.timeKOTDurationn = 3f;
			announcer.AnnouncementHolder = Obj("Announcement", announcerGo).AddComponent<UIWidget>();
			announcer.AnnouncementText = Text("AnnouncementText", announcer.AnnouncementHolder.gameObject);
			// Reactivating runs AnnouncerManager's Awake with its holder and text already set.
			announcerGo.SetActive(true);

			// These HUD labels read Score, Credits and Hp from GameController by name every frame.
			BoundLabel("RunScore", Hud, Game, "Score");
			BoundLabel("RunCredits", Hud, Game, "Credits");
			BoundLabel("RunHp", Hud, Game, "Hp");
		}

		#endregion

		#region The kit's demo objects

		static void BuildKit()
		{
			GameObject kit = Obj("Kit", UiRoot);
			GameObject switchGo = Obj("WeaponSwitch", kit);
			SpaceD_WeaponSwitch weaponSwitch = switchGo.AddComponent<SpaceD_WeaponSwitch>();
			switchGo.AddComponent<UIPanel>();
			GameObject[] examples = new GameObject[3];
			for (int i = 0; i < examples.Length; i++)
				examples[i] = Obj("ExampleWeapon" + (i + 1), kit);
			AddExampleWeapons demo = Obj("WeaponSwitchDemo", kit).AddComponent<AddExampleWeapons>();
			// AddExampleWeapons keeps these fields non-public, so they are set by reflection
			// through SetPrivate.
			SetPrivate(demo, "weaponSwitch", weaponSwitch);
			SetPrivate(demo, "exampleWeapons", examples);
			SetPrivate(demo, "tip", Label("WeaponTip", kit, "Use the arrow keys"));

			GameObject stepBar = Obj("StepBar", kit);
			stepBar.AddComponent<SpaceD_StepBar>();
			stepBar.AddComponent<StepBarTest>();
			Obj("RadarCone", kit).AddComponent<RadarConeTest>();
			// One button gets "DemoScene"; the other leaves sceneName unset.
			Obj("LoadSceneButton", kit).AddComponent<DemoLoadScene>().sceneName = "DemoScene";
			Obj("LoadSceneButtonEmpty", kit).AddComponent<DemoLoadScene>();

			GameObject target = Obj("Target");
			GameObject targetBody = Obj("TargetBody", target);
			// The target regenerates 5 Hp. Its dead body and explosion are pool-free prefabs made
			// by Prefab.
			Health health = target.AddComponent<Health>();
			health.Hpregen = 5f;
			health.Hitsound = new AudioClip[] { new AudioClip { name = "TargetHit" } };
			health.Oldbody = targetBody;
			health.RootBody = target;
			health.Deadbody = Prefab("TargetDeadbody", 0);
			Obj("Bone", health.Deadbody);
			health.Deadbody.AddComponent<Rigidbody>();
			health.DeadbodyExplosion = Prefab("TargetExplosion", 0);

			// The spells asset is a ScriptableObject with no Transform, so the root-destroy loop
			// in Build never removes it. Each Build replaces it with a new instance.
			Spells = ScriptableObject.CreateInstance<SpaceD_Spells>();
			Spells.name = "SpaceD_Spells";
			Spells.spells = new SpellInfo[]
			{
				new SpellInfo { ID = 1, Name = "Fireball", Description = "Burns one foe", Range = 30f, Cooldown = 2f, CastTime = 1f, PowerCost = 20f, Flags = SpellInfo_Flags.Instant },
				new SpellInfo { ID = 2, Name = "Blizzard", Description = "Freezes an area", Range = 25f, Cooldown = 10f, CastTime = 3f, PowerCost = 60f, Flags = SpellInfo_Flags.Channeled | SpellInfo_Flags.Area },
				new SpellInfo { ID = 3, Name = "Fortitude", Description = "More health", Flags = SpellInfo_Flags.Passive }
			};
		}

		#endregion

		#region Helpers

		static GameObject Obj(string name, GameObject parent = null, int layer = -1)
		{
			GameObject g = new GameObject(name);
			// A child copies its parent's layer first, so an explicit layer overrides it.
			// SetParent with false keeps the child at local zero instead of keeping its world
			// pose.
			if (parent != null)
			{
				g.layer = parent.layer;
				g.transform.SetParent(parent.transform, false);
			}
			// The default of -1 means the object keeps either its parent's layer or layer 0.
			if (layer >= 0) g.layer = layer;
			return g;
		}

		static GameObject Prefab(string name, int layer)
		{
			GameObject g = StandIn.NewPrefab(name);
			// The layer is always set; effects and projectiles pass 0.
			g.layer = layer;
			return g;
		}

		static GameObject Window(int id)
		{
			GameObject w = Obj("Window" + id, UiRoot);
			// The window is deactivated before UIWindow is added, so it starts hidden and
			// UIWindow's Awake and OnEnable wait until it is first shown.
			w.SetActive(false);
			w.AddComponent<UIWindow>().WindowId = id;
			return w;
		}

		static GameObject Win(int id)
		{
			// Win finds a window through UIWindow.GetWindow, even while the window is inactive. An
			// id with no window makes .gameObject throw.
			return UIWindow.GetWindow(id).gameObject;
		}

		static UILabel Label(string name, GameObject parent, string text = "")
		{
			UILabel label = Obj(name, parent).AddComponent<UILabel>();
			label.text = text;
			return label;
		}

		static UILabel BoundLabel(string name, GameObject parent, Component source, string member)
		{
			UILabel label = Label(name, parent);
			// The label starts empty and is filled by Bind on enable and then every frame.
			BindTo(label.gameObject, source, member);
			return label;
		}

		static Bind BindTo(GameObject g, Component source, string member)
		{
			Bind bind = g.AddComponent<Bind>();
			bind.Source = source;
			bind.Member = member;
			return bind;
		}

		static UISprite Sprite(string name, GameObject parent, string spriteName = "")
		{
			UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
			sprite.spriteName = spriteName;
			return sprite;
		}

		static TextMeshPro Text(string name, GameObject parent)
		{
			return Obj(name, parent).AddComponent<TextMeshPro>();
		}

		/// <summary>A toggle bound to its handler, which runs whenever its value changes.</summary>
		static UIToggle Toggle(string name, GameObject parent, int group, System.Action onChange)
		{
			UIToggle toggle = Obj(name, parent).AddComponent<UIToggle>();
			toggle.group = group;
			// The handler runs whenever the toggle's value changes, wherever the toggle is set
			// from.
			toggle.onChange = onChange;
			return toggle;
		}

		static Texture2D Tex(string name)
		{
			// Each texture is a blank 4×4 image that carries only its name.
			return new Texture2D(4, 4) { name = name };
		}

		static List<PlayerModel> SortedHeroes(DataContainer data)
		{
			// The list is copied before sorting, so DataContainer's own PlayerModels keeps its
			// order.
			List<PlayerModel> list = new List<PlayerModel>(data.PlayerModels);
			list.Sort((a, b) => a.Id.CompareTo(b.Id));
			return list;
		}

		static List<WeaponModel> SortedWeapons(DataContainer data)
		{
			// The list is copied before sorting, so WeaponModels in DataContainer is not
			// reordered.
			List<WeaponModel> list = new List<WeaponModel>(data.WeaponModels);
			list.Sort((a, b) => a.Id.CompareTo(b.Id));
			return list;
		}

		/// <summary>For [SerializeField] private fields a scene file would set.</summary>
		static void SetPrivate(object target, string field, object value)
		{
			// The lookup covers public and non-public instance fields. A misspelled name makes
			// GetField return null, and SetValue then throws during Build.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		#endregion
	}

	/// <summary>
	/// A property binding as the scene's UI holds it: copies a member of a component into this
	/// object's label, sprite name or text every frame. With Report (dialog texts), the text is
	/// printed each time its window prints that it is shown.
	/// </summary>
	public class Bind : MonoBehaviour
	{
		public Component Source;
		public string Member;
		public bool Report;

		/// <summary>
		/// logSeen is the index of the next StandIn.Log entry to scan, so each entry is checked
		/// once.
		/// </summary>
		int logSeen;

		void OnEnable()
		{
			// Filling the value on enable means a window shows current text from its first frame.
			Refresh();
		}

		void LateUpdate()
		{
			// The value is refreshed every frame, whether or not Report is set.
			string value = Refresh();
			if (!Report) return;
			UIWindow window = GetComponentInParent<UIWindow>();
			// Objects outside any window match "window 0 shown", an entry no window can produce,
			// since window ids start at 1.
			string shown = "window " + (window != null ? window.WindowId : 0) + " shown";
			bool print = false;
			// If the log has shrunk below logSeen, as after it is cleared, scanning starts again
			// from the top.
			if (logSeen > StandIn.Log.Count) logSeen = 0;
			// Only entries added since the last frame are checked; any exact match of the shown
			// text sets print.
			for (; logSeen < StandIn.Log.Count; logSeen++)
				if (StandIn.Log[logSeen] == shown) print = true;
			if (print && !string.IsNullOrEmpty(value))
			{
				// Newlines become " / ", so "a\nb" prints as "  Name: a / b" on one line.
				StandIn.Print("  " + name + ": " + value.Replace("\n", " / "));
				// After printing, the scan index moves to the log's current end. An empty or null
				// value prints nothing, but the loop has already moved past those entries.
				logSeen = StandIn.Log.Count;
			}
		}

		string Refresh()
		{
			// With no Source, nothing is written and null is returned, so Report prints nothing.
			if (Source == null) return null;
			// The member is read by name and turned into plain text by Commands before it is
			// written.
			string s = Commands.Plain(Commands.Read(Source, Member));
			UILabel label = GetComponent<UILabel>();
			// The text goes to every one of UILabel, UISprite and TextMeshPro present on this
			// object; for a sprite, the text is the sprite name.
			if (label != null) label.text = s;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = s;
			TextMeshPro text = GetComponent<TextMeshPro>();
			if (text != null) text.text = s;
			return s;
		}
	}

	/// <summary>An event binding: calls Target's method each time the object is shown.</summary>
	public class Hook : MonoBehaviour
	{
		public Component Target;
		public string Method;

		void OnEnable()
		{
			// GetMethod with Type.EmptyTypes finds only a public parameterless method of that
			// name, and it runs on every activation, not just the first.
			if (Target != null) Target.GetType().GetMethod(Method, Type.EmptyTypes).Invoke(Target, null);
		}
	}

	/// <summary>A placeholder effect's lifetime: back to its pool Seconds after each spawn.</summary>
	public class DespawnAfter : MonoBehaviour
	{
		public string Pool;
		public float Seconds = 0.5f;
		/// <summary>
		/// left is 0 until the first OnSpawned, so the countdown begins only with a spawn.
		/// </summary>
		float left;

		void OnSpawned()
		{
			// Each spawn restarts the timer. For example, Seconds 0.5 at 60 frames per second
			// lasts about 30 frames.
			left = Seconds;
		}

		void Update()
		{
			left -= Time.deltaTime;
			// The IsSpawned check means an object already back in its pool, or never spawned, is
			// left alone even while left stays at or below 0.
			if (left <= 0f && PoolManager.Pools[Pool].IsSpawned(transform))
				PoolManager.Pools[Pool].Despawn(transform);
		}
	}
}
