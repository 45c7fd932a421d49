// The typed commands, one a line: wait, tap, set, key, drag, show. The start reads them from
// standard input; tests call Commands.Run with the same lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using TMPro;

namespace Play
{
	public static class Commands
	{
		/// <summary>One frame: the commands run the scene at 30 frames a second.</summary>
		public const float Frame = 1f / 30f;

		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>
		/// Runs one command line. Empty lines and lines starting with # are skipped; a wrong line
		/// prints "error: ..." and changes nothing. tap, set, key and drag run one frame after.
		/// </summary>
		public static void Run(string line)
		{
			line = (line ?? "").Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (w[0])
				{
					case "wait":
						Need(w, 2);
						StandIn.Run(float.Parse(w[1], Inv), Frame);
						break;
					case "tap":
						Need(w, 3);
						Tap(w[1], w[2], w.Length > 3 ? w[3..] : new string[0]);
						StandIn.Step(Frame);
						break;
					case "set":
						Need(w, 3);
						Set(w[1], bool.Parse(w[2]));
						StandIn.Step(Frame);
						break;
					case "key":
						Need(w, 2);
						Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
						StandIn.Step(Frame);
						break;
					case "drag":
						Need(w, 2);
						Input.SetDrag(new Vector2(float.Parse(w[1], Inv), 0f));
						StandIn.Step(Frame);
						break;
					case "show":
						Need(w, 2);
						Show(w[1]);
						break;
					default:
						throw new ArgumentException("unknown command '" + w[0] + "' (wait, tap, set, key, drag, show)");
				}
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				StandIn.Print("error: " + line + ": " + e.Message);
			}
		}

		static void Need(string[] words, int count)
		{
			if (words.Length < count) throw new ArgumentException("missing argument");
		}

		/// <summary>
		/// The GameObject of that name, active ones first; "Name#2" picks the second of that name
		/// (pool and grid rows share names). Null when there is none.
		/// </summary>
		public static GameObject Find(string name, bool activeOnly)
		{
			int nth = 1;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
			else nth = 1;
			List<GameObject> found = new List<GameObject>(), inactive = new List<GameObject>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
				if (t.name == name) (t.gameObject.activeInHierarchy ? found : inactive).Add(t.gameObject);
			if (!activeOnly) found.AddRange(inactive);
			return nth >= 1 && nth <= found.Count ? found[nth - 1] : null;
		}

