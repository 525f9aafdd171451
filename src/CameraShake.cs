/*
 * Shakes the main camera's rotation when the feedback manager reports a lightning cloud effect,
 * with strength falling off with distance. StartShake stores the resting pose, Update jitters the
 * rotation around it while the intensity decays, and StopShake restores that pose.
 */
using UnityEngine;


public class CameraShake : BaseBehaviour {
    private float shakeDecay;

    private float intensity;
    [SerializeField]
    private float lightningShakeTime = 0.4f;

    private Vector3 originPosition;
    private Quaternion originRotation;

    private Camera maincam;

    protected void Start()
    {
        maincam = Camera.main;
        Singleton<FeedbackManager>.Instance.IsCloudEffectLightning += LightningShake;
        
    }
    protected void Update()
    {
        if (intensity > 0f)
        {
            // Each of x, y, z and w is offset by a random amount within ±0.2 × intensity of the
            // saved rotation, so intensity 0.05 gives at most ±0.01.
            maincam.transform.rotation = new Quaternion(originRotation.x + Random.Range(-intensity, intensity) * 0.2f,
                                                         originRotation.y + Random.Range(-intensity, intensity) * 0.2f,
                                                         originRotation.z + Random.Range(-intensity, intensity) * 0.2f,
                                                         originRotation.w + Random.Range(-intensity, intensity) * 0.2f);

            intensity -= shakeDecay;
            if (intensity <= 0f)
            {
                maincam.transform.rotation = originRotation;
            }
        }
    }

    public void StartShake(float shakeTime = 0.5f, float shakeIntensity = 0.05f)
    {

        // The resting pose is captured only when no shake is running, so a new shake started
        // during one keeps the true origin.
        if (intensity <= 0f)
        {

            originPosition = maincam.transform.position;
            originRotation = maincam.transform.rotation;
        }
        intensity = shakeIntensity;
        // The decay per frame uses this frame's deltaTime. For example, 0.1 over 0.4 s at 0.02 s
        // frames gives 0.005 per frame, or about 20 frames.
        shakeDecay = shakeIntensity / shakeTime * Time.deltaTime;

    }

    public void StopShake()
    {
        intensity = 0f;
        maincam.transform.position = originPosition;
        maincam.transform.rotation = originRotation;
    }

    private void LightningShake(GameObject lightning)
    {
        // The intensity is 0.1 divided by the distance to the camera's map point, so lightning 10
        // units away gives 0.01.
        float distance = Vector3.Distance(lightning.transform.position, Singleton<CameraManager>.Instance.GetCameraPosOnMap());

        this.StartShake(lightningShakeTime, 0.1f / distance);
    }



}
