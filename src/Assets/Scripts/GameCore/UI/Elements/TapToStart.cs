using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

/// <summary>
/// Tap to start.
/// </summary>
public class TapToStart : RGMonoBehaviour
{
    /// <summary>
    /// The text.
    /// </summary>
    [SerializeField]private Text text;
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        StartAnimation();
    }

    /// <summary>
    /// Starts the animation.
    /// </summary>
    private void StartAnimation()
    {
        // The alpha pulses from its current value to 0.3 and back, 2 s each way, forever, with RGB
        // kept. For example 1 → 0.3 → 1 every 4 s.
        iTween.ValueTo(gameObject, new Hashtable()
        {
            {"from", text.color},
            {"to", new Color(text.color.r, text.color.g, text.color.b, 0.3f)},
            {"time", 2f},
            {"easetype", iTween.EaseType.easeInOutSine},
            {"loopType", "pingPong"},
            {"onupdate", "OnColorUpdated"},
        });
    }

    /// <summary>
    /// Raises the color updated event.
    /// </summary>
    /// <param name="color">Color.</param>
    private void OnColorUpdated(Color color)
    {
        text.color = color;
    }
}
