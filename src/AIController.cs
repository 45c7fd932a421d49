/*
 * Drives one enemy through a per-frame state machine in Update: each To* state applies its
 * animator and component changes for a single frame and hands over to its steady state, while
 * FixedUpdate supplies the matching physics movement. AddDamage moves the enemy into ToDead once
 * Hp reaches zero, and CheckPlayer moves it into ToDespawn when the target player is dead or the
 * game has stopped. Both end paths run a countdown and return the object to the CharacterPool.
 * Target must be set before the Idle state runs, since Idle, Run and Attack read its position
 * every frame.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using PathologicalGames;
using SmartLocalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class AIController : AITarget
{
	public AIType Type;

	public enum AIState
	{
		Init,
		ToIdle,
		Idle,
		ToAttack,
		Attack,
		ToRun,
		Run,
		ToDead,
		Dead,
		ToDespawn,
		Despawn,
	}

	public AIState State;

	public float distance;

	public float AttackDistance = 2f;
	
	public float TurnSpeed = 20f;

	/// <summary>
	/// Countdown in seconds before an idle enemy may act. It is reset to toRunDelay after each
	/// attack, so attacks are spaced by at least that delay.
	/// </summary>
	float cToRunDelay;
	public float toRunDelay = 1f;

	public TargetHudFollow targetHud;

	public SkinnedMeshRenderer smRenderer;

	public Material baseMaterial;
	[ColorUsage(true, true, 0f, 8f, 0.125f, 3f)] public Color baseEmisColor;

	public Material deadMaterial;

	/// <summary>
	/// Passed to GameController.AIDead when the enemy dies.
	/// </summary>
	public ObscuredInt ScorePoints = 30;
	public ObscuredInt CreditPoints = 5;

	public float Hp;

	float cDespawnDelay;
	public float despawnDelay = 3f;

	private Animator cAnimator;

	private UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter characterMotor;

	private Quaternion rotationTo;

	private MapMarker mapMarker;

	private ShadowProjector shadowProjector;

	public PlayerController Target { get; set; }

	public bool isAlive
	{
		get{ return Hp > 0; }
	}

	public float attackPower{ get; set; }

	public Transform cTransform{ get; set; }

	public Vector3 startPos { get; set; }

	void Awake ()
	{
		cTransform = GetComponent<Transform> ();
		cAnimator = GetComponent<Animator> ();
		characterMotor = GetComponent <UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>();
		shadowProjector = GetComponent <ShadowProjector>();
		mapMarker = GetComponent<MapMarker> ();

		cToRunDelay = toRunDelay;
		// Hp starts at 1 and AddDamage clamps it to 0..1000. Any single hit of 1 or more kills; a
		// hit of 0.4 leaves 0.6 and only plays the hit reaction.
		Hp = 1;
	}

	void Update ()
	{
		switch (State)
		{
		// Restores the live material and animator flags, attaches a new HUD marker from the HUD
		// pool, and records the position that the Despawn state walks back to.
		case AIState.Init:
			smRenderer.material = baseMaterial;

			deadMaterial.SetFloat("_DisintegrateAmount", 0f);

			cAnimator.SetBool ("Running", false);
			cAnimator.SetBool ("Attacking", false);
			cAnimator.SetBool ("isDead", false);
			cAnimator.SetBool ("doRoar", false);
			cAnimator.SetBool ("getHit", false);

			mapMarker.isActive = true;
			shadowProjector.enabled = true;

			targetHud = PoolManager.Pools ["HUD"].Spawn ("TargetHud", Singleton<GameController>.Instance.hudParentGo.transform).GetComponent<TargetHudFollow> ();
			targetHud.Target = this;
			targetHud.Init ();



			cAnimator.CrossFade ("Idle", 0f);

			// Shared timer for the Dead and Despawn countdowns; CheckPlayer may add extra seconds
			// to it.
			cDespawnDelay = despawnDelay;

			startPos = cTransform.position;

			State = AIState.ToIdle;

			break;

		case AIState.ToIdle:
			cAnimator.SetBool ("Running", false);

			State = AIState.Idle;
			break;

		case AIState.Idle:

			CheckDistance ();

			cToRunDelay -= Time.deltaTime;
			cToRunDelay = Mathf.Clamp (cToRunDelay, 0f, toRunDelay);

			// The clamp holds the countdown at exactly 0, so this equality test can succeed. With
			// toRunDelay 1, the enemy waits one second, then runs if it is farther than
			// AttackDistance and attacks otherwise.
			if (cToRunDelay == 0f && distance > AttackDistance) {
				State = AIState.ToRun;
			} else if(cToRunDelay == 0f) {
				characterMotor.Move (Vector3.zero, false, false);

				State = AIState.ToAttack;
			}

			break;

		case AIState.ToRun:
			cAnimator.SetBool ("Running", true);

			State = AIState.Run;
			break;

		case AIState.Run:
			// The Slerp factor is deltaTime times TurnSpeed. At 60 fps and TurnSpeed 20, each
			// frame covers about a third of the remaining angle; Slerp clamps the factor at 1.
			rotationTo = Quaternion.LookRotation (Target.cTransform.position - cTransform.position);
			cTransform.rotation = Quaternion.Slerp (cTransform.rotation, rotationTo, Time.deltaTime * TurnSpeed);

			CheckDistance ();
			CheckPlayer ();

			if (distance <= AttackDistance) {
				characterMotor.Move (Vector3.zero, false, false);

				State = AIState.ToAttack;
			}


			break;

		case AIState.ToAttack:
			cAnimator.SetBool ("Running", false);
			cAnimator.SetBool ("Attacking", true);

			State = AIState.Attack;

			break;

		// Attack lasts one frame: it turns toward the target, clears Attacking, restarts the idle
		// countdown and returns to Idle.
		case AIState.Attack:
			rotationTo = Quaternion.LookRotation (Target.cTransform.position - cTransform.position);
			cTransform.rotation = Quaternion.Slerp (cTransform.rotation, rotationTo, Time.deltaTime * TurnSpeed);

			cAnimator.SetBool ("Attacking", false);

			cToRunDelay = toRunDelay;

			State = AIState.Idle;

			break;

		case AIState.ToDead:
			cAnimator.SetBool ("Running", false);
			cAnimator.SetBool ("Attacking", false);
			cAnimator.SetBool ("doRoar", false);
			cAnimator.SetBool ("getHit", false);

			cAnimator.SetBool ("isDead", true);

			if (PoolManager.Pools["HUD"].IsSpawned(targetHud.cTransform))
			{
				PoolManager.Pools["HUD"].Despawn(targetHud.cTransform);
			}

			characterMotor.Move (Vector3.zero, false, false);

			mapMarker.isActive = false;

			shadowProjector.enabled = false;

			smRenderer.material = deadMaterial;
			// Fades _DisintegrateAmount on the renderer's material from 0 to 1 over one second;
			// Init sets it back to 0 on deadMaterial.
			LeanTween.value(gameObject, value =>
				{
					smRenderer.material.SetFloat("_DisintegrateAmount", value);
				}, 0f, 1f, 1f);

			PoolManager.Pools["GamePool"].Spawn("DeadEvaporation", AimPoint.position, Quaternion.identity, AimPoint);

			Singleton<GameController>.Instance.AIDead (ScorePoints, CreditPoints);

			MasterAudio.PlaySound3DAtTransformAndForget ("AlienDie", cTransform);

			State = AIState.Dead;
			break;

		case AIState.Dead:

			// Counts down despawnDelay after death, then returns this enemy to the CharacterPool
			// if it is still spawned there.
			cDespawnDelay -= Time.deltaTime;

			if (cDespawnDelay <= 0f)
			{
				State = AIState.Idle;

				if (PoolManager.Pools["CharacterPool"].IsSpawned (this.cTransform))
				{
					PoolManager.Pools["CharacterPool"].Despawn (this.cTransform);
				}
			}


			break;

		case AIState.ToDespawn:
			cAnimator.SetBool ("Running", false);
			cAnimator.SetBool ("Attacking", false);
			cAnimator.SetBool ("doRoar", false);
			cAnimator.SetBool ("getHit", false);

			cAnimator.SetBool ("isDead", false);

			characterMotor.Move (Vector3.zero, false, false);

			mapMarker.isActive = false;

			State = AIState.Despawn;
			break;

		// While the timer runs, the enemy walks back toward startPos. When it expires, the enemy
		// notifies GameController, releases its HUD marker, spawns AlienSpawnFx one unit above
		// itself and leaves the CharacterPool. Example: despawnDelay 3 plus a CheckPlayer extra of
		// 1.2 gives 4.2 seconds of walking.
		case AIState.Despawn:

			cDespawnDelay -= Time.deltaTime;

			if (cDespawnDelay <= 0f)
			{
				State = AIState.Idle;

				cAnimator.SetBool ("Running", false);

				Singleton<GameController>.Instance.AIDespawn ();

				MasterAudio.PlaySound3DAtTransformAndForget ("AlienSpawn", cTransform);

				if (PoolManager.Pools["HUD"].IsSpawned(targetHud.cTransform))
				{
					PoolManager.Pools["HUD"].Despawn(targetHud.cTransform);
				}

				PoolManager.Pools["CharacterPool"].Spawn("AlienSpawnFx", cTransform.position + new Vector3(0, 1, 0), Quaternion.identity);

				if (PoolManager.Pools["CharacterPool"].IsSpawned (this.cTransform))
				{
					PoolManager.Pools["CharacterPool"].Despawn (this.cTransform);
				}
			}
			else
			{
				cAnimator.SetBool ("Running", true);

				rotationTo = Quaternion.LookRotation (startPos - cTransform.position);
				cTransform.rotation = Quaternion.Slerp (cTransform.rotation, rotationTo, Time.deltaTime * TurnSpeed);

				characterMotor.Move (startPos - cTransform.position, false, false);
			}


			break;
		}
	}

	/// <summary>
	/// Physics-step movement: Run pushes forward along the facing that Update sets, and Attack
	/// holds still.
	/// </summary>
	void FixedUpdate()
	{
		switch (State)
		{
		case AIState.Run:
			characterMotor.Move (cTransform.forward, false, false);
			break;

		case AIState.Attack:
			characterMotor.Move (Vector3.zero, false, false);
			break;
		}
	}

	/// <summary>
	/// Damage is ignored once the enemy is Dead. An ability roll passes when Random.value is at
	/// least 1 minus TriggerPercentage. A TriggerPercentage of 0.2 passes on values of 0.8 and
	/// above, about one hit in five.
	/// </summary>
	public override void AddDamage (float ammount)
	{
		if (State != AIState.Dead)
		{
			if (Singleton<GameController>.Instance.PlayerModel.PlayerAbility.PlayerAbilityType == PlayerAbilityType.Vampiric &&
				Random.value >= (1f-Singleton<GameController>.Instance.PlayerModel.PlayerAbility.TriggerPercentage))
			{
				Singleton<GameController>.Instance.AddHpBonus (5);
			}

			if (Singleton<GameController>.Instance.PlayerModel.PlayerAbility.PlayerAbilityType == PlayerAbilityType.DeathHand &&
				Random.value >= (1f-Singleton<GameController>.Instance.PlayerModel.PlayerAbility.TriggerPercentage))
			{
				// While Hp is at most 1000, any hit of 1 or more becomes at least 1000, so the
				// clamp below yields 0.
				ammount *= 1000;

				Singleton<GameController>.Instance.AnnouncerManager.ShowAnnouncement(LanguageManager.Instance.GetTextValue("Announce.Lethal"), 1.5f);
			}

			Hp -= ammount;
			Hp = Mathf.Clamp (Hp, 0, 1000);

			// Overkill damage is clamped to exactly 0, so it also reaches this branch.
			if (Hp == 0)
			{
				characterMotor.Move (Vector3.zero, false, false);

				State = AIState.ToDead;
			}
			else
			{
				cAnimator.SetBool ("getHit", true);

				// Raises getHit for only 0.05 seconds, giving the animator a short pulse.
				LeanTween.delayedCall (0.05f, delegate {
					cAnimator.SetBool ("getHit", false);
				});
			}
		}
	}

	/// <summary>
	/// Applies this enemy's attackPower to the player through GameController. It then runs
	/// CheckPlayer, which starts the despawn if the player is dead or the game has stopped.
	/// </summary>
	public void PlayerAttack()
	{
		Singleton<GameController>.Instance.TakeDamage (attackPower);

		MasterAudio.PlaySound3DAtTransformAndForget ("AlienHit", cTransform);

		CheckPlayer ();
	}

	void CheckDistance()
	{
		distance = Vector3.Distance (Target.cTransform.position, cTransform.position);
	}

	/// <summary>
	/// Adds a random 0.5 to 2 seconds to the despawn timer, which staggers when enemies leave. The
	/// state guard stops a dead player from restarting a despawn already under way; a stopped game
	/// matches in any state.
	/// </summary>
	void CheckPlayer()
	{
		if ((Target.PlayerState == PlayerState.Dead &&
			(State != AIState.ToDespawn && State != AIState.Despawn)) ||
			Singleton<GameController>.Instance.GameState == GameState.StopGame)
		{
			cDespawnDelay += Random.Range(0.5f, 2f);
			State = AIState.ToDespawn;
		}
	}
}
