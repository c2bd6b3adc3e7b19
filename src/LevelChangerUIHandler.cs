/*
 * Drives the camera and background during a level change. It runs in three stages. TransitionStart
 * zooms the orthographic camera out. TransitionMid advances the color level and swaps the
 * background. TransitionEnd zooms the camera back in. CurrentColorLevel indexes the level list
 * from game settings, and every zoom tween writes the camera size only through OnCameraSizeUpdate.
 */
using System.Linq;
using GarnoNo;
using UnityEngine;

public class LevelChangerUIHandler : RGMonoBehaviour {
    [SerializeField] Camera currentCamera;
    
    [SerializeField] SpeedParticle speedParticle;
    [SerializeField] BackgroundHandler camBackground;
    
    ReorderableListLevel roadLevels => GameManager.Instance.GameSettings.RoadLevelColors;

    /// <summary>
    /// Only TransitionMid clamps this index, so a value set from outside must stay inside the level
    /// list or ElementAt throws.
    /// </summary>
    public int CurrentColorLevel { get; set; }
    public void SetBackgroundColor() {
        camBackground.ChangeBackgroundColor(roadLevels.List.ElementAt(CurrentColorLevel).BackgroundColor, false);
    }
    public Color GetCurrentLevelColor() {
        return roadLevels.List.ElementAt(CurrentColorLevel).BackgroundColor;
    }
    #region  Transition
    /// <summary>
    /// Returns before starting particles, the perfect comment or the fever refresh when no camera
    /// is assigned.
    /// </summary>
    public void TransitionStart(RoadObject road) {
        if (currentCamera == null) {
            return;
        }
        if (speedParticle != null) {
            speedParticle.StartEmitting(road.transform);
        }
        // Tweens from the current size out to 10.5 over one second, and OnCameraSizeUpdate applies
        // each step.
        iTween.ValueTo(gameObject, iTween.Hash("from", currentCamera.orthographicSize, "to", 10.5f,
            "time", 1f, "easetype", iTween.EaseType.easeOutSine, "onUpdate", nameof(OnCameraSizeUpdate)));
        if (ThrowCommentHandler.Instance) {
            ThrowCommentHandler.Instance.CommentThrow(ThrowComment.Perfect, string.Empty);
        }
        RacingManager.Instance.UpdateFeverValues();
    }
    public void TransitionMid() {
        // Clamps to the last entry, so with 4 levels an index of 3 stays 3 and the final color
        // repeats.
        CurrentColorLevel = Mathf.Min(CurrentColorLevel + 1, roadLevels.List.Count - 1);
        if (speedParticle != null) {
            speedParticle.StopEmitting();
        }
        camBackground.ChangeBackgroundColor(GetCurrentLevelColor(), true);
    }
    public void TransitionEnd() {
        if (currentCamera == null) {
            return;
        }
        // Zooms back in to 8.5 from wherever the outward zoom had reached.
        iTween.ValueTo(gameObject, iTween.Hash("from", currentCamera.orthographicSize, "to", 8.5f,
            "time", 1f, "easetype", iTween.EaseType.easeInSine, "onUpdate", nameof(OnCameraSizeUpdate)));
    }
    #endregion  

    public void AnimateToZoom(float size) {
        if (currentCamera == null) {
            return;
        }
        // Stops every tween on this object first, so a running transition zoom can't keep writing
        // the size against this one.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", currentCamera.orthographicSize, "to", size,
            "time", 2f, "easetype", iTween.EaseType.easeOutSine, "onUpdate", nameof(OnCameraSizeUpdate)));
    }
    void OnCameraSizeUpdate(float size) {
        if (currentCamera == null) {
            return;
        }
        currentCamera.orthographicSize = size;
    }
}
