/*
 * Moves a pooled bullet straight ahead each frame and sweeps a raycast in front of it to find
 * hits. On the frame after a hit it applies damage, spawns impact effects and sound chosen by
 * fxType, and returns itself to the pool. A bullet that hits nothing is despawned once timer
 * reaches lifeTime. OnSpawned resets the per-flight fields, so reusing a pooled instance relies on
 * it running at each spawn.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class WeaponProjectile : MonoBehaviour {

		public ProjectileType fxType;
		public float lifeTime = 5f;
		public float velocity = 300f;		
		/// <summary>
		/// Multiplies one frame's travel to set how far ahead the ray looks, so hits are found
		/// before the bullet moves past a collider.
		/// </summary>
		public float RaycastAdvance = 2f;
		public LayerMask layerMask;
		public float maxDistancePlayImpact = 30f; 

		Transform cTransform;
		RaycastHit hitPoint;
		bool isHit;
		bool isAiHit;
		bool isFXSpawned;
		/// <summary>
		/// Seconds since spawn, increased on every Update whether or not anything was hit.
		/// </summary>
		float timer;	
		AITarget Target;


		void Awake() {
			cTransform = GetComponent<Transform>();
		}

		public void OnSpawned() {
			Target = null;
			isHit = false;
			isAiHit = false;
			isFXSpawned = false;
			timer = 0f;
			// Clearing hitPoint and Target keeps a reused instance from reporting the previous
			// flight's hit.
			hitPoint = new RaycastHit();
		}

		void OnProjectileDestroy() {
				PoolManager.Pools["GamePool"].Despawn(cTransform);
		}

		void Update() {
			// Hits are handled one Update after the raycast found them, after the bullet has
			// already moved that frame's distance.
			if (isHit) {
				if (isAiHit) {
					// Rage doubles WeaponDamage and is checked before PowerUp's 1.5 times. An
					// fxType not listed below still deals damage but spawns no effect.
					if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.Rage)) {
						Target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 2);
					} else if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.PowerUp)) {
						Target.AddDamage(Singleton<GameController>.Instance.WeaponDamage * 1.5f);
					} else {
						Target.AddDamage(Singleton<GameController>.Instance.WeaponDamage);
					}
				}

				if (!isFXSpawned) {
					switch (fxType) {
					case ProjectileType.Vulcan:
						if (isAiHit) {
							PoolManager.Pools["GamePool"].Spawn("VulcanRifleImpact", Target.AimPoint.position, Quaternion.identity, Target.AimPoint);	
							// The sound range is measured to the ray hit point, even though the
							// effect sits on the target's aim point.
							if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
								MasterAudio.PlaySound3DAtVector3AndForget("VulcanRifleImpact", Target.AimPoint.position);
							}						
						} else {						
								PoolManager.Pools["GamePool"].Spawn("VulcanRifleImpact", hitPoint.point, Quaternion.identity);	
								if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
									MasterAudio.PlaySound3DAtVector3AndForget("VulcanRifleImpact", hitPoint.point);
								}			
						}
						break;				
					case ProjectileType.SoloGun:
						if (isAiHit) {
								PoolManager.Pools["GamePool"].Spawn("SoloGunImpact", Target.AimPoint.position, Quaternion.identity, Target.AimPoint);
							if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
								MasterAudio.PlaySound3DAtVector3AndForget("SoloGunImpact", Target.AimPoint.position);
							}
						} else {
								PoolManager.Pools["GamePool"].Spawn("SoloGunImpact", hitPoint.point,  Quaternion.identity);
								if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
									MasterAudio.PlaySound3DAtVector3AndForget("SoloGunImpact", hitPoint.point);
								}
						}
						break;
					case ProjectileType.Seeker:
						if (isAiHit) {
								PoolManager.Pools["GamePool"].Spawn("SeekerImpact", Target.AimPoint.position, Quaternion.identity, Target.AimPoint);
							if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
								MasterAudio.PlaySound3DAtVector3AndForget("SeekerImpact", Target.AimPoint.position);
							}
						} else {
								PoolManager.Pools["GamePool"].Spawn("SeekerImpact", hitPoint.point,  Quaternion.identity);
								if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
									MasterAudio.PlaySound3DAtVector3AndForget("SeekerImpact", hitPoint.point);
								}
						}
						break;
					case ProjectileType.PlasmaGun:
						if (isAiHit) {
								PoolManager.Pools["GamePool"].Spawn("PlasmagunImpact",	 Target.AimPoint.position, Quaternion.identity, Target.AimPoint);
							if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
								MasterAudio.PlaySound3DAtVector3AndForget("PlasmagunImpact", Target.AimPoint.position);
							}
						} else {
								PoolManager.Pools["GamePool"].Spawn("PlasmagunImpact", hitPoint.point, Quaternion.identity);
								if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, hitPoint.point) < maxDistancePlayImpact) {
									MasterAudio.PlaySound3DAtVector3AndForget("PlasmagunImpact", hitPoint.point);
								}
						}
						break;
					default:
						break;
					}
					// The flag is set before despawning so the impact effects are spawned once per
					// flight.
					isFXSpawned = true;
					OnProjectileDestroy();
				}
				
			} else {
				// Travel this frame: at velocity 300 and a 0.02 s frame that is 6 units, so with
				// RaycastAdvance 2 the ray reaches 12 units ahead.
				Vector3 displacement = transform.forward * Time.deltaTime * velocity;

				if (Physics.Raycast(transform.position, transform.forward, out hitPoint, displacement.magnitude * RaycastAdvance, layerMask)) {				
							// Only AI-tagged colliders yield a Target; any other hit on layerMask
							// still ends the flight with a surface impact.
							if (hitPoint.collider.CompareTag("AI")) {
									Target = hitPoint.transform.GetComponent<AITarget>();
									isAiHit = true;
							}
							isHit = true;
				} else if (timer >= lifeTime) {
						OnProjectileDestroy();
				}

				// The bullet moves even on the frame it detects a hit, so it has passed the hit
				// point when the effects spawn. The effects use the stored hit point, not the
				// bullet's position.
				cTransform.position += displacement;						 
				
			}
			timer += Time.deltaTime;
		
		}

	
}
