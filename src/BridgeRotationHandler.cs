/*
 * A trigger that opens or closes the linked bridge when the motorcycle layer enters it, depending
 * on enableRotation.
 */
using UnityEngine;

public class BridgeRotationHandler : MonoBehaviour 
{
    public bool enableRotation;
    public BridgeRotation bridgeRotation;


    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == (int)LAYERS.MOTORCYCLE)
        {
            if (enableRotation)
            {
                bridgeRotation.RotateBridge();
            }
            else
            {
                bridgeRotation.RotateBridgeToOriginalPosition();
            }

            // Deactivating this object stops any further trigger calls, so each handler acts on
            // the first motorcycle contact only.
            gameObject.SetActive(false);
        }
    }
}
