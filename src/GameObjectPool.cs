/*
 * Keeps inactive GameObjects in static queues keyed by object name. Instantiate dequeues from the
 * prefab's queue or clones the prefab. Destroy uses the name to requeue the object. The generic
 * overload also caches component lookups per instance. Clear destroys queued objects and drops the
 * queues but keeps the component cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class GameObjectPool
{
	static Dictionary<string, Queue<GameObject>> _pools;
	static Dictionary<string, Queue<GameObject>> _Pools
	{
		get
		{
			if (_pools == null)
				_pools = new Dictionary<string, Queue<GameObject>>();

			return _pools;
		}
	}
	static Dictionary<GameObject, Dictionary<Type, Component>> _componentDict;
	static Dictionary<GameObject, Dictionary<Type, Component>> ComponentDict
	{
		get
		{
			if (_componentDict == null)
			{
				_componentDict = new Dictionary<GameObject, Dictionary<Type, Component>>();
			}
			return _componentDict;
		}
	}


	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		Queue<GameObject> pool = null;
		// The first request creates an empty queue, so later Destroy calls on objects with this
		// name pool them instead of destroying them.
		if (_Pools.ContainsKey(prefab.name))
		{
			pool = _Pools[prefab.name];
		}
		else
		{
			pool = new Queue<GameObject>();
			_Pools[prefab.name] = pool;

		}

		GameObject pooled = null;
		// Unity objects compare equal to null once destroyed, so such entries are dequeued and
		// skipped.
		while (pooled == null && pool.Count > 0)
		{
			pooled = pool.Dequeue();
		}

		if (pooled != null)
		{
			pooled.SetActive(true);
		}
		else
		{
			pooled = GameObject.Instantiate(prefab) as GameObject;
			// Unity appends "(Clone)" to copies, and the name is the pool key, so it is reset
			// here.
			pooled.name = prefab.name;
		}

		pooled.transform.position = position;
		pooled.transform.rotation = rotation;

		return pooled;
	}

	public static GameObject Instantiate(GameObject prefab)
	{
		return Instantiate(prefab, Vector3.zero, Quaternion.identity);
	}

	// pooling 하면서 동시에 특정 컴포넌트 대응시켜주는 형태로 구현 변경
	public static T Instantiate<T>(GameObject prefab) where T : Component
	{
		var obj = Instantiate(prefab);
		Dictionary<Type, Component> dic;
		// The ComponentDict getter creates _componentDict, so the direct field uses below depend
		// on this check running first.
		if (!ComponentDict.ContainsKey(obj))
		{
			dic = new Dictionary<Type, Component>();
			_componentDict.Add(obj, dic);
		}
		dic = _componentDict[obj];
		if (!dic.ContainsKey(typeof(T)))
		{
			// A null GetComponent result is cached too, so later requests for the same type also
			// return default.
			dic.Add(typeof(T), obj.GetComponent<T>());
		}

		T result = dic[typeof(T)] as T;
		if (result == null)
		{
			Debug.LogError("is not contain Componet : " + typeof(T));
			return default(T);
		}

		return result;
	}

	public static void Destroy(GameObject pooled)
	{
		if (_Pools.ContainsKey(pooled.name))
		{
			Queue<GameObject> pool = _Pools[pooled.name];

			// Stops a second Destroy of the same object from queuing it twice.
			if (pool.Contains(pooled))
			{
				return;
			}
			pooled.SetActive(false);
			pool.Enqueue(pooled);
		}
		else
		{
			// Objects whose name has no queue are really destroyed.
			UnityEngine.Object.Destroy(pooled);
		}
	}

	public static void Clear()
	{
		foreach (var iter in _Pools.Values)
		{
			while (iter.Count > 0)
			{
				var obj = iter.Dequeue();
				if (obj != null)
				{
					UnityEngine.Object.Destroy(obj);
				}
			}
		}
		_Pools.Clear();
	}

	/// <summary>
	/// Objects are queued as given, with no deactivation or renaming; Instantiate activates them on
	/// reuse.
	/// </summary>
	public static void AddToPool(string key, List<GameObject> list)
	{
		if (_Pools.ContainsKey(key) == false)
		{
			Queue<GameObject> queue = new Queue<GameObject>();
			foreach (var obj in list)
			{
				queue.Enqueue(obj);
			}
			_Pools.Add(key, queue);
		}
		else
		{
			Queue<GameObject> queue = _Pools[key];
			foreach (var obj in list)
			{
				if (queue.Contains(obj) == false)
					queue.Enqueue(obj);
			}
		}
	}
}