		/// <summary>Calls the public method of that name on a component of the active object, as a button would.</summary>
		public static void Tap(string objectName, string method, string[] args)
		{
			GameObject go = Find(objectName, true);
			if (go == null) throw new ArgumentException("no active object '" + objectName + "'");
			foreach (Component c in go.GetComponents<Component>())
			{
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					if (m.Name != method) continue;
					object[] values = Arguments(m.GetParameters(), args);
					if (values == null) continue;
					m.Invoke(c, values);
					return;
				}
			}
			throw new ArgumentException("'" + objectName + "' has no public method " + method + " taking " + args.Length + " argument(s) like those");
		}

		static object[] Arguments(ParameterInfo[] ps, string[] args)
		{
			if (args.Length > ps.Length) return null;
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i >= args.Length)
				{
					if (!ps[i].IsOptional) return null;
					values[i] = ps[i].DefaultValue;
					continue;
				}
				try { values[i] = Convert(args[i], ps[i].ParameterType); }
				catch (Exception) { return null; }
			}
			return values;
		}

		/// <summary>Numbers, true/false, enum members by name, x,y,z vectors, else the word itself.</summary>
		public static object Convert(string s, Type type)
		{
			if (type == typeof(string)) return s;
			if (type.IsEnum) return Enum.Parse(type, s, true);
			if (type == typeof(bool)) return bool.Parse(s);
			if (type == typeof(Vector3) || type == typeof(Vector2))
			{
				string[] p = s.Split(',');
				float x = float.Parse(p[0], Inv), y = float.Parse(p[1], Inv);
				if (type == typeof(Vector2)) return new Vector2(x, y);
				return new Vector3(x, y, p.Length > 2 ? float.Parse(p[2], Inv) : 0f);
			}
			return System.Convert.ChangeType(s, type, Inv);
		}

		/// <summary>Sets the object's UIToggle; the handler bound to it runs when the value changes.</summary>
		public static void Set(string objectName, bool value)
		{
			GameObject go = Find(objectName, false);
			UIToggle toggle = go != null ? go.GetComponent<UIToggle>() : null;
			if (toggle == null) throw new ArgumentException("no toggle '" + objectName + "'");
			toggle.value = value;
		}

		/// <summary>
		/// Prints whether the object is active, then for it and its children the widgets (labels,
		/// sprites, bars, toggles, texts) and the simple public members of the game's components;
		/// for GlobalController also those of PlayerConf.
		/// </summary>
		public static void Show(string objectName)
		{
			GameObject go = Find(objectName, false);
			if (go == null) throw new ArgumentException("no object '" + objectName + "'");
			StandIn.Print(go.name + (go.activeInHierarchy ? " active" : " inactive"));
			ShowTree(go.transform, "");
		}

		static void ShowTree(Transform t, string parentPath)
		{
			string path = parentPath.Length == 0 ? t.name : parentPath + "/" + t.name;
			string at = "  " + path + (t.gameObject.activeSelf ? "" : " (inactive)") + " ";
			int before = StandIn.Log.Count;
			foreach (Component c in t.GetComponents<Component>())
			{
				string off = c is Behaviour && !((Behaviour)c).enabled ? " (disabled)" : "";
				if (c is UILabel) StandIn.Print(at + "label " + Format(((UILabel)c).text) + off);
				else if (c is UISprite) StandIn.Print(at + "sprite " + Format(((UISprite)c).spriteName) + " fill " + Format(((UISprite)c).fillAmount) + off);
				else if (c is UIProgressBar) StandIn.Print(at + "bar " + Format(((UIProgressBar)c).value));
				else if (c is UIToggle) StandIn.Print(at + "toggle " + Format(((UIToggle)c).value));
				else if (c is TextMeshPro) StandIn.Print(at + "text " + Format(((TextMeshPro)c).text));
				else if (c is MonoBehaviour && !(c is UIGrid) && !Engine(c.GetType()) && c.GetType().Namespace != "Play")
				{
					// Members of the game's and plug-ins' components; those without any show whether they are on.
					int printed = ShowMembers(at + c.GetType().Name + ".", c);
					if (printed == 0 || off.Length > 0)
						StandIn.Print(at + c.GetType().Name + ".enabled = " + Format(off.Length == 0));
					if (c is GlobalController && ((GlobalController)c).PlayerConf != null)
						ShowMembers(at + "PlayerConf.", ((GlobalController)c).PlayerConf);
				}
			}
			// An object with nothing to show still shows whether it is active (buttons, panels).
			if (StandIn.Log.Count == before) StandIn.Print(at.TrimEnd());
			foreach (Transform child in t)
				ShowTree(child, path);
		}

		static bool Engine(Type t)
		{
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		static int ShowMembers(string prefix, object o)
		{
			int printed = 0;
			foreach (MemberInfo m in o.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				if (Engine(m.DeclaringType)) continue;
				FieldInfo f = m as FieldInfo;
				PropertyInfo p = m as PropertyInfo;
				Type type = f != null ? f.FieldType : p != null && p.CanRead && p.GetIndexParameters().Length == 0 ? p.PropertyType : null;
				if (type == null || !Simple(type)) continue;
				string value;
				try { value = Format(f != null ? f.GetValue(o) : p.GetValue(o)); }
				catch (Exception e) { value = "(" + (e.InnerException ?? e).GetType().Name + ")"; }
				StandIn.Print(prefix + m.Name + " = " + value);
				printed++;
			}
			return printed;
		}

		static bool Simple(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
				|| t.Namespace == "CodeStage.AntiCheat.ObscuredTypes";
		}

		// Bindings read every frame: each type's member is looked up once.
		static readonly Dictionary<(Type, string), MemberInfo> readMembers = new Dictionary<(Type, string), MemberInfo>();

		/// <summary>A member's value by name (field or property), for bindings.</summary>
		public static object Read(object o, string member)
		{
			Type type = o.GetType();
			MemberInfo m;
			if (!readMembers.TryGetValue((type, member), out m))
			{
				m = type.GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
				if (m == null) m = type.GetField(member, BindingFlags.Public | BindingFlags.Instance);
				readMembers[(type, member)] = m;
			}
			PropertyInfo p = m as PropertyInfo;
			if (p != null) return p.GetValue(o);
			FieldInfo f = m as FieldInfo;
			return f != null ? f.GetValue(o) : null;
		}

		/// <summary>A value as a label shows it: invariant numbers, strings as they are.</summary>
		public static string Plain(object v)
		{
			if (v == null) return "";
			if (v is IFormattable) return ((IFormattable)v).ToString(null, Inv);
			return v.ToString();
		}

		/// <summary>Invariant numbers, true/false, strings quoted with line breaks shown as \n.</summary>
		public static string Format(object v)
		{
			if (v == null) return "null";
			if (v is string) return "\"" + ((string)v).Replace("\n", "\\n") + "\"";
			if (v is bool) return (bool)v ? "true" : "false";
			if (v is IFormattable) return ((IFormattable)v).ToString(null, Inv);
			return v.ToString();
		}
	}
}
