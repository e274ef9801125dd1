/*
 * Holds the settings of one timed transition (two values, a duration, an optional target object
 * and an AnimationCurve) and reuses instances through a static queue. Callers get an instance from
 * an Init overload, read progress through Evaluate with the elapsed time, and return it with
 * Release. The first Init on an empty queue fills the queue so that later calls dequeue instead of
 * allocating. Instances made with the value constructors keep release false, so Release ignores
 * them and they are never pooled.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformData<T1, T2>
{
    /// <summary>
    /// Each closed generic type has its own queue; TransformData&lt;int, int&gt; and
    /// TransformData&lt;float, int&gt; never share instances.
    /// </summary>
    public static Queue<TransformData<T1, T2>> pool = new Queue<TransformData<T1, T2>>();

    // start and end values of the transition
    public T1               value1;
    public T2               value2;
    public float            time;
    public GameObject       target;
    public AnimationCurve   curve;

    // holder of instance availability
    private bool            release = false;

    public TransformData() 
    {
    }

    public TransformData(bool release)
    {
        this.release = release;
    }

    public TransformData(T1 value1, T2 value2, float time)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.time   = time;
        this.target = null;
        this.release = false;

        // With no curve argument the shared linear curve from TransformData is used, the same
        // default the matching Init overload and Release apply.
        this.curve = TransformData.linearCurve;
    }

    public TransformData(T1 value1, T2 value2, float time, GameObject target)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.time   = time;
        this.target = target;
        this.release = false;

        this.curve  = TransformData.linearCurve;
    }

    public TransformData(T1 value1, T2 value2, float time, AnimationCurve curve)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.time   = time;
        this.target = null;
        this.curve  = curve;
        this.release = false;
    }

    public TransformData(T1 value1, T2 value2, float time, TransformMethod method)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.time   = time;
        this.target = null;
        this.release = false;

        // The curve field is filled by TransformData.SetCurveFromTransformMethod through a ref
        // argument, chosen from the given TransformMethod.
        TransformData.SetCurveFromTransformMethod(ref this.curve, method);
    }

    public TransformData(T1 value1, T2 value2, float time, GameObject target, AnimationCurve curve)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.time   = time;
        this.target = target;
        this.curve  = curve;
        this.release = false;
    }

    public TransformData(T1 value1, T2 value2, float time, GameObject target, TransformMethod method)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.time   = time;
        this.target = target;
        this.release = false;

        TransformData.SetCurveFromTransformMethod(ref this.curve, method);
    }

    /// <summary>
    /// Dequeues a pooled instance, or on an empty queue enqueues 511 new ones and returns a 512th;
    /// e.g. the first call leaves 511 queued and the second leaves 510. A reused instance still
    /// holds the value1 and value2 from its last use.
    /// </summary>
    public static TransformData<T1, T2> Init()
    {
        TransformData<T1, T2> instance = null;
        if (pool.Count > 0)
        {
            instance = pool.Dequeue();
        }
        else
        {
            for (int i = 0; i < 511; i++)
                pool.Enqueue(new TransformData<T1, T2>(true));

            instance = new TransformData<T1, T2>(true);
        }
        return instance;
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time)
    {
        // Every field is written again here, so nothing from the instance's previous use carries
        // over.
        TransformData<T1, T2> instance = TransformData<T1, T2>.Init();

        instance.value1 = value1;
        instance.value2 = value2;
        instance.time   = time;
        instance.target = null;
        instance.curve = TransformData.linearCurve;
        return instance;
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, GameObject target)
    {
        TransformData<T1, T2> instance = TransformData<T1, T2>.Init();

        instance.value1 = value1;
        instance.value2 = value2;
        instance.time = time;
        instance.target = target;
        instance.curve = TransformData.linearCurve;
        return instance;
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, AnimationCurve curve)
    {
        TransformData<T1, T2> instance = TransformData<T1, T2>.Init();

        instance.value1 = value1;
        instance.value2 = value2;
        instance.time = time;
        instance.target = null;
        instance.curve = curve;
        return instance;
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, TransformMethod method)
    {
        TransformData<T1, T2> instance = TransformData<T1, T2>.Init();

        instance.value1 = value1;
        instance.value2 = value2;
        instance.time = time;
        instance.target = null;

        TransformData.SetCurveFromTransformMethod(ref instance.curve, method);
        return instance;
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, GameObject target, AnimationCurve curve)
    {
        TransformData<T1, T2> instance = TransformData<T1, T2>.Init();

        instance.value1 = value1;
        instance.value2 = value2;
        instance.time = time;
        instance.target = target;
        instance.curve = curve;
        return instance;
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time, GameObject target, TransformMethod method)
    {
        TransformData<T1, T2> instance = TransformData<T1, T2>.Init();

        instance.value1 = value1;
        instance.value2 = value2;
        instance.time = time;
        instance.target = target;

        TransformData.SetCurveFromTransformMethod(ref instance.curve, method);
        return instance;
    }

    /// <summary>
    /// Maps elapsed time to curve input 0..1; e.g. accumTime 0.25 with time 0.5 evaluates the curve
    /// at 0.5. A time of 0 counts as finished and gives 1.
    /// </summary>
    public float Evaluate(float accumTime)
    {
        if (time == 0f)
        {
            return 1f;
        }
        return curve.Evaluate(accumTime / time);
    }

    /// <summary>
    /// Resets time, target and curve but leaves value1 and value2 untouched. The Contains check
    /// scans the whole queue, so a second Release of the same object cannot queue it twice and hand
    /// it to two later Init calls.
    /// </summary>
    public void Release()
    {
        // reset info
        if (release)
        {
            time   = 0f;
            target = null;
            curve  = TransformData.linearCurve;

            if (!pool.Contains(this))
                pool.Enqueue(this);
        }
    }
}
