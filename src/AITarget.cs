/*
 * Base damageable object: an aim point and an empty, overridable AddDamage.
 */
using UnityEngine;

public class AITarget : MonoBehaviour
{
	public Transform AimPoint;

	public virtual void AddDamage(float ammount)
	{
	} 
}
