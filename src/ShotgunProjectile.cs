/*
 * Handles hits from a shotgun particle system. Each OnParticleCollision reads that frame's
 * collision events against one object and plays an impact sound if the first contact is near the
 * player. It then either damages an AI target or scatters impact effects. Damage scales with how
 * many particles struck, so more pellets landing means more damage.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class ShotgunProjectile : MonoBehaviour {

		public float maxDistancePlayImpact = 30f; 

		ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[16];

		void OnParticleCollision(GameObject other) {

			// The event buffer only grows: it is replaced when the particle system needs more
			// slots than the current 16, or the later size.
			int safeLength = GetComponent<ParticleSystem>().GetSafeCollisionEventSize();
			if (collisionEvents.Length < safeLength)
				collisionEvents = new ParticleCollisionEvent[safeLength];
			int numCollisionEvents = GetComponent<ParticleSystem>().GetCollisionEvents(other, collisionEvents);


			if (Vector3.Distance(Singleton<GameController>.Instance.Player.cTransform.position, collisionEvents[0].intersection) < maxDistancePlayImpact) {
				MasterAudio.PlaySound3DAtVector3AndForget("WeaponShotgunImpact", collisionEvents[0].intersection);   
			}
				
			if (other.CompareTag("AI")) {
				AITarget target = other.GetComponent<AITarget>();
				PoolManager.Pools["GamePool"].Spawn("ShotgunImpact",  target.AimPoint.position, Quaternion.identity, target.AimPoint);
				
				if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.Rage)) {							
					// Each particle carries a tenth of WeaponDamage, and Rage is checked before
					// PowerUp. With WeaponDamage 50 and 4 events, damage is 20 plain, 30 with
					// PowerUp and 40 with Rage.
					target.AddDamage((Singleton<GameController>.Instance.WeaponDamage * 2f / 10f) * numCollisionEvents);
				} else if (Singleton<GameController>.Instance.GamePlayEffects.Contains(EffectType.PowerUp)) {
					target.AddDamage((Singleton<GameController>.Instance.WeaponDamage * 1.5f / 10f) * numCollisionEvents);
				} else {
					target.AddDamage((Singleton<GameController>.Instance.WeaponDamage / 10f) * numCollisionEvents);
				}
			}  else {
					// Non-AI hits get one pooled effect per collision point, while an AI gets a
					// single effect parented to its aim point.
					for (int i = 0; i < numCollisionEvents; i++) {
						PoolManager.Pools["GamePool"].Spawn("ShotgunImpact", collisionEvents[i].intersection,  Quaternion.identity);
					}
			}
		}
}
