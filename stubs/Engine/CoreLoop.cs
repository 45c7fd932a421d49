// Stand-in for the Unity engine (UnityEngine): the frame loop (StandIn), Time, engine messages,
// activation, destruction and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Stand-in-only API: what the engine itself would do (run frames, print, reset the world).</summary>
	public static class StandIn
	{
		public static readonly List<string> Log = new List<string>();
		public static event Action Resetting;

		public static void Print(string line)
		{
			Log.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>Empties the world without game messages; time, input and log cleared; prefs read from the folder.</summary>
		public static void Reset(string persistentDataPath)
		{
			World.Generation++;
			World.Objects.Clear();
			World.Components.Clear();
			World.Coroutines.Clear();
			World.DestroyQueue.Clear();
			later.Clear();
			Time.ResetClock();
			Input.Clear();
			Log.Clear();
			Application.dataPathOverride = persistentDataPath;
			PlayerPrefs.Reload();
			RestoreScriptStatics();
			if (Resetting != null) Resetting();
		}

		// The engine starts each play session with the scripts' static fields as they were first
		// loaded; their first values are kept at the first reset and put back at every later one.
		static Dictionary<FieldInfo, object> scriptStatics;

		static void RestoreScriptStatics()
		{
			bool first = scriptStatics == null;
			if (first) scriptStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(StandIn).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters || t.Namespace == "UnityEngine" || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly) continue;
					if (first) scriptStatics[f] = f.GetValue(null);
					else f.SetValue(null, scriptStatics[f]);
				}
			}
		}

		static List<Action> later = new List<Action>();

		/// <summary>Runs the action at the start of the next frame, as an answer from a device or service comes.</summary>
		public static void Later(Action action)
		{
			later.Add(action);
		}

		/// <summary>A GameObject outside the scene: no messages to it or to what is added under it.</summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject g = new GameObject(name);
			g.isPrefab = true;
			return g;
		}

		/// <summary>One frame of deltaTime seconds.</summary>
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			float target = Time.time + deltaTime;
			Time.time = target;
			Time.deltaTime = deltaTime;
			List<Action> due = later;
			later = new List<Action>();
			foreach (Action a in due) a();
			World.RunStarts();
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= target + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				World.Broadcast("FixedUpdate");
			}
			Time.time = target;
			Time.deltaTime = deltaTime;
			World.RunStarts();
			World.Broadcast("Update");
			World.TickCoroutines();
			World.Broadcast("LateUpdate");
			World.RunDestroys();
			// Trigger messages go out once per frame here, after LateUpdate and the destroys;
			// Unity sends them from each physics step, right after FixedUpdate.
			Physics.ProcessTriggers();
			Input.EndFrame();
			World.Purge();
		}

		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void ResetClock()
		{
			time = deltaTime = fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	/// <summary>Engine side of objects: registry, messages, activation, destruction, coroutines.</summary>
	internal static class World
	{
		internal static int Generation;
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>Methods of that name, any visibility, from the most derived type declaring one.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				if (list.Count > 0) { found = list.ToArray(); break; }
			}
			byName[name] = found;
			return found;
		}

		/// <summary>Calls target's method of that name if it has one; exceptions are logged as the engine does.</summary>
		internal static object Send(object target, string name, object arg, bool hasArg, bool startCoroutine = true)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo m = ms[0];
			foreach (MethodInfo c in ms) if (c.GetParameters().Length == (hasArg ? 1 : 0)) { m = c; break; }
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[0];
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg != null || !pt.IsValueType ? arg : Activator.CreateInstance(pt) };
			}
			object result;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
			if (startCoroutine && result is IEnumerator && target is MonoBehaviour)
			{
				MonoBehaviour mb = (MonoBehaviour)target;
				if (mb.gameObject.activeInHierarchy) { mb.StartCoroutine((IEnumerator)result); return null; }
			}
			return result;
		}

		internal static void SendToAll(GameObject g, string name, object arg, bool hasArg)
		{
			foreach (Component c in g.components.ToArray())
				if (c.alive) Send(c, name, arg, hasArg);
		}

		static bool Live(Component c)
		{
			if (!c.alive || !c.go.InScene || !c.go.activeInHierarchy) return false;
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		/// <summary>Awake once in the scene and active; OnEnable/OnDisable when its live state changes.</summary>
		internal static void Refresh(Component c)
		{
			if (!c.alive) return;
			GameObject g = c.go;
			if (!c.awoken && g.InScene && g.activeInHierarchy)
			{
				c.awoken = true;
				Send(c, "Awake", null, false);
			}
			bool want = c.awoken && Live(c);
			if (want == c.enabledSent) return;
			c.enabledSent = want;
			Send(c, want ? "OnEnable" : "OnDisable", null, false);
			// An object that goes inactive loses its coroutines; a disabled behaviour keeps them.
			if (!want && !g.activeInHierarchy && c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Refresh(c);
			foreach (Transform child in g.transform.children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static IEnumerable<Component> SceneComponents(bool includeInactive)
		{
			foreach (Component c in Components.ToArray())
				if (c.alive && c.go.InScene && (includeInactive || c.go.activeInHierarchy)) yield return c;
		}

		internal static void RunStarts()
		{
			foreach (Component c in Components.ToArray())
			{
				if (c.started || !c.awoken || !Live(c)) continue;
				c.started = true;
				Send(c, "Start", null, false);
			}
		}

		internal static void Broadcast(string message)
		{
			foreach (Component c in Components.ToArray())
				if (c.started && Methods(c.GetType(), message).Length > 0 && Live(c)) Send(c, message, null, false);
		}

		internal static void TickCoroutines()
		{
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner.alive || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (co.lastFrame != Time.frameCount && co.Ready) co.Advance();
			}
			Coroutines.RemoveAll(co => co.done);
		}

		internal static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = DestroyQueue.FindAll(e => e.Value <= Time.time + 1e-5f);
			DestroyQueue.RemoveAll(e => e.Value <= Time.time + 1e-5f);
			foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
		}

		internal static void Purge()
		{
			Objects.RemoveAll(g => !g.alive);
			Components.RemoveAll(c => !c.alive);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || !o.alive) return;
			if (o is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject."); return; }
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g != null)
			{
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				g.transform.parentT = null;
				DestroyTree(g);
			}
			else if (comp != null)
			{
				EndComponent(comp, true);
				EndComponent(comp, false);
				comp.go.components.Remove(comp);
			}
			else o.destroyed = true;
		}

		static void EndComponent(Component c, bool disable)
		{
			if (disable)
			{
				if (!c.enabledSent) return;
				c.enabledSent = false;
				Send(c, "OnDisable", null, false);
				return;
			}
			if (c.awoken) Send(c, "OnDestroy", null, false);
			if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			c.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) EndComponent(c, true);
			foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in g.components.ToArray()) EndComponent(c, false);
			g.destroyed = true;
		}
	}

	/// <summary>A component whose copy needs more than its fields copied implements this (engine stand-ins only).</summary>
	internal interface ICloneFixup
	{
		void OnCloned(Object original);
	}

	/// <summary>Instantiate: a deep copy of a GameObject hierarchy with references into it remapped.</summary>
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (ReferenceEquals(original, null) || !original.alive)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null) srcGo = srcComp.go;
			if (srcGo == null)
			{
				// A shallow copy: a list or class-valued field is shared with the original, while
				// Unity gives the clone of a ScriptableObject its own copy of the serialized data.
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(srcGo, map, made);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in made)
			{
				Component src = pair.Key, c = pair.Value;
				CopyFields(src, c, map);
				if (src is Behaviour) ((Behaviour)c).isEnabled = ((Behaviour)src).isEnabled;
				if (c is ICloneFixup) ((ICloneFixup)c).OnCloned(src);
			}

			Transform t = root.transform, st = srcGo.transform;
			t.position = st.position;
			t.rotation = st.rotation;
			if (setPose) { t.position = position; t.rotation = rotation; }

			World.RefreshTree(root);
			return srcComp != null ? (Object)map[srcComp] : root;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> made)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeFlag = src.activeSelf;
			Transform t = dst.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = dst;
			map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || !c.alive) continue;
				Type type = c.GetType();
				Component copy;
				try { copy = (Component)Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { copy = (Component)RuntimeHelpers.GetUninitializedObject(type); }
				// Bookkeeping of a copy made without its constructor.
				copy.generation = World.Generation;
				dst.Attach(copy);
				map[c] = copy;
				made.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.children)
				CopyTree(child.gameObject, map, made).transform.Reparent(t, false);
			return dst;
		}

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			// Every instance field but delegates is copied, private ones included; Unity copies
			// only serialized fields, so in a Unity clone an unserialized private field keeps its
			// initial value.
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			fieldCache[type] = fields = list.ToArray();
			return fields;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object || v is string) return v;
			Type t = v.GetType();
			if (t.IsValueType) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				map[v] = copy;
				Type et = t.GetElementType();
				if (a.Rank == 1 && !et.IsPrimitive && !et.IsEnum && et != typeof(string))
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (object item in (IList)v) list.Add(CopyValue(item, map));
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				// Dictionaries are copied entry by entry; Unity does not serialize Dictionary
				// fields, so its clone gets the field's initial value.
				IDictionary dict = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
				map[v] = dict;
				foreach (DictionaryEntry e in (IDictionary)v) dict.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
				return dict;
			}
			// Only serializable classes from the engine's assembly get their own copy; a
			// serializable class of the game falls through to the end and stays shared with the
			// original, while Unity copies such a serialized field by value.
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly)
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}
	}
}
