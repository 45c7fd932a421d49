/*
 * Draws a two-point line between a shot's start and end and tiles its texture by length. Unless
 * AnimateUV is set, it also steps through BeamFrames on a timer.
 */
using UnityEngine;
using System;


[RequireComponent(typeof(LineRenderer))]
public class WeaponBeam : MonoBehaviour {
		public Texture[] BeamFrames;
		public float FrameStep;
		public float beamScale;
		public bool AnimateUV;
		public float UVTime;

		private LineRenderer lineRenderer;
		private RaycastHit hitPoint;
		private int frameNo;
		private float beamLength;
		int FrameTimerID = -1;
		private float initialBeamOffset;
		
		void Awake() {		
			lineRenderer = GetComponent<LineRenderer>();
			// Picked once per pooled instance; nothing reads it.
			initialBeamOffset = UnityEngine.Random.Range(1f, 3f);
		}

		/// <summary>
		/// Any timer left from a previous shot is removed first, so an old frame sequence doesn't
		/// keep changing this reused beam's texture.
		/// </summary>
		public void StartAnim(Vector3 start, Vector3 end, float distance) {					
			beamLength = distance;
			frameNo = 0;
			if (!AnimateUV) {
				if (FrameTimerID != -1) {
					NQTime.time.RemoveTimer(FrameTimerID);
					FrameTimerID = -1;
				}
				lineRenderer.material.mainTexture = BeamFrames[0];
			}
			// Tiling follows length: a 40-unit beam with beamScale 2 repeats the texture 8 times
			// along the line.
			float factor = beamLength * (beamScale / 10);
		
			lineRenderer.SetPosition(0, start); 
			lineRenderer.SetPosition(1, end); 

			lineRenderer.material.SetTextureScale("_MainTex", new Vector2(factor, 1.0f));

			if (!AnimateUV && BeamFrames.Length > 1) {
				Animate();
			}
		}

		private void Animate() {
			if (BeamFrames.Length > 1) {
				frameNo = 0;
				lineRenderer.material.mainTexture = BeamFrames[frameNo];
				// Frame 0 shows at once. The timer is given FrameStep and BeamFrames.Length - 1
				// and drives OnFrameStep for the rest, starting at frame 1. Its id is kept so a
				// later StartAnim can remove it.
				FrameTimerID = NQTime.time.AddTimer(FrameStep, BeamFrames.Length - 1, OnFrameStep);
				frameNo = 1;
			}
		}

		void OnFrameStep() {
			lineRenderer.material.mainTexture = BeamFrames[frameNo];
			frameNo++;
			// Wraps to the first frame once the last one has shown.
			if (frameNo ==  BeamFrames.Length) {
				frameNo = 0;
			}
		}
	
		void Update() {
		}
}
