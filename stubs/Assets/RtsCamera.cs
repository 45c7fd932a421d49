// Stand-in for the RTS camera asset (RtsCamera): the camera stands behind its target,
// position = target position - target forward * Distance + up * Height, looking at the target.
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
	public float Distance = 10f;
	public float Height = 6f;
	public GameObject FollowTarget;

	/// <summary>Keeps the camera behind the target every frame from now on; snap places it at once.</summary>
	public void Follow(GameObject target, bool snap)
	{
		FollowTarget = target;
		if (snap) JumpTo(target, true);
	}

	/// <summary>Places the camera behind the target now.</summary>
	public void JumpTo(GameObject target, bool snap)
	{
		if (target == null) return;
		Transform t = target.transform;
		transform.position = t.position - t.forward * Distance + Vector3.up * Height;
		transform.LookAt(t.position);
	}

	void LateUpdate()
	{
		if (FollowTarget != null) JumpTo(FollowTarget, true);
	}
}
