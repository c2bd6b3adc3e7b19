using UnityEngine;

/// <summary>
/// This variant plays the fling sound and a particle burst when the rope reaches the pin, not when
/// it is thrown.
/// </summary>
public class RopeLightning : Rope
{
    /// <summary>
    /// Lightning effect for pin connecting effect
    /// </summary>
    [SerializeField]private ParticleSystem pinLightning;

    /// <summary>
    /// Raises the pin attached event.
    /// </summary>
    public override void OnPinAttached()
    {
        // PlayRopeFling is emptied below, so the sound plays only here, on attach.
        if(IsPlayer) {
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.RopeFling);
        }
        // The effect is moved to the pin before Play so the burst shows at the contact point.
        pinLightning.transform.position = pinToConnect.transform.position;
        pinLightning.Play();
        base.OnPinAttached();
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    public override void Hide()
    {
        if(IsPlayer) {
            // For the player, hiding also stops the sound manager's playback.
            Singleton<SoundMgr>.Instance.onStop();
        }
        base.Hide();
    }

    /// <summary>
    /// Plays the rope fling sound.
    /// </summary>
    protected override void PlayRopeFling()
    {
    }
}
