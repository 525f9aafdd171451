/*
 * Destroys its own game object once its particle system finishes: if the system is playing at
 * Start, a coroutine checks IsAlive every 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillParticle : BaseBehaviour
{

    private void Start()
    {
        if (particleSystem.isPlaying)
        {
            StartCoroutine(KillMe());
            
        }
       
    }
    public IEnumerator KillMe()
    {
        while(particleSystem.IsAlive())
        {
            yield return new WaitForSeconds(0.1f);
        }
        Destroy(gameObject);
        
    }
}
