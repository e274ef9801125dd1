using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : UnityEngine.Object
{
    /// <summary>
    /// Static per closed type, so each T has its own field.
    /// </summary>
    private static T __instance;

    /// <summary>
    /// The one in the current scene, or null when the scene has none.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = FindObjectOfType<T>();
            }
            return __instance;
        }
    }
}
