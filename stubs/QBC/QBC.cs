// Stand-in for the purchase check server client (QBC: QBCEvents, IapCheckEvent, QBCImpl.XORdecrypt, QBCIap, API).
// API.CheckSKU answers at once through QBCEvents with the JSON of the QBCIap it was sent, XOR-encoded with the
// protocol key and Base64-wrapped, and with Valid false (refused) unless a test's own call to API.SetAcceptForTest(true)
// makes it accept.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace QBC
{
	public class QBCIap
	{
		public string Signature;
		public string SKU;
		public string Data;
		public bool Valid;
	}

	public class QBCError
	{
		public string ErrorMessage;
	}

	public class QBCEvent
	{
	}

	public class IapCheckEvent : QBCEvent
	{
		/// <summary>XOR-encoded JSON of the checked QBCIap; null when ErrorInfo is set.</summary>
		public string Answer;
		public QBCError ErrorInfo;
	}

	public class QBCEvents
	{
		public delegate void EventDelegate<T>(T e) where T : QBCEvent;

		static QBCEvents _instance;

		static QBCEvents()
		{
			StandIn.Resetting += () => { _instance = null; };
		}

		public static QBCEvents instance
		{
			get { return _instance ?? (_instance = new QBCEvents()); }
		}

		readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();

		public void AddListener<T>(EventDelegate<T> listener) where T : QBCEvent
		{
			Delegate d;
			_listeners.TryGetValue(typeof(T), out d);
			_listeners[typeof(T)] = Delegate.Combine(d, listener);
		}

		public void RemoveListener<T>(EventDelegate<T> listener) where T : QBCEvent
		{
			Delegate d;
			if (_listeners.TryGetValue(typeof(T), out d))
				_listeners[typeof(T)] = Delegate.Remove(d, listener);
		}

		public void Raise<T>(T e) where T : QBCEvent
		{
			Delegate d;
			if (_listeners.TryGetValue(typeof(T), out d) && d != null)
				((EventDelegate<T>)d)(e);
		}
	}

	public static class QBCImpl
	{
		/// <summary>UTF-8 bytes XOR the key's bytes, Base64-wrapped.</summary>
		public static string XORencrypt(string text, string key)
		{
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text), key));
		}

		public static string XORdecrypt(string text, string key)
		{
			return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text), key));
		}

		static byte[] Xor(byte[] b, string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < b.Length; i++) b[i] ^= k[i % k.Length];
			return b;
		}
	}

	public static class API
	{
		/// <summary>The protocol's XOR key; the game decodes answers with the same string.</summary>
		public const string Key = "XOR_KEY_PLACEHOLDER";

		static bool _accept;

		static API()
		{
			StandIn.Resetting += () => { _accept = false; };
		}

		/// <summary>Stand-in only, for tests: whether the server accepts purchases. Default (and after Reset): false.</summary>
		public static void SetAcceptForTest(bool accept)
		{
			_accept = accept;
		}

		public static void CheckSKU(QBCIap iap)
		{
			IapCheckEvent e = new IapCheckEvent();
			if (iap == null || string.IsNullOrEmpty(iap.SKU))
			{
				e.ErrorInfo = new QBCError { ErrorMessage = "No purchase to check" };
			}
			else
			{
				QBCIap answer = new QBCIap { Signature = iap.Signature, SKU = iap.SKU, Data = iap.Data, Valid = _accept };
				e.Answer = QBCImpl.XORencrypt(Newtonsoft.Json.JsonConvert.SerializeObject(answer), Key);
			}
			QBCEvents.instance.Raise(e);
		}
	}
}
