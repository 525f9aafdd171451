/*
 * Watches the lightning particle system; when particles appear, it calls
 * FeedbackManager.OnCloudEffectLightning once per live particle, then ignores new particles for
 * one startLifetime through isEmitting and WaitForParticle.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;
    
public class CloudLightningCollision : BaseBehaviour
{
    private bool isEmitting = false;
    private ParticleSystem ps;

    protected override void Awake()
    {
        ps = particleSystem;
    }

    protected void Update()
    {
        if (ps.particleCount > 0 && !isEmitting)
        {   
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount];            
            ps.GetParticles(particles);
            foreach (ParticleSystem.Particle particle in particles)
            {
				Singleton<FeedbackManager>.Instance.OnCloudEffectLightning(gameObject);
            }            
            isEmitting = true;

            // The gate reopens after one particle lifetime.
            StartCoroutine(WaitForParticle(ps.startLifetime));            
        }
    }

    IEnumerator WaitForParticle(float time)
    {
        yield return new WaitForSeconds(time);

        isEmitting = false;
    }
}
