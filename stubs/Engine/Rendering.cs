// Stand-in for the Unity engine (UnityEngine): camera projection, animator, particles, materials, renderers, audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect = 16f / 9f;
		public int cullingMask = -1;
		public float depth;
		// A UI camera is orthographic: its viewport spans 2 * orthographicSize units high.
		public bool orthographic;
		public float orthographicSize = 5f;

		/// <summary>The scene's enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// Half height and half width of the view at the given depth.
		Vector2 HalfView(float depthZ)
		{
			float hh = orthographic ? orthographicSize : depthZ * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hh * aspect, hh);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView(local.z);
			if (Math.Abs(half.y) < 1e-8f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * half.x), 0.5f + local.y / (2f * half.y), local.z);
		}

		/// <summary>z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Avatar : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly List<KeyValuePair<string, string>> events = new List<KeyValuePair<string, string>>();
		List<string> pending = new List<string>();

		/// <summary>
		/// Stand-in only: when boolParameter turns from false to true, message is sent to the
		/// GameObject once the frame's Updates are done, as a clip's event comes after them.
		/// </summary>
		public void AddEvent(string boolParameter, string message)
		{
			events.Add(new KeyValuePair<string, string>(boolParameter, message));
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			bools[name] = value;
			if (was || !value) return;
			foreach (KeyValuePair<string, string> e in events)
				if (e.Key == name)
					pending.Add(e.Value);
		}

		void LateUpdate()
		{
			List<string> due = pending;
			pending = new List<string>();
			foreach (string message in due)
				gameObject.SendMessage(message);
		}

		// Clips are not played here.
		public void CrossFade(string stateName, float transitionDuration) { }
	}

	public struct ParticleCollisionEvent
	{
		public Vector3 intersection;
	}

	/// <summary>
	/// On enable it casts particleCount rays from its position along its forward, each within
	/// spreadAngle degrees, up to range; each GameObject hit gets its collision events and one
	/// OnParticleCollision(hit GameObject) goes to this GameObject.
	/// </summary>
	public class ParticleSystem : Component
	{
		public int particleCount = 8;
		public float spreadAngle = 10f;
		public float range = 50f;

		// The last cast's hits.
		Dictionary<GameObject, List<ParticleCollisionEvent>> collisions = new Dictionary<GameObject, List<ParticleCollisionEvent>>();

		void OnEnable()
		{
			Dictionary<GameObject, List<ParticleCollisionEvent>> hits = new Dictionary<GameObject, List<ParticleCollisionEvent>>();
			List<GameObject> order = new List<GameObject>();
			for (int i = 0; i < particleCount; i++)
			{
				float theta = spreadAngle * Mathf.Sqrt(Random.value) * Mathf.Deg2Rad;
				float phi = Random.value * 2f * Mathf.PI;
				Vector3 local = new Vector3((float)(Math.Sin(theta) * Math.Cos(phi)), (float)(Math.Sin(theta) * Math.Sin(phi)), (float)Math.Cos(theta));
				RaycastHit hit;
				if (!Physics.Raycast(transform.position, transform.rotation * local, out hit, range))
					continue;
				GameObject go = hit.collider.gameObject;
				if (!hits.ContainsKey(go))
				{
					hits[go] = new List<ParticleCollisionEvent>();
					order.Add(go);
				}
				hits[go].Add(new ParticleCollisionEvent { intersection = hit.point });
			}
			collisions = hits;
			foreach (GameObject go in order)
				if (this != null && gameObject.activeInHierarchy)
					gameObject.SendMessage("OnParticleCollision", go);
		}

		public int GetSafeCollisionEventSize()
		{
			int n = 0;
			foreach (List<ParticleCollisionEvent> list in collisions.Values)
				n += list.Count;
			return n;
		}

		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
		{
			List<ParticleCollisionEvent> list;
			if (go == null || !collisions.TryGetValue(go, out list)) return 0;
			int n = Math.Min(list.Count, collisionEvents.Length);
			list.CopyTo(0, collisionEvents, 0, n);
			return n;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		public float GetFloat(string name)
		{
			float v;
			return floats.TryGetValue(name, out v) ? v : 0f;
		}

		// Tiling has no effect here.
		public void SetTextureScale(string name, Vector2 value) { }
	}

	public class Renderer : Component, ICloneFixup
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool instanced;

		/// <summary>Like the engine: the first read gives this renderer its own copy of the material.</summary>
		public Material material
		{
			get
			{
				if (!instanced)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = false; }
		}

		// A copy made by Instantiate makes its own material on its first read, as the original did.
		void ICloneFixup.OnCloned(Object original) { instanced = false; }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		readonly Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }

		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class AudioClip : Object { }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		static string ClipName(AudioClip c) { return c != null ? c.name : "(none)"; }

		public void Play() { StandIn.Print("audio " + ClipName(clip)); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { StandIn.Print("audio " + ClipName(clip)); }
	}
}
