/*
 * Scales this object's Image every frame by an animation curve sampled over a repeating one-second
 * cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImagePulsing : BaseBehaviour {

	#region Private variables
	private Image image;
	#endregion

	#region Public variables
    public AnimationCurve ac = new AnimationCurve();
    private float curveTime = 0f;
	#endregion
	
	#region MonoBehaviour methods
    void Start()
    {
		image = transform.GetComponent<Image>();
    }
	
	void Update ()
    {
        curveTime += Time.deltaTime;
		// Wraps time into [0, 1), so the curve's first second loops.
		curveTime %= 1;
		float scale = ac.Evaluate(curveTime);
		image.transform.localScale = new Vector3(scale, scale, 1f);
    }
	#endregion
}
