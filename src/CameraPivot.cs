using UnityEngine;

/// <summary>
/// Orbit pivot that follows a transform, rotated by swipes and turned back toward the player's
/// waypoint after inactivity.
/// </summary>
public class CameraPivot : MonoBehaviour {

	public Transform followTransform;

	public float rotationSpeed = 0.2f;
	public float swipeRotationSpeed = 0.2f;
	public float heightOffset = 1f;

	float cAutorotateDelay;
	public float autorotateDelay = 2f;

	Vector3 lastTouchPosition;

	Transform cTransform;

	bool isMouseDown;

	bool touchSupported;

	Quaternion lookRotationQ;

	void Awake()
	{
		cTransform = GetComponent<Transform> ();

		cAutorotateDelay = autorotateDelay;
	}

	void Update()
	{
		#region Mobile input

		// Touch rotates by the finger's own delta; seeing any touch marks the device as
		// touch-based so release clears the drag. The pointer that mirrors the finger is taken
		// as read, so the drag below does not turn the pivot a second time.
		if(Input.touchCount > 0)
		{
			touchSupported = true;

			RotateTransform(Input.GetTouch(0).deltaPosition.x);
			lastTouchPosition = Input.mousePosition;

			isMouseDown = true;

			cAutorotateDelay = autorotateDelay;
		}
		else if (touchSupported)
		{
			isMouseDown = false;
		}

		#endregion
			
		#region Editor Input

		if(Input.GetButtonDown("Fire1"))
		{
			cAutorotateDelay = autorotateDelay;

			lastTouchPosition = Input.mousePosition;

			isMouseDown = true;
		} 

		if(Input.GetButtonUp("Fire1"))
		{
			isMouseDown = false;
		}
		#endregion

		// Mouse drag uses the pointer delta between frames; on touch devices the mouse position
		// mirrors the first touch and its delta is zero here.
		if(isMouseDown)
		{
			Vector3 delta = Input.mousePosition - lastTouchPosition;
			RotateTransform (delta.x);

			lastTouchPosition = Input.mousePosition;

			cAutorotateDelay = autorotateDelay;
		}
		else
		{
			cAutorotateDelay -= Time.deltaTime;
			// Clamping keeps the exact zero test reliable; auto-turn starts autorotateDelay
			// seconds after the last input.
			cAutorotateDelay = Mathf.Clamp (cAutorotateDelay, 0, autorotateDelay);
			
			if (cAutorotateDelay == 0)
			{
				lookRotationQ = Quaternion.LookRotation (Singleton<GameController>.Instance.Player.currentWaypoint.Position - cTransform.position, Vector3.up);
				// Zeroing x and z keeps yaw only, so the pivot never tilts; the quaternion stops
				// being unit length, which Slerp tolerates.
				lookRotationQ.x = 0; lookRotationQ.z = 0;

				cTransform.rotation = Quaternion.Slerp (cTransform.rotation, lookRotationQ, Time.deltaTime * rotationSpeed);
			}
		}
	}

	void LateUpdate()
	{
		// Position is set in LateUpdate so it follows the target after it has moved this frame.
		cTransform.position = new Vector3 (followTransform.position.x, followTransform.position.y + heightOffset, followTransform.position.z);
	}

	void RotateTransform(float delta)
	{
		// Pre-multiplying rotates about the parent's up axis.
		cTransform.localRotation = Quaternion.Euler(0f,delta * swipeRotationSpeed, 0f) * cTransform.localRotation;
	}
}
