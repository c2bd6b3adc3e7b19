/*
 * A pooled trail renderer that keeps the alpha levels it has in Awake as a fixed opacity for any
 * colour it is given. Init clears old points and enables the trail. Fadeout waits 3 s, then tweens
 * the start and end alpha to 0 together and deactivates the object when the start-alpha tween
 * ends. CleanUp disables the trail, stops its tweens and puts the captured alphas back on the
 * current colour.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wheel trail.
/// </summary>
public class WheelTrail : PoolableObject
{
    [SerializeField]private TrailRenderer trail;

    /// <summary>
    /// These are captured once, before any fade, so colour changes and clean-up always return to
    /// the prefab's alpha profile.
    /// </summary>
    private float initStartAlpha;
    private float initEndAlpha;

    /// <summary>
    /// Clean this instance.
    /// </summary>
    public override void CleanUp()
    {
        trail.enabled = false;
        iTween.Stop(gameObject);
        StopCoroutine(FadeOutRoutine());
        // This puts the opacity back after a fade has left it at 0. For example, a start alpha of
        // 0 returns to initStartAlpha.
        ChangeTrailColor(trail.startColor);
    }

    public void ChangeTrailColor(Color newColor)
    {
        // Only RGB is taken from the new colour. For example, red with alpha 1 and an initial
        // start alpha of 0.6 gives red at 0.6 at the start.
        trail.startColor = newColor.ChangeAlpha(initStartAlpha);
        trail.endColor = newColor.ChangeAlpha(initEndAlpha);
    }

    private void Awake()
    {
        initStartAlpha = trail.startColor.a;
        initEndAlpha = trail.endColor.a;
    }

    /// <summary>
    /// Inits this instance.
    /// </summary>
    public override void Init()
    {
        // Clearing removes the points left from a previous use, so the reused trail doesn't draw
        // from its old position.
        trail.Clear();
        trail.enabled = true;
    }

    /// <summary>
    /// Starts effect
    /// </summary>
    public void Fadeout()
    {
        // Unity cannot start a coroutine on an inactive object, so the call returns early instead.
        if(!gameObject.activeInHierarchy) {
            return;
        }

        StartCoroutine(FadeOutRoutine());
    }

    private IEnumerator FadeOutRoutine()
    {
        yield return new WaitForSeconds(3);
        iTween.Stop(gameObject);
        // Both tweens last 0.5 s. Only this one has a completion callback, so deactivation follows
        // the start-alpha fade.
        iTween.ValueTo(gameObject, new Hashtable()
        {
            {"from", trail.startColor.a},
            {"to", 0f},
            {"time", 0.5f},
            {"easetype", iTween.EaseType.easeOutSine},
            {"onupdate", "OnStartOpacityChange"},
            {"oncomplete", "OnOpacityCompleted"},
        });

        iTween.ValueTo(gameObject, new Hashtable()
        {
            {"from", trail.endColor.a},
            {"to", 0f},
            {"time", 0.5f},
            {"easetype", iTween.EaseType.easeOutSine},
            {"onupdate", "OnEndOpacityChange"},
        });

        yield return null;
    }

    private void OnStartOpacityChange(float value)
    {
        // The colour is rebuilt from its current RGB so that only the alpha changes.
        trail.startColor = new Color(trail.startColor.r, trail.startColor.g, trail.startColor.b, value);
    }

    private void OnEndOpacityChange(float value)
    {
        trail.endColor = new Color(trail.endColor.r, trail.endColor.g, trail.endColor.b, value);
    }

    private void OnOpacityCompleted()
    {
        Deactivate();
    }

    /// <summary>
    /// Changes the sorting layer.
    /// </summary>
    /// <param name="sortingLayer">Sorting layer.</param>
    public void ChangeSortingLayer(string sortingLayer)
    {
        trailRenderer.GetComponent<Renderer>().sortingLayerName = sortingLayer;
    }
}
