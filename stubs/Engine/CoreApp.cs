// Stand-in for the Unity engine (UnityEngine, UnityEngine.Analytics): Application, PlayerPrefs, Resources,
// Debug, Gizmos, Input, Screen and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Application
	{
		internal static string dataPathOverride;

		// The stand-in always plays: objects only exist while the game runs.
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always false in this stub; Unity reports true while running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		/// <summary>Reset's folder, else the GAME_DATA_DIR variable, else LocalApplicationData/waypoint-shooter.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = dataPathOverride;
				if (string.IsNullOrEmpty(p)) p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "waypoint-shooter");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// Only logs the URL here; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { StandIn.Print("OpenURL " + url); }
		/// <summary>
		/// Only logs the level name; Unity loads that scene and destroys the current scene's
		/// objects.
		/// </summary>
		public static void LoadLevel(string name) { StandIn.Print("LoadLevel " + name); }
	}

	/// <summary>Kept in PlayerPrefs.json under persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Reload()
		{
			store = null;
		}

		static Store Data
		{
			get
			{
				if (store != null) return store;
				string f = FilePath;
				store = File.Exists(f) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)) : null;
				if (store == null) store = new Store();
				return store;
			}
		}

		public static void Save()
		{
			string f = FilePath;
			File.WriteAllText(f + ".tmp", JsonConvert.SerializeObject(Data, Formatting.Indented));
			File.Move(f + ".tmp", f, true);
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }
	}

	/// <summary>Files Resources/&lt;path&gt;.* beside the running assembly, as TextAssets.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Only a TextAsset can come back from this stub; Unity also loads textures, prefabs
			// and other asset types from Resources.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			if (files.Length == 0) return null;
			Array.Sort(files, StringComparer.Ordinal);
			TextAsset t = new TextAsset(File.ReadAllBytes(files[0]));
			t.name = Path.GetFileName(full);
			return t;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { StandIn.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { StandIn.Print("Error: " + message); }
		public static void LogException(Exception exception) { StandIn.Print("Exception: " + exception); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing in this stub; Unity draws gizmos in the editor's Scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	/// <summary>A state the caller sets (stand-in-only setters); each "down", "up" and drag lasts one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static readonly HashSet<string> buttonsUp = new HashSet<string>();
		static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }

		public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }
		public static void SetButtonDown(string buttonName) { buttonsDown.Add(buttonName); }
		public static void SetButtonUp(string buttonName) { buttonsUp.Add(buttonName); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetDrag(Vector2 delta)
		{
			touches.Clear();
			Touch t = new Touch();
			t.deltaPosition = delta;
			touches.Add(t);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			touches.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ColorUsageAttribute : PropertyAttribute
	{
		public readonly bool showAlpha, hdr;
		/// <summary>
		/// The brightness and exposure arguments are ignored here; Unity keeps them in fields of
		/// the attribute.
		/// </summary>
		public ColorUsageAttribute(bool showAlpha, bool hdr, float minBrightness, float maxBrightness, float minExposureValue, float maxExposureValue)
		{
			this.showAlpha = showAlpha;
			this.hdr = hdr;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

	public static class Analytics
	{
		/// <summary>
		/// Always answers Ok after logging; Unity sends the event to its analytics service and can
		/// answer NotInitialized or AnalyticsDisabled.
		/// </summary>
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
		{
			StandIn.Print("analytics transaction: " + productId + " " + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}
