/*
 * Runs one pooled race car each frame. Update lets the assigned driver steer and advances timed
 * pickup effects. While the driver flings, or the player is in the tutorial, Update attaches the
 * car to the pin of LastPinRoad, turns it and shows drift smoke and wheel trails; on release it
 * grades the turn, adds a sideways pushback and detaches. FixedUpdate sets the rigidbody velocity,
 * either by following a ray during a level-up transition or through ControlWithRope. Trigger
 * contacts handle score points, roads, walls, diamonds and speed, camera and fever pickups, while
 * the public Init, CleanUp, ReviveCar, Transition and StopCar methods switch the car between run,
 * death, transition and stopped states.
 */
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using GarnoNo.Copypasta;
using System;
#pragma warning disable 618

/// <summary>
/// Pooled car: Init re-enables physics for a new run and CleanUp returns the object to a neutral
/// state, so per-race state is only reset if CleanUp resets it.
/// </summary>
public class Car : GarnoNo.PoolableObject
{
    [HideInInspector]
    public int id;

    /// <summary>
    /// True only during the 0.15 second window of onTransEndSpeedRise; a speed pickup taken then
    /// adds onTransEndSpeedUp on top of the min or max velocity.
    /// </summary>
    [HideInInspector] public bool isInTransSpeedUp;

    /// <summary>
    /// Extra speed granted right after a rope turn ends, scaled by 0.75 on roads whose
    /// GetBaseScaler is true.
    /// </summary>
    [SerializeField] public float onTransEndSpeedUp = 1;

    #region 道具状态
    /// <summary>
    /// Each pickup flag is set in OnTriggerEnter2D, its timer below is advanced by
    /// UpdatePropsCount, and its Reset method clears both once defaultCountTime seconds have
    /// passed.
    /// </summary>
    private bool isFeverMode = false; //混乱模式
    private bool isCameraMax = false; //视野变大
    private bool isCameraMin = false; //视野变小
    private bool isSpeedUp = false; //速度增加
    private bool isSpeedDown = false; //速度降低

    private float feverModeTime = 0f;
    private float cameraMaxTime = 0f;
    private float cameraMinTime = 0f;
    private float speedUpTime = 0f;
    private float speedDownTime = 0f;
    #endregion

    /// <summary>
    /// Layer name saved by KillCar before the car is moved to DeathCar, and handed back to
    /// ChangeSortingLayerOfCar by ReviveCar.
    /// </summary>
    private string lastLayer = "";

    #region Inspector Fields
    [SerializeField] private Transform leftWheelPosition;
    [SerializeField] private Transform rightWeelPosition;
    [SerializeField] private Rope rope;
    [SerializeField] private SpriteRenderer shadow;
    [SerializeField] private ParticleSystem smokeParticle;
    [SerializeField] private ParticleSystem perfectSmokeParticle;
    [SerializeField] protected ParticleSystem dustParticle;
    [SerializeField] private ParticleSystem burningSmokeParticle;
    [SerializeField] private ParticleSystem burningParticle;
    [SerializeField] private TrailRenderer carTrail;
    [SerializeField] private ParticleSystem perfectDiftFireLeft;
    [SerializeField] private ParticleSystem perfectDiftFireRight;
    //TranslationFire
    [SerializeField] private ParticleSystem TranslationFireLeft;
    [SerializeField] private ParticleSystem TranslationFireRight;
    #endregion

    #region Variables

    #region Movement
    /// <summary>
    /// Lerp rate toward the car's heading when no rope is held; ChangeSelectedCar rescales it to
    /// between 5 and 10 from the car id.
    /// </summary>
    [HideInInspector] private float turnValue = 10f; //For Max Strength of Turning
    [HideInInspector] private float turnSpeed = 5f;

    /// <summary>
    /// Set by TransitionStart from the road's position and up axis; FixedUpdate pulls the car
    /// toward the nearest point on this ray while isInTransition is true.
    /// </summary>
    private Ray transitionDirection;
    /// <summary>
    /// Working speed: pickups and onTransEndSpeedRise overwrite it, and the speed Reset methods and
    /// InitAttribute put defaultVelocity back.
    /// </summary>
    [SerializeField] public float curVelocity = 8f;
    [SerializeField] private float minVelocity = 7f;
    [SerializeField] private float maxVelocity = 9f;
    [SerializeField] private float defaultVelocity = 8f;

    /// <summary>
    /// Seconds each timed pickup effect lasts before UpdatePropsCount resets it.
    /// </summary>
    private float defaultCountTime = 8f;

    /// <summary>
    /// Multipliers used only in the transition branch of FixedUpdate: additionalVelocity is 4 after
    /// TransitionStart and 1 after TransitionMid, additionalTurn is 2 after TransitionMid and 1
    /// after TransitionEnd.
    /// </summary>
    private float additionalVelocity = 1f;
    private float additionalTurn = 1f;
        private float difficultyMultiplier = 1f;
    #endregion

    #region Trail Leaving
    /// <summary>
    /// Pooled wheel trails spawned and released as a pair; a null leftActiveTrail is the test used
    /// throughout for "no trails active".
    /// </summary>
    private WheelTrail leftActiveTrail;
    private WheelTrail rightActiveTrail;
    #endregion

    #region Driftcorrection
    /// <summary>
    /// Up axis of the road end point, captured by HandlePushback; while IsDrifting, Update keeps
    /// rotating the car toward it.
    /// </summary>
    private Vector2 driftCorrectionDirection;
    #endregion

    #region Race and Control
    /// <summary>
    /// Last road trigger entered. LastPinRoad, whose pin the rope attaches to, is a separate
    /// property that this class only clears.
    /// </summary>
    private RoadObject currentRoad;
    private Pin activePin;

    private Sprite carSprite;
    private Sprite carPerfectSprite;
    #endregion

    #region Tutorial Flags

    /// <summary>
    /// isTutorialReleaseTime is raised by Update near the road end and polled by TutorialSequence
    /// to show the release prompt.
    /// </summary>
    private bool isTutorialInProgress = false;
    private bool isTutorialReleaseTime = false;

    #endregion

    #region Misc Variables
    /// <summary>
    /// Any of waitingForRevive, isRaceOver or IsDeath makes both Update and FixedUpdate return at
    /// once; OnRotationEnded is set while the rope turn runs and consumed once afterwards to fire
    /// the end-of-turn effects.
    /// </summary>
    private bool isInTransition;
    private bool IsRotationStarted;
    private bool OnRotationEnded;
    private bool waitingForRevive;
    private bool isRaceOver;
    #endregion

