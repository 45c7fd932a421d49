// Stand-in for the LeanTween tweening plug-in: value and scale tweens and delayed calls that
// advance with the frames (Time.deltaTime), call back each frame and complete.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One running tween or delayed call.</summary>
public class LTDescr
{
	public int id;
	internal GameObject target;     // null for delayed calls
	internal bool hasTarget;
	internal float from, to, time, passed;
	internal bool isScale;
	internal Vector3 scaleFrom, scaleTo;
	internal Action<float> onUpdate;
	internal Action onComplete;
	internal bool done;

	public LTDescr setOnUpdate(Action<float> callback) { onUpdate = callback; return this; }

	public LTDescr setOnComplete(Action callback) { onComplete = callback; return this; }

	/// <summary>Advances by dt; returns true when finished (completed or its object is gone).</summary>
	internal bool Advance(float dt)
	{
		if (done) return true;
		if (hasTarget && target == null) { done = true; return true; }
		passed += dt;
		float r = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		if (isScale)
			target.transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, r);
		else if (onUpdate != null)
			onUpdate(from + (to - from) * r);
		if (r < 1f) return false;
		done = true;
		if (onComplete != null) onComplete();
		return true;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static Runner runner;

	static LeanTween()
	{
		StandIn.Resetting += () => { tweens.Clear(); lastId = 0; runner = null; };
	}

	/// <summary>Drives the tweens from the frame loop; lives on a GameObject made on demand.</summary>
	class Runner : MonoBehaviour
	{
		void Update()
		{
			float dt = Time.deltaTime;
			foreach (LTDescr d in tweens.ToArray())
				if (d.Advance(dt)) tweens.Remove(d);
		}
	}

	static LTDescr Add(LTDescr d)
	{
		if (runner == null)
			runner = new GameObject("~LeanTween").AddComponent<Runner>();
		d.id = ++lastId;
		tweens.Add(d);
		return d;
	}

	/// <summary>Tweens a float from..to over time, handing each value to callback.</summary>
	public static LTDescr value(GameObject gameObject, Action<float> callback, float from, float to, float time)
	{
		return value(gameObject, from, to, time).setOnUpdate(callback);
	}

	/// <summary>Tweens a float from..to over time; read it with setOnUpdate.</summary>
	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		return Add(new LTDescr { target = gameObject, hasTarget = true, from = from, to = to, time = time });
	}

	/// <summary>Tweens the object's localScale from its current value to 'to'.</summary>
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { target = gameObject, hasTarget = true, isScale = true,
			scaleFrom = gameObject.transform.localScale, scaleTo = to, time = time });
	}

	/// <summary>Calls callback once 'delayTime' seconds of frames have passed.</summary>
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(new LTDescr { time = delayTime, onComplete = callback });
	}

	/// <summary>Stops the tween with that id without completing it; unknown or finished ids are ignored.</summary>
	public static void cancel(int uniqueId)
	{
		foreach (LTDescr d in tweens)
			if (d.id == uniqueId) { d.done = true; tweens.Remove(d); return; }
	}
}
