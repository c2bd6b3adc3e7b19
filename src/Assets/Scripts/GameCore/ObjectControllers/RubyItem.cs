using UnityEngine;
using System.Collections;
using GarnoNo;
using TMPro;

/// <summary>
/// Gem.
/// </summary>
public class RubyItem : PoolableObject
{
    /// <summary>
    /// <see cref="collectedAmount"/>
    /// </summary>
    [SerializeField]private TextMeshPro collectedAmount;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake() {
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Init()
    {
        // Collect and Reset are always set as opposites.
        animator.SetBool("Collect", false);
        animator.SetBool("Reset", true);
    }

    /// <summary>
    /// Cleans up.
    /// </summary>
    public override void CleanUp()
    {

    }

    /// <summary>
    /// Rubies the collected.
    /// </summary>
    public void RubyCollected()
    {
        // The amount is fixed, so the label always reads "+1".
        int amount = 1;
        collectedAmount.text = string.Format("+{0}", amount);
        animator.SetBool("Collect", true);
        animator.SetBool("Reset", false);
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.RubyCollect);
        // After 2 seconds the flags flip back. Deactivating the GameObject stops this coroutine.
        StartCoroutine(onReset());
    }

    private IEnumerator onReset() {
        yield return new WaitForSeconds(2);
        animator.SetBool("Collect", false);
        animator.SetBool("Reset", true);
    }

    /// <summary>
    /// Raises the trigger enter2 d event.
    /// </summary>
    /// <param name="other">Other.</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged Car collect. Each entry starts its own reset coroutine.
        if(other.gameObject.CompareTag("Car"))
            RubyCollected();
    }

}
