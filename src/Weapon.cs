/*
 * Fires the player's current weapon while isFiring is set, at most once per fireRate seconds.
 * Projectile weapons only spawn a muzzle flash, a pooled projectile and a sound, and the
 * projectile's own script handles the hit. The sniper rifle, railgun and plasma beam instead
 * raycast at once, draw a WeaponBeam trail, spawn impact effects and apply damage. Init must run
 * after weaponModelUI and weaponModel are assigned and before firing, because it copies the fire
 * point and rate out of them.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class Weapon : MonoBehaviour {

		public PlayerController Player;
		public WeaponType WeaponType;
		public WeaponModelUI weaponModelUI { get; set; }
		public WeaponModel weaponModel { get; set; }
		public Transform firePosition;

		public LayerMask layerMask;
		public bool isFiring;
		public float trailDistance = 3f;
		/// <summary>
		/// Impact sounds play only when the hit point is closer than this to the player.
		/// </summary>
		public float maxDistancePlayImpact = 30f;

		private float fireRate;
		private float cFireRate;
		private RaycastHit hitPoint;
		private Ray ray;
		/// <summary>
		/// Marks a plasma beam trail still on screen so Update can despawn it on the first frame no
		/// shot fires.
		/// </summary>
		private bool plasmabeamFired;
		private Transform plasmaBeam;

		/// <summary>
		/// Copies type, fire point and rate from the model objects and clears the cooldown, so the
		/// first shot fires on the next Update.
		/// </summary>
		public void Init() {
			this.WeaponType = weaponModelUI.WeaponType;
			firePosition = weaponModelUI.FirePoint;
			fireRate = weaponModel.FireSpeed;
			cFireRate = 0f;
		}
 
		void Update() {
			// cFireRate is a countdown, and clamping it to 0 lets the exact equality test below
			// succeed. With fireRate 0.2 and frames of about 0.0167 s, a shot fires about every 12
			// frames. Until Init runs, fireRate is 0 and the clamp holds the countdown at 0.
			cFireRate -= Time.deltaTime;
			cFireRate = Mathf.Clamp(cFireRate, 0f, fireRate);
			if (isFiring && cFireRate == 0f) {

				switch (this.WeaponType) {
					case WeaponType.VulcanRifle:
						// For projectile weapons the muzzle flash is parented to firePosition so
						// it follows the barrel, while the projectile is left unparented to fly on
						// its own.
						PoolManager.Pools["GamePool"].Spawn("VulcanRifleMuzzle", firePosition.position, firePosition.rotation, firePosition);
						PoolManager.Pools["GamePool"].Spawn("VulcanProjectile", firePosition.position, firePosition.rotation);
						MasterAudio.PlaySound3DAtTransformAndForget("VulcanRifleFire", firePosition);
						break;
					case WeaponType.SniperRifle:
							PoolManager.Pools["GamePool"].Spawn("SniperRifleMuzzle", firePosition.position, firePosition.rotation, firePosition);
							MasterAudio.PlaySound3DAtTransformAndForget("SniperRifleFire", firePosition);
							hitPoint = new RaycastHit();
							ray = new Ray(firePosition.position, firePosition.forward);
							// A shot with no hit within 500 units on layerMask produces no trail,
							// impact or damage.
							if (Physics.Raycast(ray, out hitPoint, 500f, layerMask)) {												
								// Very short shots skip the trail. The trail is spawned at zero
								// under firePosition, and StartAnim sets its world endpoints.
								if (hitPoint.distance > trailDistance) {
									Transform trail = PoolManager.Pools["GamePool"].Spawn("SniperTrail", Vector3.zero, Quaternion.identity, firePosition);
									trail.GetComponent<WeaponBeam>().StartAnim(firePosition.position, hitPoint.point, hitPoint.distance);
								}
								if (hitPoint.collider.CompareTag("AI")) {
									AITarget target = hitPoint.transform.GetComponent<AITarget>();
									// The impact effect is attached to the target's aim point
									// rather than the hit point, so it moves with the target.
									PoolManager.Pools["GamePool"].Spawn("SniperRifleImpact", target.AimPoint.position, Quaternion.identity, target.AimPoint);
									if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
										MasterAudio.PlaySound3DAtVector3AndForget("SniperRifleImpact", target.AimPoint.position);
									}
									// Rage doubles WeaponDamage and is checked before PowerUp's
									// 1.5 times. With WeaponDamage 40 that gives 80, 60 or 40.
									if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.Rage)) {
										target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 2);
									} else if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.PowerUp)) {
										target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 1.5f);
									} else {
											target.AddDamage(Singleton<GameController>.Instance.WeaponDamage);
									}
								} else {									
									// Non-AI hits leave an unparented impact at the exact hit
									// point.
									PoolManager.Pools["GamePool"].Spawn("SniperRifleImpact", hitPoint.point,  Quaternion.identity);
									if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
										MasterAudio.PlaySound3DAtVector3AndForget("SniperRifleImpact", hitPoint.point);
									}
								}
							}
					
						break;
					case WeaponType.Shotgun:
								// The shotgun reuses the rifle's muzzle flash; its pellets and
								// their damage are handled by the spawned particle projectile.
								PoolManager.Pools["GamePool"].Spawn("VulcanRifleMuzzle", firePosition.position, firePosition.rotation, firePosition);
								PoolManager.Pools["GamePool"].Spawn("ShotgunBullet", firePosition.position, firePosition.rotation);
								MasterAudio.PlaySound3DAtTransformAndForget("WeaponShotgunFire", firePosition);
						break;
					case WeaponType.SoloGun:
								PoolManager.Pools["GamePool"].Spawn("SoloGunMuzzle", firePosition.position, firePosition.rotation, firePosition);
								PoolManager.Pools["GamePool"].Spawn("SoloGunBullet", firePosition.position, firePosition.rotation);
								MasterAudio.PlaySound3DAtTransformAndForget("SoloGunFire", firePosition);
						break;
					case WeaponType.Seeker:
								PoolManager.Pools["GamePool"].Spawn("SeekerMuzzle", firePosition.position, firePosition.rotation, firePosition);
								PoolManager.Pools["GamePool"].Spawn("SeekerProjectile", firePosition.position, firePosition.rotation);
								MasterAudio.PlaySound3DAtTransformAndForget("SeekerFire", firePosition);
						break;
					case WeaponType.Railgun: 
								PoolManager.Pools["GamePool"].Spawn("RailgunMuzzle", firePosition.position, firePosition.rotation, firePosition);							
								MasterAudio.PlaySound3DAtTransformAndForget("WeaponRailgunFire", firePosition);
								// The railgun follows the sniper path with its own effect and
								// sound names and the same damage rules.
								hitPoint = new RaycastHit();
								ray = new Ray(firePosition.position, firePosition.forward);
							
								if (Physics.Raycast(ray, out hitPoint, 500f, layerMask)) {
									if (hitPoint.distance > trailDistance) {
										Transform trail = PoolManager.Pools["GamePool"].Spawn("RailgunTrail", Vector3.zero, Quaternion.identity, firePosition);
										trail.GetComponent<WeaponBeam>().StartAnim(firePosition.position, hitPoint.point, hitPoint.distance);
									}
									if (hitPoint.collider.CompareTag("AI")) {
										AITarget target = hitPoint.transform.GetComponent<AITarget>();
										PoolManager.Pools["GamePool"].Spawn("RailgunImpact", target.AimPoint.position, Quaternion.identity, target.AimPoint);
										if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
											MasterAudio.PlaySound3DAtVector3AndForget("WeaponRailgunImpact", target.AimPoint.position);
										}
										if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.Rage)) {
											target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 2);
										} else if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.PowerUp)) {
											target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 1.5f);
										} else {
											target.AddDamage(Singleton<GameController>.Instance.WeaponDamage);
										}
									} else {									
										PoolManager.Pools["GamePool"].Spawn("RailgunImpact", hitPoint.point, Quaternion.identity);
										if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
											MasterAudio.PlaySound3DAtVector3AndForget("WeaponRailgunImpact", hitPoint.point);
										}
									}
								}
						break;
					case WeaponType.Plasmagun:
								PoolManager.Pools["GamePool"].Spawn("PlasmagunMuzzle", firePosition.position, firePosition.rotation, firePosition);
								PoolManager.Pools["GamePool"].Spawn("PlasmagunProjectile", firePosition.position, firePosition.rotation);
								MasterAudio.PlaySound3DAtTransformAndForget("PlasmagunFire", firePosition);
						break;
					case WeaponType.PlasmaBeam:
							PoolManager.Pools["GamePool"].Spawn("PlasmaBeamMuzzle", firePosition.position, firePosition.rotation, firePosition);
							MasterAudio.PlaySound3DAtTransformAndForget("PlasmaBeamFire", firePosition);							
							hitPoint = new RaycastHit();
							ray = new Ray(firePosition.position, firePosition.forward);
							if (Physics.Raycast(ray, out hitPoint, 500f, layerMask)) {							
								if (hitPoint.distance > trailDistance) {
									// The trail is kept in plasmaBeam so it can be removed later.
									// This class never despawns the sniper and railgun trails
									// itself.
									plasmaBeam = PoolManager.Pools["GamePool"].Spawn("PlasmaBeamTrail", Vector3.zero, Quaternion.identity, firePosition);
									plasmaBeam.GetComponent<WeaponBeam>().StartAnim(firePosition.position, hitPoint.point, hitPoint.distance);
									plasmabeamFired = true;
								}
								if (hitPoint.collider.CompareTag("AI")) {
									AITarget target = hitPoint.transform.GetComponent<AITarget>();
									PoolManager.Pools["GamePool"].Spawn("PlasmaBeamImpact", target.AimPoint.position, Quaternion.identity, target.AimPoint);
									// The plasma beam plays no impact sound, whether it hits or
									// misses.
									if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.Rage)) {
										target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 2);
									} else if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.PowerUp)) {
										target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 1.5f);
									} else {
										target.AddDamage(Singleton<GameController>.Instance.WeaponDamage);
									}
								} else {									
									PoolManager.Pools["GamePool"].Spawn("PlasmaBeamImpact", hitPoint.point, Quaternion.identity);
								}
							}
						break;
				}
				// The cooldown is set after every pass through the switch, so a miss or an
				// unmatched weapon type still costs a full cooldown.
				cFireRate = fireRate;
			} else if (plasmabeamFired && this.WeaponType == WeaponType.PlasmaBeam) {
					// Despawn is only called while the pool still reports the trail as spawned.
					if (PoolManager.Pools["GamePool"].IsSpawned(plasmaBeam)) {
						PoolManager.Pools["GamePool"].Despawn(plasmaBeam);
					}				
					plasmabeamFired = false;
			}
		}	
}
