/*
 * Keeps a single copy of a persistent object. In Awake it optionally survives scene loads, then
 * destroys its own GameObject if another PreemptiveObject's GameObject carries a MonoBehaviour of
 * the same type, PreemptiveObject itself excluded.
 */
using UnityEngine;

public class PreemptiveObject : MonoBehaviour
{
	//=========================================================================
	// public
	//=========================================================================
	public bool dontDestroyOnLoad = true;

	void Awake()
	{
		if (dontDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}

		if (CheckOtherPreemptives())
		{
			if (Application.isPlaying)
			{
				Destroy(gameObject);
			}
			else
			{
				// Destroy cannot be used outside play mode, so in edit mode the object is removed
				// immediately.
				DestroyImmediate(gameObject);
			}
		}
	}

	bool CheckOtherPreemptives()
	{
		var myMonoBehaviours = GetComponents<MonoBehaviour>();

		PreemptiveObject[] preemptiveObjects = FindObjectsOfType(typeof(PreemptiveObject)) as PreemptiveObject[];

		foreach (PreemptiveObject preemptiveObject in preemptiveObjects)
		{
			if (this == preemptiveObject)
			{
				continue;
			}

			MonoBehaviour[] otherMonoBehaviours = preemptiveObject.GetComponents<MonoBehaviour>();

			if (!CheckMutualExclusive(myMonoBehaviours, otherMonoBehaviours))
			{
				return true;
			}
		}

		return false;
	}

	bool CheckMutualExclusive(Object[] objs1, Object[] objs2)
	{
		foreach (var obj1 in objs1)
		{
			foreach (var obj2 in objs2)
			{
				if (obj1.GetType() == GetType() || obj2.GetType() == GetType())
				{
					continue;
				}

				// For example, if both objects hold a PreemptiveObject and a component of type X,
				// the X pair matches here, so the objects count as duplicates.
				if (obj1.GetType() == obj2.GetType())
				{
					return false;
				}
			}
		}

		return true;
	}
}
