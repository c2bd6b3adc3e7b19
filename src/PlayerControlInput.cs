/*
 * Sets IsFlinging on each Drive call to whether the left mouse button is currently held.
 */
using UnityEngine;
using GarnoNo;

public class PlayerControlInput : BaseControlInput {
    public override bool IsPlayer => true;
    public override void Drive(Car car) {
        IsFlinging = Input.GetMouseButton(0);
    }
}