    /// <summary>
    /// One-slot buffer for OverlapCircleNonAlloc; the AI detectors only need to know whether any
    /// collider was hit, so one slot is enough and no array is allocated per call.
    /// </summary>
    private Collider2D[] aiCheckResults = new Collider2D[1];

    [HideInInspector] public Rigidbody2D CarRigidbody2D => rigidbody2d;

    /// <summary>
    /// Called once per Update; it uses scaled Time.deltaTime, so effect timers stop while timeScale
    /// is 0. At 60 frames per second an effect ends after about 481 frames, the first frame its
    /// timer exceeds 8 seconds.
    /// </summary>
    private void UpdatePropsCount()
    {
        if (isFeverMode)
        {
            feverModeTime += Time.deltaTime;
            if (feverModeTime > defaultCountTime)
            {
                ResetFeverMode();
            }
        }

        if (isCameraMax)
        {
            cameraMaxTime += Time.deltaTime;
            if (cameraMaxTime > defaultCountTime)
            {
                ResetCameraMax();
            }
        }

        if (isCameraMin)
        {
            cameraMinTime += Time.deltaTime;
            if (cameraMinTime > defaultCountTime)
            {
                ResetCameraMin();
            }
        }

        if (isSpeedUp)
        {
            speedUpTime += Time.deltaTime;
            if (speedUpTime > defaultCountTime)
            {
                ResetSpeedUp();
            }
        }

        if (isSpeedDown)
        {
            speedDownTime += Time.deltaTime;
            if (speedDownTime > defaultCountTime)
            {
                ResetSpeedDown();
            }
        }
    }

    /// <summary>
    /// Both camera resets return the zoom to 8.5 and zero the timer, so a new camera pickup always
    /// starts a fresh 8 second window.
    /// </summary>
    private void ResetCameraMax()
    {
        isCameraMax = false;
        cameraMaxTime = 0;
        GameManager.Instance.cameraZoom.AnimateToZoom(8.5f);
    }
    private void ResetCameraMin()
    {
        isCameraMin = false;
        cameraMinTime = 0;
        GameManager.Instance.cameraZoom.AnimateToZoom(8.5f);
    }
    /// <summary>
    /// Both speed resets put curVelocity back to defaultVelocity; a speed pickup calls both before
    /// applying its own value, so only one speed effect is active at a time.
    /// </summary>
    private void ResetSpeedUp()
    {
        isSpeedUp = false;
        speedUpTime = 0;
        curVelocity = defaultVelocity;
    }
    private void ResetSpeedDown()
    {
        isSpeedDown = false;
        speedDownTime = 0;
        curVelocity = defaultVelocity;
    }
    /// <summary>
    /// RacingManager is told the fever effect ended so it can undo what FeverStart did for this
    /// car.
    /// </summary>
    private void ResetFeverMode()
    {
        isFeverMode = false;
        feverModeTime = 0;
        RacingManager.Instance.FeverEnd(this);
    }

    /// <summary>
    /// False whenever no driver is assigned.
    /// </summary>
    private bool isFlinging =>
        Driver != null && Driver.IsFlinging;

    /// <summary>
    /// rankingSpeedMultiplier always returns 1 and difficultyMultiplier starts at 1, so this stays
    /// 1 unless difficultyMultiplier is changed.
    /// </summary>
    private float gameMultiplier =>
        difficultyMultiplier * rankingSpeedMultiplier;

    public Sprite CarSprite => carSprite;
    public int PerfectStreak { get; set; }
    public bool HasActiveRopeConnection { get; set; }
    public bool IsDrifting { get; set; }
    public bool IsPlayer => Driver != null && Driver.IsPlayer;

    public Color CurrentTrailColor { get; set; }

    public RoadObject LastEnteredRoad { get; set; }
    public RoadObject LastPinRoad { get; set; }

    /// <summary>
    /// Setting the lower-case property directly skips the alpha, shadow and rope updates done by
    /// the Driver setter.
    /// </summary>
    public BaseControlInput driver { get; set; }
    public BaseControlInput Driver
    {
        get => driver;

        // Restores a fully opaque car sprite, sets the shadow to alpha 44/255 and tells the rope
        // whether it belongs to the player.
        set
        {
            driver = value;
            spriteRenderer.color = spriteRenderer.color.ChangeAlpha(1);
            shadow.color = shadow.color.ChangeAlpha(44f / 255f);
            rope.IsPlayer = IsPlayer;
        }
    }

    private float rankingSpeedMultiplier => 1f;

    /// <summary>
    /// currentPointIndex follows the last IndexPoint trigger; a CurrentRank above 0 enables the
    /// extra release boost in CheckForPerfect, and RaceIndex is the key passed to Pin.AttachToJoint
    /// and DetachFromJoint.
    /// </summary>
    private int currentPointIndex = 0;  public int CurrentRank;
    [ReadOnly] public int RaceIndex;            public string DriverName;

    public bool IsDeath;
    /// <summary>
    /// Invoked on each rope release with true when both perfect checks pass; CleanUp clears all
    /// listeners.
    /// </summary>
    public UnityAction<Car, bool> OnTurn;

    private Renderer _smokeParticleRenderer;
    private Renderer _perfectSmokeParticleRenderer;
    private Renderer _burningSmokeParticleRenderer;
    private Renderer _burningParticleRenderer;
    private Renderer _perfectParticleRenderer;
    private Renderer _dustParticleRenderer;
    private Renderer _carTrailRenderer;

/// <summary>
/// Renderers are fetched with GetComponent on first access and cached in the backing fields.
/// </summary>
private Renderer smokeParticleRenderer => _smokeParticleRenderer ??= smokeParticle.GetComponent<Renderer>();
private Renderer perfectSmokeParticleRenderer => _perfectSmokeParticleRenderer ??= perfectSmokeParticle.GetComponent<Renderer>();
private Renderer burningSmokeParticleRenderer => _burningSmokeParticleRenderer ??= burningSmokeParticle.GetComponent<Renderer>();
private Renderer burningParticleRenderer => _burningParticleRenderer ??= burningParticle.GetComponent<Renderer>();
private Renderer dustParticleRenderer => _dustParticleRenderer ??= dustParticle.GetComponent<Renderer>();
private Renderer carTrailRenderer => _carTrailRenderer ??= carTrail.GetComponent<Renderer>();

/// <summary>
/// Sprite swaps are virtual so a subclass can change how the normal and perfect looks are shown.
/// </summary>
public virtual void SetNormalCar()
{
    spriteRenderer.sprite = carSprite;
}

public virtual void SetPerfectCar()
{
    spriteRenderer.sprite = carPerfectSprite;
}

/// <summary>
/// The gate repeats the one in Update. In a transition the velocity is first blended toward the
/// heading at curVelocity times additionalVelocity, then toward itself plus the offset to the
/// nearest point on transitionDirection; nothing is applied while currentRoad is null.
/// </summary>
protected void FixedUpdate()
{
    if (!GameManager.Instance.IsStarted || waitingForRevive || isRaceOver || IsDeath)
    {
        return;
    }

    if (isInTransition)
    {
        if (currentRoad)
        {
            Vector3 correctionDirection = transform.position.NearestPointOnLine(transitionDirection) - transform.position;
            rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, transform.up * curVelocity * additionalVelocity, Time.fixedDeltaTime * turnSpeed * additionalTurn);
            // Example: with the car 0.5 units left of the ray, the correction is (0.5, 0), so each
            // step bends the velocity right until the offset, and with it the correction, reaches
            // zero.
            rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, rigidbody2d.velocity + correctionDirection.xy(), TimeManager.DeltaTime * GameManager.Instance.GameSettings.LevelUpTransitionCorrectionSpeed);
        }
    }
    else {ControlWithRope();}
}

