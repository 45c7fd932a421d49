/*
 * Starts the RtsCamera following the target. JumpToTarget restores the pivot's start pose, snaps
 * the camera to the target and resumes following.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	[Header("Camera")]
	public GameObject target;
	public RtsCamera gameCamera;

	public Transform cameraStartPos;

	public Transform cameraPivot;
	public Transform cameraPivotStartPos;

	void Awake()
	{
		gameCamera = GetComponent<RtsCamera> ();
	}

	void Start()
	{
		gameCamera.Follow (target, false);
	}

	public void JumpToTarget()
	{
		cameraPivot.position = cameraPivotStartPos.position;
		cameraPivot.rotation = cameraPivotStartPos.rotation;

		gameCamera.JumpTo (target, true);

		gameCamera.Follow (target, false);
	}
}
