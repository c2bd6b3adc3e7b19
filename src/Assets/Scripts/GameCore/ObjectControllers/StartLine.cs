/*
 * The start/finish marker. When the player's car enters its trigger, the camera starts following
 * and the marker is tweened away: the text and flag fade to transparent, the line shrinks to zero
 * width, and the text box grows fivefold. When the text tween completes, the whole object is
 * deactivated. ShowElements fades the text and flag back in and restores the line's width, but it
 * does not reactivate the object or shrink the text back. Every tween ignores time scale.
 */
using GarnoNo;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start line.
/// </summary>
public class StartLine : RGMonoBehaviour
{
    /// <summary>
    /// The start/finish line
    /// </summary>
    [SerializeField]private SpriteRenderer line;
    /// <summary>
    /// The camera follow.
    /// </summary>
    [SerializeField]private Camera2DFollow cameraFollow;
    /// <summary>
    /// The logo mesh.
    /// </summary>
    [SerializeField] private TextMeshPro text;
    [SerializeField]private SpriteRenderer flag;

    /// <summary>
    /// Raises the trigger enter2 d event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The camera and hide sequence only react to a car whose IsPlayer is true; other cars pass
        // through without effect.
        if(collision.CompareTag("Car") && collision.GetComponent<Car>().IsPlayer)
        {
            cameraFollow.StartFollowing();
            HideElements();
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Starts fully transparent. Vector3.up is (0,1,0), so the line also begins with zero width
        // until ShowElements scales x to 1.
        ColorUpdate(0);
        line.gameObject.transform.localScale = Vector3.up;
    }

    /// <summary>
    /// Hides the elements.
    /// </summary>
    private void HideElements()
    {
        // This stops only the tweens on this object, such as a running show fade. The line and
        // text tweens run on their own objects.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, new Hashtable() {
            { "from", 1f},
            { "to", 0f},
            { "time", 1f },
            { "easetype", iTween.EaseType.easeOutSine },
            {"onUpdate", "ColorUpdate"},
            {"onupdatetarget", gameObject },
            {"ignoretimescale", true},
        });

        iTween.ScaleTo(line.gameObject, new Hashtable(){
            {"x", 0 },
            {"y", 1f},
            {"time", 0.5f},
            {"easetype", iTween.EaseType.easeOutSine},
            {"ignoretimescale", true},
        });

        // The update and complete callbacks are routed back to this object. At 1.2 s this is the
        // longest of the three tweens, so the deactivation comes after the 1 s fade and the 0.5 s
        // line shrink have finished.
        iTween.ValueTo(text.gameObject, new Hashtable() {
            {"from", text.rectTransform.sizeDelta},
            {"to", text.rectTransform.sizeDelta * 5f},
            {"time", 1.2f},
            {"easetype", iTween.EaseType.easeOutSine},
            {"physics", true },
            {"onupdate", "OnTextSizeUpdate"},
            {"onupdatetarget", gameObject},
            {"oncomplete", "OnAnimationComplete"},
            {"oncompletetarget", gameObject },
            {"ignoretimescale", true},
        });
    }

    public void ShowElements()
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, new Hashtable() {
            { "from", 0f},
            { "to", 1f},
            { "time", 0.25f },
            { "easetype", iTween.EaseType.easeOutSine },
            {"onUpdate", "ColorUpdate"},
            {"onupdatetarget", gameObject },
            {"ignoretimescale", true},
        });
        iTween.ScaleTo(line.gameObject, new Hashtable() {
            {"x", 1f},
            {"y", 1f},
            {"time", 0.25f},
            {"easetype", iTween.EaseType.easeOutSine},
            {"ignoretimescale", true},
        });
    }

    private void OnTextSizeUpdate(Vector2 newSize) {
        text.rectTransform.sizeDelta = newSize;
    }

    private void OnAnimationComplete() {
        // Deactivating the object also disables its trigger, so the hide sequence can only run
        // once until the object is activated again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Updates the logo opacity.
    /// </summary>
    /// <param name="value">Value.</param>
    private void ColorUpdate(float value)
    {
        // The text and flag share one alpha, so they always fade together.
        text.color = text.color.ChangeAlpha(value);
        flag.color = flag.color.ChangeAlpha(value);
    }

}
