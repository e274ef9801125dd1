/*
 * Keeps a static free list per element type. Instantiate pops a stored instance or creates one
 * with new T(). Destroy disposes an instance and pushes it back for reuse.
 */
using System;
using System.Collections.Generic;

public class Pool<T> : IDisposable where T : IDisposable, new()
{
    //=========================================================================
    // _Pool
    //=========================================================================
    private static Stack<T> _pool;
    /// <summary>
    /// Created lazily on first access; each closed type, such as Pool&lt;Notification&gt;, has its
    /// own stack.
    /// </summary>
    private static Stack<T> _Pool
    {
        get
        {
            if (_pool == null)
            {
                _pool = new Stack<T>();
            }

            return _pool;
        }
    }

    //=========================================================================
    // Interface
    //=========================================================================
    public static T Instantiate()
    {
        T instantiate;

        if (_Pool.Count > 0)
        {
            instantiate = _Pool.Pop();
        }
        else
        {
            instantiate = new T();
        }

        return instantiate;
    }

    public static void Destroy(T pooled)
    {
        // Skipping an instance that is already stored keeps it from being handed out twice; the
        // check scans the whole stack.
        if (_Pool.Contains(pooled))
        {
            return;
        }

        pooled.Dispose();
        _Pool.Push(pooled);
    }

    //=========================================================================
    // Dispose
    //=========================================================================
    public virtual void Dispose()
    {

    }
}
