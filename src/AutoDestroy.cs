/*
 * Destroys its GameObject delay seconds after Start; a ParticleSystem on it is stopped first and
 * the object lingers for half the system's duration, and Reset cancels and restarts the countdown.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delay = 0;

    void Start()
    {
        Invoke("DestroyThis", delay);
    }

    void DestroyThis()
    {
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        if (particleSystem)
        {
            particleSystem.Stop();
            Destroy(gameObject, particleSystem.duration * 0.5f);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Reset()
    {
        CancelInvoke();
        Invoke("DestroyThis", delay);
    }
}
