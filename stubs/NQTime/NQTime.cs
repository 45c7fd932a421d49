// Stand-in for the NQTime timer asset: repeating timers that fire with the frames (Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;

public class NQTime : MonoBehaviour
{
	class Timer
	{
		public int id, left;
		public float interval, elapsed;
		public Action callback;
	}

	static readonly List<Timer> timers = new List<Timer>();
	static int lastId;
	static NQTime instance;

	static NQTime()
	{
		StandIn.Resetting += () => { timers.Clear(); lastId = 0; instance = null; };
	}

	/// <summary>The timer service; its GameObject is made on demand.</summary>
	public static NQTime time
	{
		get
		{
			if (instance == null)
				instance = new GameObject("~NQTime").AddComponent<NQTime>();
			return instance;
		}
	}

	/// <summary>
	/// Calls callback every 'interval' seconds, 'repeats' times (0 or less: until removed).
	/// Returns the id for RemoveTimer.
	/// </summary>
	public int AddTimer(float interval, int repeats, Action callback)
	{
		Timer t = new Timer { id = ++lastId, interval = interval, left = repeats > 0 ? repeats : -1, callback = callback };
		timers.Add(t);
		return t.id;
	}

	public void RemoveTimer(int id)
	{
		timers.RemoveAll(t => t.id == id);
	}

	void Update()
	{
		float dt = Time.deltaTime;
		foreach (Timer t in timers.ToArray())
		{
			t.elapsed += dt;
			// A zero interval fires once a frame.
			while (t.left != 0 && t.elapsed >= t.interval && timers.Contains(t))
			{
				t.elapsed -= t.interval;
				if (t.left > 0) t.left--;
				if (t.left == 0) timers.Remove(t);
				if (t.callback != null) t.callback();
				if (t.interval <= 0f) break;
			}
		}
	}
}
