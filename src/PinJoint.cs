/*
 * Wraps a HingeJoint2D as a pooled object: AttachToJoint sets the connected body, CleanUp clears
 * it, and DetachFromJoint deactivates the object.
 */
using UnityEngine;
using GarnoNo;

public class PinJoint : PoolableObject {
    HingeJoint2D _pinJoint;
    protected HingeJoint2D pinJoint => _pinJoint ?? (_pinJoint = GetComponent<HingeJoint2D>());

    public override void CleanUp() {
        pinJoint.connectedBody = null;
    }
    public override void Init() {
    }
    public void AttachToJoint(Rigidbody2D carBody) {
        pinJoint.connectedBody = carBody;
    }
    public void DetachFromJoint() {
        Deactivate();
    }
}
