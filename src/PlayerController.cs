using UnityEngine;

/// <summary>
/// The player: wanders the waypoint grid node to node while a run is played, and turns to and
/// fires at the enemy whose marker was tapped while it is alive and in range.
/// </summary>
public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Enemies and spawners read this; GameController sets Dead when the run ends.
	/// </summary>
	public PlayerState PlayerState;

	public WaypointManager waypointManager;

	public Weapon Weapon;

	/// <summary>
	/// One a hero, in hero id order (hero 1 at index 0), each holding its weapons in weapon id
	/// order, as on the hero screen.
	/// </summary>
	public PlayerModelUI[] PlayerModels;

	public float walkSpeed = 3f;

	public float TurnSpeed = 20f;

	/// <summary>
	/// How close counts as standing on a node.
	/// </summary>
	public float reachDistance = 0.05f;

	public Transform cTransform { get; set; }

	/// <summary>
	/// The node the player is walking to (or stands on while idle); the camera pivot turns toward
	/// it.
	/// </summary>
	public WaypointNode currentWaypoint { get; set; }

	private AIController target;

	private Animator cAnimator;

	void Awake()
	{
		cTransform = GetComponent<Transform>();
		cAnimator = GetComponent<Animator>();

		PlayerState = PlayerState.Idle;
	}

	void Start()
	{
		// The camera pivot reads currentWaypoint from the first frame, menu included, and the
		// grid is built in WaypointManager's Awake.
		currentWaypoint = waypointManager.GetWaypoint(cTransform.position);
	}

	/// <summary>
	/// Called by GameController at the start of a run: shows only the selected hero with its
	/// weapon, arms the Weapon with it, and starts walking from the node the player stands on.
	/// </summary>
	public void Init(int heroId, WeaponModel weaponModel)
	{
		for (int i = 0; i < PlayerModels.Length; i++)
		{
			PlayerModels[i].Model.SetActive(false);
			for (int w = 0; w < PlayerModels[i].Weapons.Length; w++)
			{
				PlayerModels[i].Weapons[w].Model.SetActive(false);
			}
		}

		// Ids are 1-based, as on the hero screen.
		PlayerModelUI playerModelUI = PlayerModels[heroId - 1];
		WeaponModelUI weaponModelUI = playerModelUI.Weapons[weaponModel.Id - 1];
		playerModelUI.Model.SetActive(true);
		weaponModelUI.Model.SetActive(true);

		Weapon.weaponModelUI = weaponModelUI;
		Weapon.weaponModel = weaponModel;
		Weapon.Init();
		Weapon.isFiring = false;

		target = null;

		currentWaypoint = waypointManager.GetWaypoint(cTransform.position);

		PlayerState = PlayerState.Walking;
	}

	/// <summary>
	/// Tapping a pickup's marker sends the player straight to its node; wandering goes on from
	/// there.
	/// </summary>
	public void SetWaypoint(WaypointNode node)
	{
		currentWaypoint = node;
	}

	/// <summary>
	/// Tapping an enemy's marker chooses it; the marker of the enemy chosen before gets its look
	/// back.
	/// </summary>
	public void SetTarget(AIController enemy)
	{
		if (target != null && target != enemy)
		{
			target.targetHud.TargetDeSelected();
		}

		target = enemy;
	}

	void Update()
	{
		// Dead, or out of a played run (menu, in-game menu, end), the player stands and holds fire.
		if (PlayerState != PlayerState.Walking || Singleton<GameController>.Instance.GameState != GameState.Play)
		{
			Weapon.isFiring = false;
			SetWalkingAnimation(false);
			return;
		}

		// A dead enemy, or one back in the pool after withdrawing, is let go.
		if (target != null && (!target.isAlive || !target.gameObject.activeSelf))
		{
			target.targetHud.TargetDeSelected();
			target = null;
		}

		Walk();

		if (target != null)
		{
			TurnTo(target.cTransform.position);

			Weapon.isFiring = Vector3.Distance(cTransform.position, target.cTransform.position) <= Singleton<GameController>.Instance.WeaponRange;
		}
		else
		{
			Weapon.isFiring = false;
		}
	}

	void Walk()
	{
		cTransform.position = Vector3.MoveTowards(cTransform.position, currentWaypoint.Position, walkSpeed * Time.deltaTime);

		// Without a target the player looks where it walks.
		if (target == null)
		{
			TurnTo(currentWaypoint.Position);
		}

		SetWalkingAnimation(true);

		if (Vector3.Distance(cTransform.position, currentWaypoint.Position) <= reachDistance)
		{
			// Counted so GetNextWaypoint prefers nodes not walked yet.
			currentWaypoint.WalkedTimes++;
			currentWaypoint = waypointManager.GetNextWaypoint(currentWaypoint);
		}
	}

	void TurnTo(Vector3 position)
	{
		Vector3 direction = position - cTransform.position;
		// Yaw only, so the player never tilts toward a node or enemy above or below it.
		direction.y = 0f;
		if (direction.sqrMagnitude < 0.0001f)
			return;

		Quaternion rotationTo = Quaternion.LookRotation(direction);
		cTransform.rotation = Quaternion.Slerp(cTransform.rotation, rotationTo, Time.deltaTime * TurnSpeed);
	}

	void SetWalkingAnimation(bool walking)
	{
		// The footstep sounds are events of the walk animation.
		if (cAnimator != null)
		{
			cAnimator.SetBool("Walking", walking);
		}
	}
}