/// <summary>
/// The driver runs first so that isFlinging, read below, reflects this frame's input.
/// </summary>
protected void Update()
{
    if (!GameManager.Instance.IsStarted || waitingForRevive || isRaceOver || IsDeath)
    {
        return;
    }

    if (Driver != null)
        Driver.Drive(this);

    UpdateShadow();

    UpdatePropsCount();

    // During the tutorial the release prompt becomes due once the car is within
    // PerfectEndPointDistance of the current road's end point; this needs currentRoad to be set.
    if (isTutorialInProgress)
    {
        if ((transform.position - currentRoad.GetEndPoint().position).xy().magnitude < GameManager.Instance.GameSettings.PerfectEndPointDistance)
        {
            isTutorialReleaseTime = true;
        }
    }

    // While the rope is held, each frame fetches the pin of LastPinRoad and checks whether the car
    // has swung far enough around it to start the turn.
    if (isFlinging || (isTutorialInProgress && IsPlayer))
    {
        activePin = GetPinConnection();
        if (activePin != null)
        {
            Transform roadTransform = LastPinRoad.transform;
            // On a mirrored road, one with negative x scale, mirrorMulti is 1 and adds 180 degrees
            // to the pin angle.
            int mirrorMulti = roadTransform.localScale.x < 0 ? 1 : 0;

            float originAngle = Helper.AngleBetweenVector2(transform.position, activePin.transform.position);
            float modifiedAngle = 180 * mirrorMulti + originAngle;

            float roadAngle = roadTransform.localRotation.eulerAngles.z;
            // Unmirrored case: a road angle above 180 is wrapped to negative, and modifiedAngle
            // must lie within 180 degrees below it. Example: road at 270 becomes -90, so a
            // modifiedAngle of -120 passes because it is between -270 and -90.
            bool isPinGreaterThanRoad = false;

            if (roadTransform.localScale.x < 0)
            {
                if (roadTransform.localRotation.eulerAngles.z > 180)
                {
                    originAngle = Math.Abs(originAngle);
                }

                isPinGreaterThanRoad = originAngle > (roadAngle - 180) && originAngle < roadAngle;
            }
            else
            {
                if (roadTransform.localRotation.eulerAngles.z > 180)
                {
                    roadAngle = roadTransform.localRotation.eulerAngles.z - 360;
                }

                isPinGreaterThanRoad = (modifiedAngle <= roadAngle) && (modifiedAngle >= (roadAngle - 180));
            }

            if (isPinGreaterThanRoad)
            {
                // The emission modules write through to their particle systems; fever mode for the
                // player swaps the normal smoke for the perfect smoke, and whichever is unused is
                // set to zero.
                var pem = perfectSmokeParticle.emission;
                var sem = smokeParticle.emission;
                if(RacingManager.Instance.IsFeverMode&&IsPlayer)
                {
                    pem.rateOverDistance = 2.5f;
                    sem.rateOverDistance = 0f;
                }
                else
                {
                   sem.rateOverDistance = 2.5f;
                   pem.rateOverDistance = 0f; 
                }

                StartDriftTrails();

                IsRotationStarted = true;

                // Turn快轉
                float turnangle = mirrorMulti != 0 ? 30 : -30;
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, modifiedAngle + turnangle), TimeManager.DeltaTime * 5f);
                activePin.AttachToJoint(RaceIndex, rigidbody2d);

                IsDrifting = false;
            }

            // The second argument is true only on the first frame of a connection, because
            // HasActiveRopeConnection is set right after.
            rope.CalculateForPin(activePin, !HasActiveRopeConnection);
            HasActiveRopeConnection = true;
        }
    }
    else
    {
        // Runs once, on the first frame after release: grading and pushback read LastPinRoad and
        // the current velocity before the pin is detached and RacingManager is told.
        if (HasActiveRopeConnection)
        {
            CheckForPerfect();

            HandlePushback();

            activePin = GetPinConnection();
            activePin.DetachFromJoint(RaceIndex);

            rope.Hide();
            RacingManager.Instance.UpdateActivePin(this);
        }

        // Trails are closed on every non-flinging frame; FinalizeDriftTrails does nothing when no
        // trails exist.
        FinalizeDriftTrails();

        HasActiveRopeConnection = false;
        IsRotationStarted = false;
    }

    // Each frame rotates the car by a fraction, scaled by 8 times DeltaTime, of the angle between
    // its velocity and driftCorrectionDirection, so the car keeps easing into line with the road
    // as that angle shrinks.
    if (IsDrifting)
    {
        Vector2 from = rigidbody2d.velocity.normalized;
        Vector2 to = driftCorrectionDirection;
        float relativeAngle = from.AngleTo(to);
        transform.rotation = Quaternion.Slerp(transform.rotation, transform.rotation * Quaternion.Euler(0, 0, relativeAngle), TimeManager.DeltaTime * 8f);
    }
    else if (!HasActiveRopeConnection)
    {
        FinalizeDriftTrails();
    }
}

/// <summary>
/// Shadow is placed 0.1 units below the car in world space every frame.
/// </summary>
private void UpdateShadow()
{
    shadow.transform.position = transform.position + Vector3.down * 0.10f;
}

/// <summary>
/// Spawns the trail pair only if none exists, so it can be called every frame of a drift.
/// </summary>
private void StartDriftTrails()
{
    if (leftActiveTrail == null)
    {
        SpawnTrails();
    }
}

