// Stand-in for the Standard Assets third-person controller (UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter):
// Move walks the transform along the direction at MoveSpeed (a longer vector counts as 1) and faces it. No crouch or jump.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
	public class ThirdPersonCharacter : MonoBehaviour
	{
		public float MoveSpeed = 3f;

		public void Move(Vector3 move, bool crouch, bool jump)
		{
			move.y = 0f;
			if (move.magnitude > 1f) move.Normalize();
			if (move.sqrMagnitude < 1e-8f) return;
			transform.position += move * MoveSpeed * Time.deltaTime;
			transform.rotation = Quaternion.LookRotation(move);
		}
	}
}
