using UnityEngine;

/// <summary>
/// One instance for the whole run: Instance finds the one in the scene or makes a GameObject for
/// it, and keeps it across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T __instance;

    public static T Instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = FindObjectOfType<T>();
                if (__instance == null)
                {
                    __instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(__instance.gameObject);
            }
            return __instance;
        }
    }
}
