/*
 * Destroys its object once every particle system found on it and its active children at Start
 * reports stopped, checking each frame. If none were found, it is destroyed on the first Update.
 */
using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour
{
    private ParticleSystem[] particleSystems;

    void Start()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        // 如果所有的particler system停止
        bool stopped = true;
        foreach (ParticleSystem ps in particleSystems)
        {
            if (!ps.isStopped)
                stopped = false;
        }

        //销毁自己
        if (stopped)
            Destroy(gameObject);
    }
}