/// <summary>
/// When trails exist, fades them out and zeroes both smoke emissions.
/// </summary>
private void FinalizeDriftTrails()
{
    if (leftActiveTrail != null)
    {
        RemoveTrails();
        var sem = smokeParticle.emission;
        sem.rateOverDistance = 0f;

        var pem = perfectSmokeParticle.emission;
        pem.rateOverDistance = 0f;
    }
}

/// <summary>
/// A turn is perfect when the car is within the road's perfect end distance of the perfect point
/// and its distance from the pivot falls between the inner and outer perfect radii. Example: radii
/// 2 and 3 with a pivot distance of 2.5 pass the second check. The local currentRoad hides the
/// field and refers to LastPinRoad.
/// </summary>
private void CheckForPerfect()
{
    var currentRoad = LastPinRoad;
    if (currentRoad == null) return;
    Transform pivotPoint = currentRoad.GetPivotPoint();
    float distFromPerfect = (currentRoad.GetPerfectPoint().position - transform.position).xy().magnitude;
    float distFromPivot = (transform.position - pivotPoint.position).xy().magnitude;

    // 最小距離 在前
    bool check1 = distFromPerfect < currentRoad.GetPerfectEndPointDistance();
    // 中間距離 中
    bool check2 = distFromPivot.Between(currentRoad.GetInnerPerfectRadius(), currentRoad.GetOuterPerfectRadius());

    OnTurn?.Invoke(this, check1 && check2);

    // Cars ranked above 0 also get a push along the road end's up axis: 0.25 for the player, 0.6
    // for AI.
    if (CurrentRank > 0)
    {
        rigidbody2d.velocity += (LastPinRoad.GetEndPoint().transform.up * (IsPlayer? 0.25f : 0.6f)).xy();
    }
}

//脱离绳索后增加一个初速度
private void HandlePushback()
{
    // Compares the road's exit heading with the travel heading, negated on mirrored roads and
    // wrapped into -180 to 180. No impulse is applied when the gap exceeds a limit that drops from
    // 45 to 40 degrees as GlobalDifficulty rises.
    Transform target = LastPinRoad.GetEndPoint();
    float roadHeading = Helper.DirectionToDegree(target.up.xy());
    float travelHeading = Helper.DirectionToDegree(rigidbody2d.velocity.normalized);
    float angle = roadHeading - travelHeading;
    angle *= LastPinRoad.transform.localScale.x < 0 ? -1 : 1;

    if (angle < -180)
        angle += 360;
    else if (angle > 180)
        angle -= 360;

    if (!(Mathf.Abs(angle) > Mathf.Lerp(45f, 40f, GameManager.Instance.GlobalDifficulty)))
    {
        float angleThreshold = 0f;

        Vector2 impulse = Vector2.zero;
        if (angle < -angleThreshold)
        {
            var count = Mathf.InverseLerp(-angleThreshold, -40f, angle);
            impulse = Mathf.Lerp(0.1f, 0.1f, count) * Vector2.left;
        }
        else if (angle > angleThreshold)
        {
            var count = Mathf.InverseLerp(angleThreshold, 40f, angle);
            impulse = Mathf.Lerp(0.1f, 0.1f, count) * Vector2.right;
        }

        // Example: road heading 90 and travel 60 give an angle of 30, so the impulse is 0.1 to the
        // right times 0.15 at difficulty 0, which is 0.015, rotated into the car's frame. An angle
        // of exactly 0 adds nothing but still starts the drift correction.
        impulse *= Mathf.Lerp(0.15f,0.25f,GameManager.Instance.GlobalDifficulty);
        IsDrifting = true;
        driftCorrectionDirection = target.up;
        Matrix4x4 rot = new Matrix4x4();
        rot.SetTRS(Vector3.zero, transform.rotation, Vector3.one);
        impulse = rot * impulse;
        rigidbody2d.velocity += (Vector2) impulse;
    }
}

/// <summary>
/// Recolours only an active trail pair, testing just the left trail because both are always set
/// together.
/// </summary>
public void UpdateTireTrailColors(Color color)
{
    if (leftActiveTrail != null)
    {
        leftActiveTrail.ChangeTrailColor(color);
        rightActiveTrail.ChangeTrailColor(color);
    }
}

/// <summary>
/// The trail fades from the given colour to the same colour at zero alpha.
/// </summary>
public void UpdateCarTrailColor(Color color)
{
    carTrail.startColor = color;
    carTrail.endColor = color.ChangeAlpha(0f);
}

public void UpdateCarTrailLength(float val)
{
    carTrail.time = val;
}

/// <summary>
/// Rope held: the target direction is up rotated by the pin angle, flipped 180 degrees on mirrored
/// roads, and the speed factor grows from 1 to 1.5 as the pin distance goes from 1.5 to 4.5.
/// Example: 3 units gives 0.5, hence 1.25, or 10 at a speed of 8. With no pin the car keeps its own
/// up axis at factor 1.
/// </summary>
protected void ControlWithRope()
{
    // IsRotationStarted = Rope 繐住
    if (IsRotationStarted)
    {
        Vector3 correctionDir = this.transform.up;

        activePin = GetPinConnection();
        if (activePin != null)
        {
            Transform roadTransform = LastPinRoad.transform;
            if (roadTransform == null)
            {
                // Road was destroyed while rotating. This should not happen, but it happens.
                return;
            }
            int mirrorMulti = roadTransform.localScale.x < 0 ? 1 : 0;

            float normalAngle = Helper.AngleBetweenVector2(transform.position, activePin.transform.position);
            // Road flipped 180 degrees
            float modifiedAngle = 180 * mirrorMulti + normalAngle;

            Matrix4x4 rot = new Matrix4x4();
            rot.SetTRS(Vector3.zero, Quaternion.Euler(0, 0, modifiedAngle), Vector3.one);
            correctionDir = rot * Vector3.up;
        }

        // FlingDistance
        float distance = activePin != null ? (activePin.transform.position - transform.position).xy().magnitude : 0f;
        float flingDistanceFactor = Mathf.InverseLerp(1.5f, 4.5f, distance);
        // FlingSpeed
        float gameDifficultyFactor = Mathf.Lerp(1f, 1.5f, flingDistanceFactor);

        rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, correctionDir * curVelocity * gameMultiplier * gameDifficultyFactor, Time.fixedDeltaTime * turnSpeed);
        OnRotationEnded = true;
    }
    else
    {
        // No rope: the velocity is blended toward the car's heading at turnValue. On the first
        // such step after a rope turn, the drift flames fire and the short speed rise starts.
        rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, transform.up * curVelocity * gameMultiplier, Time.fixedDeltaTime * turnValue);
        if (OnRotationEnded)
        {
            OnRotationEnded = false;
            perfectDiftFireLeft.Play();
            perfectDiftFireRight.Play();
            StartCoroutine(onTransEndSpeedRise());
        }
    }
}

