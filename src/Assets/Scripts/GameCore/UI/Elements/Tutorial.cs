/*
 * Shows one of three hint panels at a time and fades the whole group through its CanvasGroup
 * alpha. Each Show method switches all panels off, enables one, and fades from the current alpha
 * up to 1 over 0.25 s. Hide fades down to 0 and then switches every panel off. The fades ignore
 * time scale, so they still run when the game is paused at a time scale of 0.
 */
using TMPro;
using UnityEngine;
using GarnoNo;

public class Tutorial : RGMonoBehaviour
{
    [SerializeField] private GameObject tapAndHold;
    [SerializeField] private GameObject hold;
    [SerializeField] private GameObject release;

    public void ShowTapAndHold()
    {
        ResetPanels();
        tapAndHold.SetActive(true);
        FadeIn();
    }

    public void ShowHold()
    {
        ResetPanels();
        hold.SetActive(true);
        FadeIn();
    }

    public void ShowRelease()
    {
        ResetPanels();
        release.SetActive(true);
        FadeIn();
    }

    public void Hide()
    {
        FadeOut();
    }

    private void ResetPanels()
    {
        hold.SetActive(false);
        release.SetActive(false);
        tapAndHold.SetActive(false);
    }

    private CanvasGroup _cg;
    private CanvasGroup cg
    {
        get
        {
            // The CanvasGroup is looked up once, on first use, and then cached.
            if (_cg == null)
                _cg = GetComponent<CanvasGroup>();
            return _cg;
        }
    }

    private void FadeIn()
    {
        // Stopping first matters: without it, a fade-out still running would call ResetPanels when
        // it finished and hide the panel that was just shown.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", cg.alpha,
            "to", 1f,
            "time", 0.25f,
            "ignoretimescale", true,
            "onupdate", "OnFadeUpdate"
        ));
    }

    private void FadeOut()
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", cg.alpha,
            "to", 0f,
            "time", 0.25f,
            "ignoretimescale", true,
            "onupdate", "OnFadeUpdate",
            "oncomplete", "ResetPanels"
        ));
    }

    private void OnFadeUpdate(float val)
    {
        cg.alpha = val;
    }
}
