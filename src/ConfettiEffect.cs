/*
 * Plays sound effect 8 when enabled and returns its GameObject to the pool when its particle
 * system stops.
 */
using UnityEngine;

public class ConfettiEffect : MonoBehaviour 
{
    void OnEnable()
    {
        Singleton<SoundManager>.Instance.OnPlaySFX(8);
    }

    public void OnParticleSystemStopped()
    {
        GameObjectPool.Destroy(this.gameObject);
    }

}
