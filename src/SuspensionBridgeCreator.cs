/*
 * Activates the bridge segments the first time an object on the bridge-trigger layer enters; the
 * flag blocks any repeat.
 */
using UnityEngine;

public class SuspensionBridgeCreator : MonoBehaviour {

    public GameObject segments;

    bool isBridgeCreated;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == (int)LAYERS.BRIDGETRIGGER && !isBridgeCreated)
        {
            segments.SetActive(true);
            isBridgeCreated = true;
        }
    }
}
