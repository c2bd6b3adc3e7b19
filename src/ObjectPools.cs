/*
 * Calls the pooler's CallAllPooledObjects(true) as soon as this component wakes.
 */
using UnityEngine;
using GarnoNo;

public class ObjectPoolerCleaner : MonoBehaviour {
    void Awake() {
        GarnoNo.ObjectPooler.CallAllPooledObjects(true);
    }
}
