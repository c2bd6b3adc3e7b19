using System.Collections;
using UnityEngine;
using GarnoNo;

/// <summary>
/// Rope.
/// </summary>
public class Rope : GarnoNo.RGMonoBehaviour
{
    /// <summary>
    /// <see cref="isPlayer"/>
    /// </summary>
    private bool isPlayer;
    public bool IsPlayer
    {
        get { return isPlayer; }
        set 
        {
            isPlayer = value;
            if(isPlayer)
            {
                spriteRenderer.color = new Color32(255, 241, 89, 255);
                // 102/255 is an alpha of 0.4 for the player's shadow, against 0.1 for other ropes.
                // The setter writes both renderers, so they must be assigned before IsPlayer is
                // set.
                ropeShadow.color = ropeShadow.color.ChangeAlpha(102f / 255f);
            }
            else
            {
                spriteRenderer.color = new Color32(127, 127, 127, 127);
                ropeShadow.color = ropeShadow.color.ChangeAlpha(0.1f);
            }
        }
    }
    /// <summary>
    /// <see cref="animatedHeight"/>
    /// </summary>
    private float animatedHeight;
    /// <summary>
    /// Pin to connect rope to
    /// </summary>
    protected Pin pinToConnect;
    /// <summary>
    /// The rope shadow.
    /// </summary>
    [SerializeField] private SpriteRenderer ropeShadow;

    /// <summary>
    /// Calculates for pin.
    /// </summary>
    /// <param name="pinToConnect">Pin to connect.</param>
    /// <param name="isFirst">If set to <c>true</c> is first.</param>
    public void CalculateForPin(Pin pinToConnect, bool isFirst) {
        this.pinToConnect = pinToConnect;

        Vector3 p2 = pinToConnect.transform.position;
        Vector3 diff = transform.position - p2;
        // Planar distance only, so any z offset is ignored; a pin offset by (3, 4) gives a height
        // of 5.
        float height = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y);

        // Only the first connection grows the rope with a tween and plays the fling sound; later
        // calls snap the height at once.
        if(isFirst) {
            AnimateToPin(height);
            PlayRopeFling();
        } else {
            UpdateHeight(height);
        }

        float angle = GarnoNo.Helper.AngleBetweenVector2(transform.position, p2);
        // The rope grows along its local Y axis (size.y), hence the 90-degree offset from the
        // computed angle.
        transform.rotation = Quaternion.Euler(0, 0, angle - 90);
    }

    protected virtual void PlayRopeFling() {
        if(IsPlayer) {
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.RopeFling);
        }
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    public virtual void Hide() {
        AnimateToCar();
    }

    /// <summary>
    /// Animates to pin.
    /// </summary>
    /// <param name="height">Height.</param>
    public void AnimateToPin(float height) {
        this.animatedHeight = height;
        // Stopping the named tween first keeps two size tweens from fighting. Starting from the
        // current size.y keeps a restarted grow continuous.
        iTween.StopByName(gameObject, "RopeSizeAnimation");
        // The callbacks are sent by method name, so renaming UpdateHeight or OnPinAttached
        // silently stops the rope from sizing or attaching.
        iTween.ValueTo(gameObject, new Hashtable() {
            { "name", "RopeSizeAnimation" },
            { "from", spriteRenderer.size.y },
            { "to", height },
            { "time", 0.08f },
            { "easetype", iTween.EaseType.easeOutSine},
            {"onUpdate", "UpdateHeight"},
            {"oncomplete", "OnPinAttached"}
        });
    }

    private void Update() {
        // The shadow follows by position only, 0.09 units below, every frame.
        ropeShadow.transform.position = transform.position + Vector3.down * 0.09f;
    }

    /// <summary>
    /// Raises the pin attached event.
    /// </summary>
    public virtual void OnPinAttached() {
        pinToConnect.RopeConnected();
    }

    /// <summary>
    /// Animates to car.
    /// </summary>
    public void AnimateToCar() {
        // Stopping the grow tween means its OnPinAttached callback never fires for a rope that was
        // hidden mid-throw.
        iTween.StopByName(gameObject, "RopeSizeAnimation");
        UpdateHeight(0);
    }

    /// <summary>
    /// Updates the height.
    /// </summary>
    /// <param name="height">Height.</param>
    public void UpdateHeight(float height) {
        // Only the height changes. Sprite and shadow are always kept the same length.
        spriteRenderer.size = new Vector2(spriteRenderer.size.x, height);
        ropeShadow.size = new Vector2(ropeShadow.size.x, height);
    }

    /// <summary>
    /// Changes the sorting layer of this instance
    /// </summary>
    /// <param name="sortingLayer">Sorting layer.</param>
    public void ChangeSortingLayer(string sortingLayer) 
    {
        spriteRenderer.sortingLayerName = sortingLayer;
        ropeShadow.sortingLayerName = sortingLayer;
    }

}
