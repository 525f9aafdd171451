/*
 * Destroys its game object once its particle system has no live particles, checking every 0.1
 * seconds from a coroutine started in Start. An object without a ParticleSystem is left alone.
 */
using UnityEngine;
using System.Collections;

public class DestroyParticleAfterDeath : BaseBehaviour
{
    // Use this for initialization
    protected void Start()
    {
        StartCoroutine(DestroyAfterDeath());
    }

    IEnumerator DestroyAfterDeath()
    {
        if (GetComponent <ParticleSystem>() != null)
            {
        ParticleSystem patSys = GetComponent<ParticleSystem>();
          while (patSys.IsAlive())
        {
           yield return new WaitForSeconds(.1f);
        }

            Destroy(gameObject);
            }
    }
}
