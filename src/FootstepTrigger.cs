/*
 * Plays footstep sounds on landing. Each physics step a short downward ray looks for ground, and
 * touching a Terrain-tagged collider plays every named sound once, then waits until the ray next
 * hits nothing.
 */
using UnityEngine;

public class FootstepTrigger : MonoBehaviour {
	public string[] Sounds;
	public float rayDistance = 0.1f;
	private Transform cTransform;
	private RaycastHit hit;
	public bool playSound;

	void Awake()
	{
		cTransform = GetComponent<Transform>();
		playSound = false;
	}

	void FixedUpdate()
	{
		if (Physics.Raycast(cTransform.position, cTransform.up * -1, out hit, rayDistance))
		{
			// Hitting a collider without the Terrain tag plays nothing and does not clear the
			// latch.
			if (!playSound && hit.collider.CompareTag("Terrain"))
            {
                for (int i = 0; i < Sounds.Length; i++)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(Sounds[i], cTransform);
                }
				playSound = true;
			}
		}
		else
		{
			playSound = false;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawRay(transform.position, transform.up * -1 * rayDistance);	
	}
}
