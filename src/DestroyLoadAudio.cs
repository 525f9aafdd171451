/*
 * Destroys its own object once the loaded scene is "Main".
 */
using UnityEngine;

public class DestroyLoadAudio : BaseBehaviour 
{
    private void Start() 
    {
        if (Application.loadedLevelName == "Main") 
        {
            Destroy(gameObject);
        }
    }
}
