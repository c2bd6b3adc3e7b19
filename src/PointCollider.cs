/*
 * Data holder linking a collider to its PointIndexText and flagging whether it changes sort order.
 */
using UnityEngine;
using GarnoNo;

public class PointCollider : MonoBehaviour {
    public PointIndexText PointIndex;
    public bool IsSortChanger;
}
