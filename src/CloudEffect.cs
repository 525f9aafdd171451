/*
 * Plays the rain or lightning particle system while the parent Cloud runs an action, and reports
 * start and stop to FeedbackManager. A start first stops every coroutine and both systems, so a
 * new action replaces any effect still running. Finish and cancel only set stopEffect, and the
 * running coroutine stops its system at its next check.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;
    
public class CloudEffect : BaseBehaviour
{    
    /// <summary>
    /// Polled every half second by the effect coroutines, so stopping can lag by up to 0.5 seconds.
    /// </summary>
    private bool stopEffect = false;

    
	private Cloud cloud;
    [SerializeField]
    private ParticleSystem rain;
    [SerializeField]
    private ParticleSystem lightning;

    private bool isLightningEmitting = false;

    [SerializeField]
    private float timeBetweenLightnings = 0.01f;

    [SerializeField]
    private float lightningRandomFactor = 0.01f;    
    
    protected override void Awake()
    {
        base.Awake();
        // Needs a Cloud on this object or a parent, or the subscriptions below throw.
        cloud = GetComponentInParent<Cloud>();
        cloud.CloudActionStarted += OnCloudActionStart;
		cloud.CloudActionFinished += OnCloudActionFinish;
		cloud.CloudActionCanceled += OnCloudActionCancel;
	}


	private void OnCloudActionStart(CloudType cloudType) {
		StopAllCoroutines();
		rain.Stop();
		lightning.Stop();
		stopEffect = false;
		StartEffect(cloudType);
		Singleton<FeedbackManager>.Instance.OnCloudEffectStart(transform, cloudType);
		
	}



	private void OnCloudActionFinish(Action action, string coordinates, CloudType cloudType) {
		stopEffect = true;
		Singleton<FeedbackManager>.Instance.OnCloudEffectStop(transform, cloudType);
	}
	private void OnCloudActionCancel(CloudType cloudType) {
		stopEffect = true;
		Singleton<FeedbackManager>.Instance.OnCloudEffectStop(transform, cloudType);
	}
    
    private void StartEffect(CloudType effect)
    {
        // Snow, Wind and Normal start no particles, though FeedbackManager is still told of the
        // start.
        switch (effect)
        {
            case CloudType.Lightning:
				StartCoroutine(StartLightning());
                break;
            case CloudType.Rain:
				StartCoroutine(StartRain());
                break;
            case CloudType.Snow:
                break;
            case CloudType.Wind:
                break;
            case CloudType.Normal:
                break;
            default:
                break;
        }
    }


	private IEnumerator StartLightning() {
		lightning.Play();		
		while (!stopEffect) {		
			yield return new WaitForSeconds(0.5f);
		}
		lightning.Stop();
		yield break;
	}
	private IEnumerator StartRain() {
		rain.Play();
		while (!stopEffect) {
			yield return new WaitForSeconds(0.5f);
		}
		rain.Stop();
		yield break;
	}

	    
}
