using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : UnityEngine.Object
{
    /// <summary>
    /// Static per closed type, so each T has its own field.
    /// </summary>
    private static T __instance;
}
