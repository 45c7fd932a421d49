// Stand-in for the Master Audio plug-in: each sound or playlist prints a line; while muted, sounds print nothing.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		static bool muted;

		static MasterAudio()
		{
			StandIn.Resetting += () => { muted = false; };
		}

		static void Sound(string sType)
		{
			if (!muted) StandIn.Print("sound " + sType);
		}

		public static void PlaySoundAndForget(string sType, float volumePercentage = 1f)
		{
			Sound(sType);
		}

		public static void PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans)
		{
			Sound(sType);
		}

		public static void PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition)
		{
			Sound(sType);
		}

		/// <summary>Prints "playlist &lt;name&gt;" (also while muted: the playlist runs silently).</summary>
		public static void StartPlaylist(string playlistName)
		{
			StandIn.Print("playlist " + playlistName);
		}

		public static void MuteEverything()
		{
			muted = true;
			StandIn.Print("audio muted");
		}

		public static void UnmuteEverything()
		{
			muted = false;
			StandIn.Print("audio unmuted");
		}
	}
}