/// <summary>
/// Both trails come from the shared pool, are parented to the car at the wheel points, take
/// CurrentTrailColor and the car's sorting layer, and play a sound for the player.
/// </summary>
private void SpawnTrails()
{
    leftActiveTrail = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<WheelTrail>();
    leftActiveTrail.transform.position = leftWheelPosition.position;
    leftActiveTrail.transform.SetParent(this.gameObject.transform);
    leftActiveTrail.ChangeTrailColor(CurrentTrailColor);

    rightActiveTrail = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<WheelTrail>();
    rightActiveTrail.transform.position = rightWeelPosition.position;
    rightActiveTrail.transform.SetParent(this.gameObject.transform);
    rightActiveTrail.ChangeTrailColor(CurrentTrailColor);

    leftActiveTrail.ChangeSortingLayer(spriteRenderer.sortingLayerName);
    rightActiveTrail.ChangeSortingLayer(spriteRenderer.sortingLayerName);

    if (IsPlayer)
    {
        SoundMgr.Instance.OverridePlayOneShot();
    }
}

/// <summary>
/// Trails are faded and moved to the car's parent so they stay where they were drawn; the fields
/// are nulled so the next drift spawns a fresh pair.
/// </summary>
private void RemoveTrails()
{
    if (leftActiveTrail != null)
    {
        leftActiveTrail.Fadeout();
        leftActiveTrail.transform.SetParent(transform.parent);
        leftActiveTrail = null;
    }
    if (rightActiveTrail != null)
    {
        rightActiveTrail.Fadeout();
        rightActiveTrail.transform.SetParent(transform.parent);
        rightActiveTrail = null;
    }

    if (IsPlayer)
    {
        SoundMgr.Instance.onStopTire();
    }
}

/// <summary>
/// Triggers are matched by tag in order and only the first match runs; the Speed and Camera
/// branches match any tag containing those words and then read its ending.
/// </summary>
private void OnTriggerEnter2D(Collider2D other)
{
    if (other.gameObject.CompareTag("IndexPoint"))
    {
        // Each score point sets the score to its index and reports an achievement. Sort changers
        // flip the car between the Car and OverCar layers and mark the parent road's isActivePin,
        // which ReviveCar uses to pick a respawn point.
        PointCollider collider = other.GetComponent<PointCollider>();
        var point = other.GetComponent<PointCollider>().PointIndex;
        currentPointIndex = point.Index;
        point.LightText();

        GameManager.Instance.Score = point.Index;
        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.WANDER_SCORE, 1);

        if (collider.IsSortChanger)
        {
            ChangeSortingLayerOfCar(spriteRenderer.sortingLayerName == "Car" ? "OverCar" : "Car");
            if (other.GetComponentInParent<RoadObject>())
                other.GetComponentInParent<RoadObject>().isActivePin = true;
        }

        if (MainScence.Instance.gameMode == GameMode.ENDLESS)
        {
            GameManager.Instance.levelProgress.setCurCarPos(false);
        }
        else
        {
            GameManager.Instance.levelProgress.setCurCarPos(true);
        }
    }
    else if (other.gameObject.CompareTag("Road"))
    {
        // Straight roads with force push the car forward, the finish road ends the race as a win,
        // and any other road starts the tutorial for the player if it has not been shown.
        currentRoad = other.GetComponent<RoadObject>();

        if (currentRoad is RoadStraight)
        {
            var temp = currentRoad as RoadStraight;
            if (temp.HasForce)
            {
                rigidbody2d.AddForce(transform.up * temp.Force);
            }
        }
        else if (currentRoad is RoadFinish)
        {
            GameManager.Instance.EndRace(true);
        }
        else
        {
            if (IsPlayer && CarUserDataManager.Instance.IsTutorialShown == false)
            {
                StartCoroutine(TutorialSequence());
            }
        }
    }
    else if ((other.gameObject.CompareTag("RoadWall") && !IsDeath && !isRaceOver && !isInTransition))
    {
        Debug.LogError("kill");
        KillCar();
    }
    else if (other.gameObject.CompareTag("diamound"))
    {
        GameManager.Instance.OnDiamoundAdd();
        other.gameObject.SetActive(false);
    }
    else if (other.gameObject.tag.Contains("Speed"))
    {
        other.gameObject.SetActive(false);
        ResetSpeedDown();
        ResetSpeedUp();
        if (other.gameObject.tag.EndsWith("Up"))
        {
            if (isInTransSpeedUp)
            {
                    curVelocity = maxVelocity + onTransEndSpeedUp;
            }
            else
            {
                curVelocity = maxVelocity;
            }
            isSpeedUp = true;
            GameManager.Instance.OnPropTips("速度增加");
        }
        else if (other.gameObject.tag.EndsWith("Down"))
        {
            if (isInTransSpeedUp)
            {
                curVelocity = minVelocity + onTransEndSpeedUp;
            }
            else
            {
                curVelocity = minVelocity;
            }
            GameManager.Instance.OnPropTips("速度降低");
            isSpeedDown = true;
        }
    }
    else if (other.gameObject.tag.Contains("Camera"))
    {
        other.gameObject.SetActive(false);
        ResetCameraMax();
        ResetCameraMin();
        if (other.gameObject.tag.EndsWith("Max"))
        {
            GameManager.Instance.cameraZoom.AnimateToZoom(13);
            isCameraMax = true;
            GameManager.Instance.OnPropTips("视野变大");
        }
        else if (other.gameObject.tag.EndsWith("Min"))
        {
            GameManager.Instance.cameraZoom.AnimateToZoom(7);
            isCameraMin = true;
            GameManager.Instance.OnPropTips("视野变小");
        }
    }
    else if (other.gameObject.CompareTag("FeverMode"))
    {
        other.gameObject.SetActive(false);
        RacingManager.Instance.FeverStart(this);
        isFeverMode = true;
        GameManager.Instance.OnPropTips("混乱模式开启");
    }
}

/// <summary>
/// Counts consecutive perfect turns and reports one achievement event each time; ReviveCar and
/// CleanUp set the streak back to 0.
/// </summary>
public void OnPerfect()
{
    PerfectStreak++;

    Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.PERFECT_WANDER, 1);
}

