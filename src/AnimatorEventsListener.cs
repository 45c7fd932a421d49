/*
 * Plays the Footstep sound at volume 1 whenever PlayFootstep is called.
 */
using UnityEngine;

public class AnimatorEventsListener : MonoBehaviour {

	public void PlayFootstep()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget ("Footstep", 1f);
	}
}
