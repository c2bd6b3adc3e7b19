using UnityEngine;
using TMPro;
using GarnoNo;

public class TapToRestart : RGMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI restartText;

    /// <summary>
    /// The ease to be defined for the text while appearing.
    /// </summary>
    [SerializeField] private iTween.EaseType appearEase;
    /// <summary>
    /// The ease to be defined for the text when it should be showed in screen.
    /// </summary>
    [SerializeField] private iTween.EaseType showEase;
    /// <summary>
    /// The ease to be defined for the text while hiding.
    /// </summary>
    [SerializeField] private iTween.EaseType hideEase;

    private void Update()
    {
        // The T key also triggers the restart text.
        if (Input.GetKeyDown(KeyCode.T))
        {
            CommentThrow();
        }
    }

    /// <summary>
    /// Called to show the restart text.
    /// </summary>
    public void CommentThrow()
    {
        restartText.gameObject.SetActive(true);
        CommentAnimation();
    }

    /// <summary>
    /// Pushes the animation in.
    /// </summary>
    private void CommentAnimation()
    {
        // Over 0.25 s the object moves to local x -100 and scales y to 1, then drifts to x 8 over
        // 2 s. There is no hide step, so the text stays on screen.
        iTween.MoveTo(gameObject, iTween.Hash("name", "Appear", "time", 0.25f, "easeType", appearEase, "x", -100f, "islocal", true, "oncomplete", "OnAppearComplete"));
        iTween.ScaleTo(gameObject, iTween.Hash("name", "AppearS", "time", 0.25f, "easeType", appearEase, "y", 1f, "islocal", true));
    }

    /// <summary>
    /// Fired when appear animation complete.
    /// </summary>
    private void OnAppearComplete()
    {
        iTween.MoveTo(gameObject, iTween.Hash("name", "Show", "time", 2f, "easeType", showEase, "x", 8f, "islocal", true));
    }
}
