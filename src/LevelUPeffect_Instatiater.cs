/*
 * Plays a level-up effect on this object by copying the particle system found on the object tagged
 * LVLUP_Effect.
 */
using UnityEngine;

public class LevelUPeffect_Instatiater : MonoBehaviour
{

    private ParticleSystem lvlEffect;

	// Use this for initialization
    void Start()
    {
        lvlEffect = GameObject.FindGameObjectWithTag("LVLUP_Effect").GetComponent<ParticleSystem>();
        
        // The copy starts at this object's position with the template's rotation, then is parented here.
        ParticleSystem newEffect = Instantiate(lvlEffect, transform.position, lvlEffect.transform.rotation) as ParticleSystem;
        newEffect.transform.parent = this.transform;
        newEffect.Play();
        
        StartCoroutine(newEffect.gameObject.GetComponent<KillParticle>().KillMe());

    }
}
