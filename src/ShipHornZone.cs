/*
 * Sounds the horn of any object on a layer in mask as it enters this box trigger and again as it
 * leaves, after the base trigger handling.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ShipHornZone : ColliderTrigger {

    public LayerMask mask = 0;

    protected override void OnTriggerEnter(Collider c) {
        base.OnTriggerEnter(c);
        if(Utilities.IsMaskContainsLayer(mask, c.gameObject.layer)) {
            // Searches the entering object and its children; objects without a ShipHorn are passed
            // over.
            ShipHorn horn = c.GetComponentInChildren<ShipHorn>();
            if(horn) {
                horn.Play();
            }
        }
    }

    protected override void OnTriggerExit(Collider c) {
        base.OnTriggerExit(c);
        if(Utilities.IsMaskContainsLayer(mask, c.gameObject.layer)) {
            ShipHorn horn = c.GetComponentInChildren<ShipHorn>();
            if(horn) {
                horn.Play();
            }
        }
    }

}
