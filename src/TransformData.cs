/*
 * Holds tween parameters and easing curves. The static TransformData class keeps shared
 * AnimationCurves selected by TransformMethod, and TransformData<T> carries a start value, target
 * value, duration, optional target object and curve. Evaluate turns elapsed time into a progress
 * value shaped by the curve, and the caller applies it to the two values. Instances come from
 * constructors or from Init, which draws from a per-T pool that Release refills.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformData
{
	/// <summary>
	/// Keyframe arguments are time, value, in-tangent and out-tangent, so each curve runs over t
	/// from 0 to 1; slopes of 1 at both ends make this curve a straight line.
	/// </summary>
	public static AnimationCurve linearCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	/// <summary>
	/// easeIn starts flat and ends with slope 2, easeOut mirrors it, and easeInOut is flat at both
	/// ends.
	/// </summary>
	public static AnimationCurve easeInCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 0f));
	public static AnimationCurve easeOutCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 2f), new Keyframe(1f, 1f, 0f, 0f));
	public static AnimationCurve easeInOutCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));
	/// <summary>
	/// Rises to 1 at t = 0.5 and falls back to 0 at t = 1, so a bounce ends at its start value.
	/// </summary>
	public static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 4f), new Keyframe(0.5f, 1f, 0f, 0f), new Keyframe(1f, 0f, -4f, 0f));
	/// <summary>
	/// The start slope of 8 carries the value above 1, to about 1.5 near t = 0.44, before it
	/// settles at 1.
	/// </summary>
	public static AnimationCurve easeOutBackCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 8f), new Keyframe(1f, 1f, 0f, 0f));
	/// <summary>
	/// Reaches 1 at t = 0.5 while still moving down (in-tangent -1), so it exceeds 1 just before
	/// then and stays at 1 afterwards.
	/// </summary>
	public static AnimationCurve easeOutElasticCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 4f), new Keyframe(0.5f, 1f, -1f, 0f), new Keyframe(1f, 1f, 0f, 0f));

	/// <summary>
	/// Assigns the shared curve instance, not a copy, so editing its keys changes every user of
	/// that method; any other value leaves curve unchanged.
	/// </summary>
	public static void SetCurveFromTransformMethod(ref AnimationCurve curve, TransformMethod method)
	{
		switch (method)
		{
			case TransformMethod.linear:
				curve = linearCurve;
				break;

			case TransformMethod.EaseIn:
				curve = easeInCurve;
				break;

			case TransformMethod.EaseOut:
				curve = easeOutCurve;
				break;

			case TransformMethod.EaseInOut:
				curve = easeInOutCurve;
				break;

			case TransformMethod.Bounce:
				curve = bounceCurve;
				break;

			case TransformMethod.EaseOutElastic:
				curve = easeOutElasticCurve;
				break;

			case TransformMethod.EaseOutBack:
				curve = easeOutBackCurve;
				break;
		}
	}
}

/// <summary>
/// Parameters of one timed transition from startValue to targetValue over time, in the same units
/// as the accumTime passed to Evaluate.
/// </summary>
public class TransformData<T>
{
	public T startValue;
	public T targetValue;
	public float time;
	public GameObject target;
	public AnimationCurve curve;

	//=========================================================================
	// pool
	//=========================================================================
	public static Queue<TransformData<T>> pool = new Queue<TransformData<T>>();
	/// <summary>
	/// True only for pooled instances made by Init; Release ignores instances created with release
	/// set to false.
	/// </summary>
	bool release;

	//=========================================================================
	// Constructor
	//=========================================================================
	public TransformData()
	{
		release = false;
		curve = TransformData.linearCurve;
	}

	public TransformData(bool release)
	{
		this.release = release;
		curve = TransformData.linearCurve;
	}

	public TransformData(T startValue, T targetValue, float time)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = null;
		release = false;
		curve = TransformData.linearCurve;
	}

	public TransformData(T startValue, T targetValue, float time, GameObject target)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = target;
		release = false;
		curve = TransformData.linearCurve;
	}

	public TransformData(T startValue, T targetValue, float time, AnimationCurve curve)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = null;
		this.curve = curve;
		release = false;
	}

	public TransformData(T startValue, T targetValue, float time, TransformMethod method)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = null;
		release = false;

		// This constructor gives curve no default, so curve stays null if method matches no case.
		TransformData.SetCurveFromTransformMethod(ref this.curve, method);
	}

	public TransformData(T startValue, T targetValue, float time, GameObject target, AnimationCurve curve)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = target;
		this.curve = curve;
		release = false;
	}

	public TransformData(T startValue, T targetValue, float time, GameObject target, TransformMethod method)
	{
		this.startValue = startValue;
		this.targetValue = targetValue;
		this.time = time;
		this.target = target;
		release = false;

		TransformData.SetCurveFromTransformMethod(ref this.curve, method);
	}

	//=========================================================================
	// Init
	//=========================================================================
	public static TransformData<T> Init()
	{
		TransformData<T> data = null;

		if (pool.Count > 0)
		{
			data = pool.Dequeue();
		}
		else
		{
			// An empty pool is refilled with 511 spare instances plus the one returned, so
			// allocation happens in batches of 512.
			for (int i = 0; i < 511; ++i)
			{
				pool.Enqueue(new TransformData<T>(true));
			}

			data = new TransformData<T>(true);
		}

		return data;
	}

	/// <summary>
	/// Every field is reassigned, so nothing from a previous use of a pooled instance carries over.
	/// </summary>
	public static TransformData<T> Init(T startValue, T targetValue, float time)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = null;
		data.curve = TransformData.linearCurve;

		return data;
	}

	public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = target;
		data.curve = TransformData.linearCurve;

		return data;
	}

	public static TransformData<T> Init(T startValue, T targetValue, float time, AnimationCurve curve)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = null;
		data.curve = curve;

		return data;
	}

	public static TransformData<T> Init(T startValue, T targetValue, float time, TransformMethod method)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = null;

		// Instances that Init or Release put in the pool carry linearCurve, which an unmatched
		// method leaves in place.
		TransformData.SetCurveFromTransformMethod(ref data.curve, method);

		return data;
	}

	public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target, AnimationCurve curve)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = target;
		data.curve = curve;

		return data;
	}

	public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target, TransformMethod method)
	{
		TransformData<T> data = Init();
		data.startValue = startValue;
		data.targetValue = targetValue;
		data.time = time;
		data.target = target;

		TransformData.SetCurveFromTransformMethod(ref data.curve, method);

		return data;
	}

	public float Evaluate(float accumTime)
	{
		// A zero duration means the transition is already complete, so 1 is returned instead of
		// dividing by zero.
		if (time == 0f)
		{
			return 1f;
		}
		else
		{
			// For example, time 2 and accumTime 0.5 evaluate the curve at 0.25, giving 0.25 on
			// linearCurve; accumTime is not clamped here.
			return curve.Evaluate(accumTime / time);
		}
	}

	public void Release()
	{
		// Resets time, target and curve but not startValue or targetValue; the Contains scan keeps
		// a second Release from queuing the same instance twice.
		if (release)
		{
			time = 0f;
			target = null;
			curve = TransformData.linearCurve;

			if (!pool.Contains(this))
			{
				pool.Enqueue(this);
			}
		}
	}

}