/// <summary>
/// The first wait uses scaled time, and the game is then frozen. It stays frozen until the player
/// holds, pauses again whenever the hold drops before the release point, freezes once more at the
/// release point until the player lets go, then ramps timeScale from 0 to 1 over 0.5 unscaled
/// seconds. fixedDeltaTime is halved here and doubled at the end.
/// </summary>
IEnumerator TutorialSequence()
{
    yield return new WaitForSeconds(0.15f);

    Time.fixedDeltaTime *= 0.5f;
    Time.timeScale = 0;
    isTutorialInProgress = true;
    ShowTapAndHoldTutorial();

    while (!isFlinging)
    {
        yield return null;
    }
    HideTapAndHoldTutorial();

    bool isTutorialShowing = false;
    while (!isTutorialReleaseTime)
    {
        if (!isFlinging)
        {
            Time.timeScale = 0;
            if (!isTutorialShowing)
            {
                ShowHoldTutorial();
                isTutorialShowing = true;
            }
        }
        else
        {
            Time.timeScale = 1;
            if (isTutorialShowing)
            {
                HideHoldTutorial();
                isTutorialShowing = false;
            }
        }

        yield return null;
    }
    Time.timeScale = 0;
    ShowReleaseTutorial();

    while (isFlinging)
    {
        yield return null;
    }

    HideReleaseTutorial();
    isTutorialInProgress = false;
    CarUserDataManager.Instance.IsTutorialShown = true;

    float timer = 0;
    float resumeTime = 0.5f;

    // Time-resume
    while (timer < resumeTime)
    {
        timer += Time.unscaledDeltaTime;
        // Example: 0.25 unscaled seconds into the ramp, timeScale is 0.5.
        Time.timeScale = Mathf.Lerp(0, 1, timer / resumeTime);
        yield return null;
    }

    Time.timeScale = 1;
    Time.fixedDeltaTime *= 2;
}

private void ShowTapAndHoldTutorial()
{
    GameManager.Instance.Tutorial.ShowTapAndHold();
}
private void HideTapAndHoldTutorial()
{
    GameManager.Instance.Tutorial.Hide();
}
private void ShowHoldTutorial()
{
    GameManager.Instance.Tutorial.ShowHold();
}
private void HideHoldTutorial()
{
    GameManager.Instance.Tutorial.Hide();
}
private void ShowReleaseTutorial()
{
    GameManager.Instance.Tutorial.ShowRelease();
}
private void HideReleaseTutorial()
{
    GameManager.Instance.Tutorial.Hide();
}

#region Change Car Back

/// <summary>
/// Saves the current layer before switching to DeathCar so ReviveCar can restore it, stops all
/// motion, removes trails and shows the burning look. For the player it also saves the score and
/// ends the game: a lost race in LEVEL mode, the full end otherwise.
/// </summary>
public void KillCar()
{
    IsDeath = true;
    if (SoundMgr.Instance.vibrateIsON)
    {
        Handheld.Vibrate();
    }
    lastLayer = LayerMask.LayerToName(gameObject.layer);

    rigidbody2d.velocity = Vector2.zero;
    rigidbody2d.angularVelocity = 0f;
    gameObject.layer = LayerMask.NameToLayer("DeathCar");

    if (leftActiveTrail != null)
    {
        RemoveTrails();
    }

    burningSmokeParticle.Play();
    burningParticle.Play();
    spriteRenderer.color = Color.black;

    if (IsPlayer)
    {
        SoundMgr.Instance.OverridePlayOneShot(AudioTypes.Explosion);

        CarUserDataManager.Instance.AddNewScore(GameManager.Instance.Score);
        if (MainScence.Instance.gameMode == GameMode.LEVEL)
        {
            GameManager.Instance.EndRace(false);
        }
        else
        {
            GameManager.Instance.CompleteEndGame();
        }
    }
}

/// <summary>
/// Back-turn roads respawn at their end point when isActivePin was set by a sort changer, otherwise
/// at their start point; other roads use their own transform. Burning, smoke, rope, drift and
/// streak state are cleared and the layer saved by KillCar is restored.
/// </summary>
public void ReviveCar(RoadObject roadToGenerate)
{
    if (roadToGenerate.GetRoadType() == RoadTypes.RightBackTurn || roadToGenerate.GetRoadType() == RoadTypes.LeftBackTurn)
    {
        if (roadToGenerate.isActivePin)
        {
            transform.position = roadToGenerate.GetEndPoint().position;
            transform.rotation = roadToGenerate.GetEndPoint().rotation;
        }
        else
        {
            transform.position = roadToGenerate.GetStartPoint().position;
            transform.rotation = roadToGenerate.GetStartPoint().rotation;
        }
    }
    else
    {
        transform.position = roadToGenerate.transform.position;
        transform.rotation = roadToGenerate.transform.rotation;
    }

    burningSmokeParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    burningParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

    var sem = smokeParticle.emission;
    sem.rateOverDistance = 0f;

    var pem = perfectSmokeParticle.emission;
    pem.rateOverDistance = 0f;

    // Only the colour is reset; the current alpha is kept.
    spriteRenderer.color = new Color(1f, 1f, 1f, spriteRenderer.color.a);

    if (HasActiveRopeConnection)
    {
        GetPinConnection().DetachFromJoint(RaceIndex);
        rope.Hide();
    }

    HasActiveRopeConnection = false;
    IsRotationStarted = false;
    IsDrifting = false;
    PerfectStreak = 0;

    RacingManager.Instance.UpdateActivePin(this);

    SetNormalCar();
    rigidbody2d.velocity = Vector2.zero;
    rigidbody2d.angularVelocity = 0f;
    OnRotationEnded = false;

    ChangeSortingLayerOfCar(lastLayer);
    UpdateShadow();
}

#endregion

