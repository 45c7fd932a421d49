// Stand-in for the Anti-Cheat Toolkit (CodeStage): numbers kept XOR-obscured in memory and
// prefs stored obscured in PlayerPrefs.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class ObscuredKey
	{
		public static int New() { return System.Random.Shared.Next(1, int.MaxValue); }
	}

	/// <summary>An int held as value XOR a random key; default is 0.</summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		int key, hidden;

		ObscuredInt(int value) { key = ObscuredKey.New(); hidden = value ^ key; }

		int Value { get { return hidden ^ key; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.Value; }

		public bool Equals(ObscuredInt other) { return Value == other.Value; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return Value.GetHashCode(); }
		public override string ToString() { return Value.ToString(); }
	}

	/// <summary>A float held as its bits XOR a random key; default is 0.</summary>
	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		int key, hidden;

		ObscuredFloat(float value) { key = ObscuredKey.New(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; }

		float Value { get { return BitConverter.Int32BitsToSingle(hidden ^ key); } }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return o.Value; }

		public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return Value.GetHashCode(); }
		public override string ToString() { return Value.ToString(); }
	}

	/// <summary>
	/// Prefs kept in PlayerPrefs as strings under the same key: "&lt;type&gt;:&lt;value&gt;" XOR-ed
	/// with a key derived from the pref's name, then Base64. A missing or unreadable entry gives the default.
	/// </summary>
	public static class ObscuredPrefs
	{
		static byte[] Xor(byte[] data, string prefKey)
		{
			byte[] k = Encoding.UTF8.GetBytes("ac:" + prefKey);
			byte[] r = new byte[data.Length];
			for (int i = 0; i < data.Length; i++) r[i] = (byte)(data[i] ^ k[i % k.Length] ^ 0x5A);
			return r;
		}

		static void Set(string key, string type, string value)
		{
			PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(type + ":" + value), key)));
		}

		static string Get(string key, string type)
		{
			if (!PlayerPrefs.HasKey(key)) return null;
			try
			{
				string s = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(PlayerPrefs.GetString(key)), key));
				return s.StartsWith(type + ":") ? s.Substring(type.Length + 1) : null;
			}
			catch (FormatException) { return null; }
		}

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString()); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return int.TryParse(Get(key, "i"), out v) ? v : defaultValue;
		}

		public static void SetBool(string key, bool value) { Set(key, "b", value ? "1" : "0"); }

		public static bool GetBool(string key, bool defaultValue = false)
		{
			string s = Get(key, "b");
			return s == null ? defaultValue : s == "1";
		}
	}
}
