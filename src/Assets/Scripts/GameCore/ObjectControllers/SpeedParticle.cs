/*
 * Tweens the particle emission rate up to 30 over 0.5 s or down to 0 over 1.5 s, and on start
 * turns the effect to match the z rotation of the last road piece. Each call first stops every
 * tween on this object, so a start and a stop never run against each other. Both tweens start from
 * the current constant rate, so switching mid-fade carries on from the current value without a
 * jump.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;

/// <summary>
/// Speed particle.
/// </summary>
public class SpeedParticle : RGMonoBehaviour
{
    /// <summary>
    /// Starts emitting.
    /// </summary>
    public void StartEmitting(Transform lastRoadTransform)
    {
        // With no road transform nothing happens: the rotation is not set and no tween starts.
        if (lastRoadTransform == null)
            return;
        
        transform.rotation = Quaternion.Euler(0, 0, lastRoadTransform.localRotation.eulerAngles.z);
        var emission = particleSystem.emission;
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, new Hashtable() {
            { "from", emission.rateOverTime.constant },
            { "to", 30f },
            { "time", 0.5f },
            { "easetype", iTween.EaseType.easeInSine },
            {"onUpdate", "OnEmittionUpdate"},
        });
    }

    /// <summary>
    /// Stops emitting.
    /// </summary>
    public void StopEmitting()
    {
        iTween.Stop(gameObject);

        var emission = particleSystem.emission;
        iTween.ValueTo(gameObject, new Hashtable() {
            { "from", emission.rateOverTime.constant },
            { "to", 0f },
            { "time", 1.5f },
            { "easetype", iTween.EaseType.easeInSine },
            {"onUpdate", "OnEmittionUpdate"},
        });
    }

    /// <summary>
    /// Raises the emittion update event.
    /// </summary>
    /// <param name="value">Value.</param>
    private void OnEmittionUpdate(float value)
    {
    }

}