/// <summary>
/// Snaps the car onto the transition road, detaches any rope and stops dust and smoke. The new
/// velocity follows the road angle plus 90 through Helper.DegreeToDirection, scaled by the absolute
/// vertical speed, so (3, -6) gives a speed of 6; additionalVelocity 4 then raises the target speed
/// to four times curVelocity.
/// </summary>
public void TransitionStart(RoadObject road)
{
    var pem = perfectSmokeParticle.emission;
    pem.rateOverDistance = 0f;

    var sem = smokeParticle.emission;
    sem.rateOverDistance = 0f;
    transitionDirection = new Ray(road.transform.position, road.transform.up);

    if (HasActiveRopeConnection)
    {
        GetPinConnection().DetachFromJoint(RaceIndex);
        rope.Hide();
        RacingManager.Instance.UpdateActivePin(this);
    }

    HasActiveRopeConnection = false;
    IsRotationStarted = false;
    IsDrifting = false;
    TranslationFireLeft.Play();
    TranslationFireRight.Play();

    dustParticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);

    SoundMgr.Instance.OverridePlayOneShot(AudioTypes.LevelUp);
    additionalVelocity = 4;
    isInTransition = true;
    rigidbody2d.rotation = road.transform.rotation.eulerAngles.z;
    transform.rotation = road.transform.rotation;
    rigidbody2d.velocity = Helper.DegreeToDirection(road.transform.rotation.eulerAngles.z + 90) * Mathf.Abs(rigidbody2d.velocity.y);

    if (leftActiveTrail != null)
    {
        RemoveTrails();
    }
}

/// <summary>
/// Halfway through the transition, dust resumes, the speed multiplier returns to 1 and the steering
/// blend runs twice as fast.
/// </summary>
public void TransitionMid()
{
    dustParticle.Play();
    additionalVelocity = 1;
    additionalTurn = 2;
}

/// <summary>
/// Ends the transition so FixedUpdate goes back to ControlWithRope.
/// </summary>
public void TransitionEnd()
{
    TranslationFireLeft.Stop();
    TranslationFireRight.Stop();
    additionalTurn = 1;
    isInTransition = false;
}

/// <summary>
/// The name is used for both the physics layer and the sorting layer, so it must exist as both.
/// Every renderer of the car, including rope and active trails, is moved so they draw together.
/// </summary>
public virtual void ChangeSortingLayerOfCar(string sortingLayer)
{
    gameObject.layer = LayerMask.NameToLayer(sortingLayer);

    spriteRenderer.sortingLayerName = sortingLayer;
    shadow.sortingLayerName = sortingLayer;

    smokeParticleRenderer.sortingLayerName = sortingLayer;
    perfectSmokeParticleRenderer.sortingLayerName = sortingLayer;
    burningSmokeParticleRenderer.sortingLayerName = sortingLayer;
    burningParticleRenderer.sortingLayerName = sortingLayer;
    ChangeChildSortingLayer(perfectDiftFireLeft,sortingLayer);
    ChangeChildSortingLayer(perfectDiftFireRight, sortingLayer);
    ChangeChildSortingLayer(TranslationFireLeft, sortingLayer);
    ChangeChildSortingLayer(TranslationFireRight, sortingLayer);
    dustParticleRenderer.sortingLayerName = sortingLayer;
    carTrailRenderer.sortingLayerName = sortingLayer;

    rope.ChangeSortingLayer(sortingLayer);

    if (leftActiveTrail != null)
    {
        leftActiveTrail.ChangeSortingLayer(sortingLayer);
        rightActiveTrail.ChangeSortingLayer(sortingLayer);
    }
}
/// <summary>
/// Handles only direct children, each of which must carry a ParticleSystem with a Renderer.
/// </summary>
private void ChangeChildSortingLayer(ParticleSystem par, string sort)
{
    par.GetComponent<Renderer>().sortingLayerName = sort;
    for (int i = 0; i < par.transform.childCount; i++)
    {
        par.transform.GetChild(i).
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sort;

    }
}

/// <summary>
/// Drops the rope when the pin changes; the null checks allow it to run from CleanUp when no pin or
/// rope is set.
/// </summary>
public void PinChanged()
{
    if (HasActiveRopeConnection)
    {
        var pin = GetPinConnection();
        if (pin != null)
        {
            pin.DetachFromJoint(RaceIndex);
        }
        if (rope != null)
        {
            rope.Hide();
        }

        HasActiveRopeConnection = false;
        IsRotationStarted = false;
    }
}

/// <summary>
/// The id is formatted with two digits, so 3 becomes "03". Turning strength scales with the id: id
/// 3 with DefaultMaxCarLevel 10 gives 5 + 0.3 * 5 = 6.5.
/// </summary>
public void ChangeSelectedCar(int id)
{
    carSprite = CommonResources.LoadSprite(id.ToString("00"), CommonResources.PathCarG);
    carPerfectSprite = CommonResources.LoadSprite(id.ToString("00"), CommonResources.PathCarG);
    turnValue = 5 + ((float)id / (float)GamePref.Instance.DefaultMaxCarLevel) * 5;
    spriteRenderer.sprite = carSprite;
    shadow.sprite = carSprite;
}

private void OnDrawGizmos()
{
    if (currentRoad != null)
    {
        var color = Gizmos.color;
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(currentRoad.transform.position, 2f);
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(currentRoad.GetPerfectPoint().position, 2f);
        Gizmos.color = color;
    }
}

/// <summary>
/// Each detector reports any collider of its layer within 0.5 units of the car; the early-release
/// check also accepts the normal release layer.
/// </summary>
public bool DetectAIFlingGuide()
{
    if (Physics2D.OverlapCircleNonAlloc(transform.position.xy(), .5f, aiCheckResults, LayerMask.GetMask("AIFlingGuide")) != 0)
        return true;
    else
        return false;
}

public bool DetectAIReleaseGuide()
{
    if (Physics2D.OverlapCircleNonAlloc(transform.position.xy(), .5f, aiCheckResults, LayerMask.GetMask("AIReleaseGuide")) != 0)
        return true;
    else
        return false;
}

public bool DetectAIEarlyReleaseGuide()
{
    if (Physics2D.OverlapCircleNonAlloc(transform.position.xy(), .5f, aiCheckResults, LayerMask.GetMask("AIEarlyReleaseGuide", "AIReleaseGuide")) != 0)
        return true;
    else
        return false;
}

/// <summary>
/// Gives the current road's position as a drift start, except when there is no road or it is a
/// straight or scaler road.
/// </summary>
public bool DriftStartPoint(out Vector3 point)
{
    if (currentRoad == null || currentRoad.GetRoadType() == RoadTypes.Straight || currentRoad.GetRoadType() == RoadTypes.ScalerRoad)
    {
        point = Vector3.zero;
        return false;
    }
    else
    {
        point = currentRoad.transform.position;
        return true;
    }
}

/// <summary>
/// Gives the current road's perfect point as the drift end whenever a road is set.
/// </summary>
public bool DriftEndPoint(out Vector3 point)
{
    if (currentRoad == null)
    {
        point = Vector3.zero;
        return false;
    }
    else
    {
        point = currentRoad.GetPerfectPoint().position;
        return true;
    }
}

