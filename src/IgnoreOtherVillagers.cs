/*
 * Turns off physics collisions between objects on the Villagers layer when this component starts.
 */
using UnityEngine;

public class IgnoreOtherVillagers : MonoBehaviour {
    private void Start() {
        int agentLayer = LayerMask.NameToLayer("Villagers");
        Physics.IgnoreLayerCollision(agentLayer, agentLayer);
    }

    private void Update() {
    }
}
