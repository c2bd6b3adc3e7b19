/*
 * An asset of tuning values that game code reads. Inspector headers group the values into fever
 * visuals, missions, the ruby bonus button, camera and scoring, the continue panel, and the review
 * prompt.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings : ScriptableObject
{
    [Header("Fever Mode Settings")]
    public float BloomMin;

    public Color TireTrailMin;

    public Color TireTrailMax;

    public float CarTrailMin;

    [Header("Mission Settings")]
    public Color InactiveColor;

    public Color ActiveColor;

    public Color CompletedColor;

    public Color SkippedColor;

    public Color ActiveMissionTextColor;

    public Color ActiveMissionProgressColor;

    public Color NonActiveMissionProgressColor;

    public Sprite ActiveMissionProgressBackground;

    public Sprite NonActiveMissionProgressBackground;

    public int BaseSkipPrice;

    public int IncrementalSkipPrice;

    public ReorderableListLevel RoadLevelColors;

    [Header("Ruby Bonus Button Settings")]
    public int BonusRubyButtonIncrease = 20;

    public int BonusRubyButtonShowPlayAmount = 4;

    [Header("Miscellaneous")]
    public float PerfectDistanceThreshold = 1f;

    public float PerfectEndPointDistance = 1f;

    public float NormalCamSize = 8.5f;

    public float DifficultCamSize = 10f;

    public float MostDifficultCamSize = 12f;

    /// <summary>
    /// A continue is offered only when the score is strictly greater than this value. With the
    /// default of 10, a score of 11 qualifies and a score of 10 does not.
    /// </summary>
    public int MinimumScoreForContinue = 10;

    public float LevelUpTransitionCorrectionSpeed = 10f;

    /// <summary>
    /// GameManager counts gameplay time only while the saved GameplayTime is below this value.
    /// </summary>
    public int PlayerTargetSeconds = 900;

    public float BloomMax = 1f;

    public float CarTrailMax = 2f;

    [Header("Continue Panel Settings")]
    public float ContinueTime = 5f;

    public float NoThanksRevealTime = 2f;

    public float HeartbeatIntensity = 1f;

    public float HeartbeatTime = 2f;

    [Header("Native Review")]
    public int PlayCountToShowReview = 2;
}