public bool PivotPoint(out Vector3 point)
{
    var pin = GetPinConnection();
    if (pin == null)
    {
        point = Vector3.zero;
        return false;
    }
    else
    {
        point = pin.transform.position;
        return true;
    }
}

/// <summary>
/// Unity's bool conversion also treats a destroyed road as absent.
/// </summary>
private Pin GetPinConnection()
{
    return LastPinRoad ? LastPinRoad.Pin : null;
}

/// <summary>
/// Stops the car at the end of the run and hands control to GameManager.EndGame when the animation
/// finishes.
/// </summary>
public void StopCar()
{
    StartCoroutine(CarStopRoutine());
}

/// <summary>
/// After the frame ends, the car shows drift smoke and trails and is marked race over so Update and
/// FixedUpdate stop; Driver must be set here. For 0.2 seconds it slows gently and spins toward 180
/// degrees per second in a random direction, then over 0.5 seconds both speeds ease to zero from
/// the values it had reached.
/// </summary>
IEnumerator CarStopRoutine()
{
    yield return new WaitForEndOfFrame();

    var pem = perfectSmokeParticle.emission;
    var sem = smokeParticle.emission;
    if (RacingManager.Instance.IsFeverMode && IsPlayer)
    {
        pem.rateOverDistance = 2.5f;
        sem.rateOverDistance = 0f;
    }
    else
    {
        sem.rateOverDistance = 2.5f;
        pem.rateOverDistance = 0f;
    }

    IsDrifting = false;
    LastPinRoad = null;
    Driver.IsFlinging = false;
    isRaceOver = true;
    StartDriftTrails();

    float timer = 0;
    float animTime = 0.2f;
    float angleMultiplier = UnityEngine.Random.value < 0.5f ? 1f : -1f;

	while (timer < animTime)
    {
        timer += TimeManager.DeltaTime;
        rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, Vector3.zero, TimeManager.DeltaTime * 1f);
        rigidbody2d.angularVelocity = Mathf.Lerp(rigidbody2d.angularVelocity, 180f * angleMultiplier, TimeManager.DeltaTime * 100f);
        yield return null;
    }

    Vector2 startVelo = rigidbody2d.velocity;
    float startAngular = rigidbody2d.angularVelocity;

    timer = 0;
    animTime = 0.5f;
    while (timer < animTime)
    {
        timer += TimeManager.DeltaTime;
        float percent = timer / animTime;

        var value = Ease.EaseInOutSine(0f, 1f, percent);
        rigidbody2d.velocity = Vector2.Lerp(startVelo, Vector2.zero, value);
        
        value = Ease.EaseInOutSine(0f, 1f, percent);
        rigidbody2d.angularVelocity = Mathf.Lerp(startAngular, 0f, value);
        yield return null;
    }

    RemoveTrails();
    rigidbody2d.velocity = Vector2.zero;	
    rigidbody2d.angularVelocity = 0f;
	// A static body stays in place until Init makes it Dynamic again.
	rigidbody2d.bodyType = RigidbodyType2D.Static;
    GameManager.Instance.EndGame();
}

//Car-Init
public void InitAttribute()
{
    curVelocity = defaultVelocity;
    isInTransSpeedUp = false;
    GameManager.Instance.cameraZoom.AnimateToZoom(8.5f);
}

/// <summary>
/// Undoes KillCar and CarStopRoutine: alive, racing, dynamic physics and the Car layer.
/// </summary>
public override void Init()
{
    IsDeath = false;
    isRaceOver = false;
    rigidbody2d.bodyType = RigidbodyType2D.Dynamic;
    gameObject.layer = LayerMask.NameToLayer("Car");
}

/// <summary>
/// PinChanged runs before LastPinRoad is cleared because it finds the pin through that road, and
/// the driver's flinging flag is cleared before the driver is removed. Trail length and tire colour
/// come back to their minimums from GameSettings.
/// </summary>
public override void CleanUp()
{
    OnTurn = null;
    PerfectStreak = 0;
    CurrentRank = 0;
    currentPointIndex = 0;
    SetNormalCar();
    PinChanged();
    RemoveTrails();

    driftCorrectionDirection = Vector2.zero;

    burningSmokeParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    burningParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

    var sem = smokeParticle.emission;
    sem.rateOverDistance = 0f;

    var pem = perfectSmokeParticle.emission;
    pem.rateOverDistance = 0f;

    spriteRenderer.color = Color.white;

    IsDrifting = false;
    LastPinRoad = null;

    if (Driver != null)
        Driver.IsFlinging = false;
    Driver = null;

    activePin?.DetachFromJoint(RaceIndex);

    activePin = null;

    transform.position = Vector3.zero;
    transform.rotation = Quaternion.identity;
    rigidbody2d.angularVelocity = 0f;
    rigidbody2d.velocity = Vector2.zero;
    UpdateCarTrailLength(GameManager.Instance.GameSettings.CarTrailMin);
    Color newColor = CurrentTrailColor = GameManager.Instance.GameSettings.TireTrailMin;
    UpdateTireTrailColors(newColor);
    ChangeSortingLayerOfCar("Car");
    UpdateShadow();
}

/// <summary>
/// Vibrates on car-to-car contact only for the player, and only when vibration is on.
/// </summary>
private void OnCollisionEnter2D(Collision2D collision)
{
    if (collision.gameObject.tag == "Car" && IsPlayer==true)
    {
        if (SoundMgr.Instance.vibrateIsON)
        {
             Handheld.Vibrate();
        }
    }
}

/// <summary>
/// For 0.15 seconds after a rope turn a pickup speed gets the extra onTransEndSpeedUp, times 0.75
/// on base scaler roads; then it falls back. Example: max 9, boost 1, scaler road gives 9.75, then
/// 9. Without a speed pickup the speed stays at defaultVelocity. currentRoad must be set.
/// </summary>
IEnumerator onTransEndSpeedRise()
{
    isInTransSpeedUp = true;
        float a = currentRoad.GetBaseScaler() ? 0.75f : 1f;
    if(isSpeedUp)
        {
             curVelocity = maxVelocity + onTransEndSpeedUp * a;
        }
        else if(isSpeedDown)
        { 
            curVelocity = minVelocity + onTransEndSpeedUp * a;
        }
    else
    {
         curVelocity = defaultVelocity;
    }
     yield return new WaitForSeconds(0.15f);
    if(isSpeedUp)
     curVelocity = maxVelocity;
    else if(isSpeedDown)
     curVelocity = minVelocity;
     else
    {
         curVelocity = defaultVelocity;
    }
     isInTransSpeedUp = false;

}

#endregion
}
