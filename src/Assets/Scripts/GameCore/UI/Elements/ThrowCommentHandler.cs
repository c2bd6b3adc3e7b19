using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

/// <summary>
/// Slides a comment in, holds it, slides it out, then parks it at x -640.
/// </summary>
public class ThrowCommentHandler : Singleton<ThrowCommentHandler>
{
    [SerializeField] private Text perfectText;
    [SerializeField] private Text tips_10level;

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
        // L fires once per press. K fires every frame it is held, restarting the animation each
        // time.
        if (Input.GetKeyDown(KeyCode.L))
        {
            CommentThrow(ThrowComment.Perfect);
        }
        else if (Input.GetKey(KeyCode.K))
        {
            CommentThrow(ThrowComment.Tips_10Level);
        }
    }

    /// <summary>
    /// Called to show the perfect throw UI text.
    /// </summary>
    public void CommentThrow(ThrowComment comment, string text = "")
    {
        // The text argument is not read, and other comment values do nothing.
        switch (comment)
        {
            case ThrowComment.Perfect:
                perfectText.gameObject.SetActive(true);
                tips_10level.gameObject.SetActive(false);
                CommentAnimation();
                break;
            case ThrowComment.Tips_10Level:
                perfectText.gameObject.SetActive(false);
                tips_10level.gameObject.SetActive(true);
                CommentAnimation();
                break;
        }
    }

    /// <summary>
    /// Pushes the animation in.
    /// </summary>
    private void CommentAnimation()
    {
        // The sequence is 0.25 s to x -100 with y scale 1, 2 s to x 100, then 0.25 s to x 640 with
        // y scale 0: 2.5 s in all.
        iTween.MoveTo(gameObject, iTween.Hash("name", "Appear", "time", 0.25f, "easeType", appearEase, "x", -100f, "islocal", true, "oncomplete", "OnAppearComplete"));
        iTween.ScaleTo(gameObject, iTween.Hash("name", "AppearS", "time", 0.25f, "easeType", appearEase, "y", 1f, "islocal", true));
    }

    /// <summary>
    /// Fired when appear animation complete.
    /// </summary>
    private void OnAppearComplete()
    {
        iTween.MoveTo(gameObject, iTween.Hash("name", "Show", "time", 2f, "easeType", showEase, "x", 100f, "islocal", true, "oncomplete", "OnShowComplete"));
    }

    /// <summary>
    /// Fired when show animation completes.
    /// </summary>
    private void OnShowComplete()
    {
        iTween.MoveTo(gameObject, iTween.Hash("name", "Hide", "time", 0.25f, "easeType", hideEase, "x", 640f, "islocal", true, "oncomplete", "OnHideComplete"));
        iTween.ScaleTo(gameObject, iTween.Hash("name", "HideS", "time", 0.25f, "easeType", hideEase, "y", 0f, "islocal", true));
    }

    /// <summary>
    /// Fired when hide animation completes.
    /// </summary>
    private void OnHideComplete()
    {
        // Only the perfect text is switched off. The tips text stays active but is scaled to 0 in
        // y and parked off screen.
        perfectText.gameObject.SetActive(false);
        Vector3 newPosition = transform.localPosition;
        newPosition.x = -640;
        transform.localPosition = newPosition;
    }
}
