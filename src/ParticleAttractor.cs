/*
 * Pulls the live particles of this object's particle system toward the object tagged StockPile,
 * and the pull speeds up over time. When any particle reaches the pile, it shows a hit effect,
 * plays a receive sound and stops the pull. After the hit effect dies, it resets the speed and
 * clears the particles. Awake must find the pile and the system before OnEnable starts the pull.
 */
using UnityEngine;
using System;
using System.Collections;

public class ParticleAttractor : BaseBehaviour {

    private ParticleSystem PSystem;
    private Transform targetTransform;
    public Func<Vector3, Vector3, float, Vector3> moveMethod = Vector3.MoveTowards;
    private float moveVelocity = .5f;
    private float iterationWait = .15f;

    private float timeFactor = 2;
    private bool attraction = false;

    public ParticleSystem hitStockPileEffect;

	void Awake() {
        hitStockPileEffect.gameObject.SetActive(false);
        targetTransform = GameObject.FindGameObjectWithTag("StockPile").GetComponent<Transform>();
        PSystem = gameObject.GetComponent<ParticleSystem>();
    }


    void OnEnable() {
        if (targetTransform != null && PSystem != null) {
            StartCoroutine("AttractionYield");
        }
    }

    /// <summary>
    /// Attraction starts at once; after half a second, each step adds 0.75 to the speed. Steps
    /// start 0.15 seconds apart and shorten by 0.05, and the gap is reset to 0.01 once it goes
    /// negative.
    /// </summary>
    IEnumerator AttractionYield() {

        attraction = true;

        yield return new WaitForSeconds(.5f);
        while (true) {
            if (iterationWait < 0) {
                iterationWait = .01f;
            }
            yield return new WaitForSeconds(iterationWait);
            iterationWait -= .05f;
            moveVelocity += .75f;
        }
    }

    void Update() {

        if (attraction == true) {
            if (!PSystem) return;
            var particles = new ParticleSystem.Particle[PSystem.particleCount];
            int amount=PSystem.GetParticles(particles);
            for (int i = 0; i <amount ; i++) {
                // Dividing by timeFactor halves the step, so at the starting speed of 0.5 a
                // particle moves 0.25 units per second.
                particles[i].position = moveMethod(particles[i].position, targetTransform.position, (moveVelocity * Time.deltaTime) / timeFactor);

                // With the default MoveTowards, a particle lands exactly on the target once it is
                // within one step of it.
                if (particles[i].position == targetTransform.position) {

                    if (hitStockPileEffect != null) {
                        hitStockPileEffect.transform.position = targetTransform.position;
                        hitStockPileEffect.gameObject.SetActive(true);
                    }

                    // Only the first arriving particle triggers the effect, the sound and the
                    // cleanup, because the loop breaks and attraction turns off.
                    StartCoroutine("KillParticle");

                    particles[i].lifetime = 0;
                    attraction = false;

                    Singleton<AudioManager>.Instance.PlayStockpileReceive();

                    break;
                }

            }


            PSystem.SetParticles(particles, amount);
        }
    }

 
    private IEnumerator KillParticle() {

        while (hitStockPileEffect.particleSystem.IsAlive()) {
            yield return null;
        }

        Reset();
    }

    private void Reset() {

        moveVelocity = .5f;
        iterationWait = .15f;
        attraction = false;
        PSystem.Clear(true);
        hitStockPileEffect.gameObject.SetActive(false);
    }

  }
