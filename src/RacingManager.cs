/*
 * Runs a single-player race. Awake sets the background and subscribes to each new road, and Start
 * applies the selected car and generates roads. On each road entry it records the road, runs any
 * level-change stage, refreshes the car's target pin and lets the road creator extend the track.
 * It also records perfect hits and misses and tweens a fever dial from 0 to 1, which blends trail
 * color, trail length, road visuals and background.
 */
using System.Linq;
using GarnoNo;
using UnityEngine;

public class RacingManager : Singleton<RacingManager> {
    [SerializeField] public RoadCreator roadCreator;
    [SerializeField] LevelChangerUIHandler levelUIHandler;
    [SerializeField] PerfectText perfectText;
    float FeverTime = 3f;
    [SerializeField] [ReadOnly] float feverDial;
    /// <summary>
    /// Set on the player's first perfect hit or miss, and nothing here resets them.
    /// </summary>
    public bool AnyPerfectSuccess, AnyPerfectFailed;
    float CurFeverTime;
    public Car PlayerCar => CarFactory.Instance.PlayerCar;

    System.Collections.Generic.List<RoadObject> activeRoads => roadCreator.ActiveRoads;
    public override void Awake() {
        DontDes = false;
        base.Awake();
        levelUIHandler.SetBackgroundColor();
        // Subscribes in Awake, so roads generated in Start already forward car entries.
        roadCreator.OnRoadCreated += OnRoadCreated;
    }
    void Start() {
        CarFactory.Instance.UpdatePlayerCar(MainScence.Instance.selectedCar);
        roadCreator.GenerateRoads();
    }
    public void StartRace() {
        // Starts the player at the third active road, which needs at least three roads to exist.
        PlayerCar.LastEnteredRoad = activeRoads.ElementAt(2);
        UpdateActivePin(PlayerCar);
    }
    void OnRoadCreated(RoadObject createdRoad) {
        createdRoad.OnCarEntered += OnCarEnteredToRoad;
    }
    void OnCarEnteredToRoad(RoadObject road, Car car) {
        car.LastEnteredRoad = road;
        CarEnteredInSingleMode(road, car);
    }

    void CarEnteredInSingleMode(RoadObject road, Car car) {
        if (road.IsLevelChangerBegin) {
            car.TransitionStart(road);
            levelUIHandler.TransitionStart(road);
        } else if (road.IsLevelChangerMid) {
            levelUIHandler.TransitionMid();
            car.TransitionMid();
        } else if (road.IsLevelChangerEnd) {
            car.TransitionEnd();
            levelUIHandler.TransitionEnd();
        }
        // Re-picks the pin when there is no rope, or when the last pin sat on a back turn even
        // with a rope attached.
        if (!car.HasActiveRopeConnection || car.LastPinRoad is RoadBackTurn) {
            UpdateActivePin(car);
        }
        roadCreator.CheckToCreateNewRoad(road);
    }

    public void HandlePerfectRoads() {
        if (activeRoads != null) {
            foreach (var road in activeRoads) {
                road.HandlePerfectRoad();
            }
        }
    }
    public void UpdateActivePin(Car car) {
        // IndexOf returns -1 for a null or removed road, so the car's current road then always
        // counts as ahead of its pin.
        var carRoadIndex = activeRoads.IndexOf(car.LastEnteredRoad);
        var carPinRoadIndex = activeRoads.IndexOf(car.LastPinRoad);
        // Moves the pin only forward. With the car at road 5 and the pin at 3, it deactivates pin
        // 3 and searches roads 5 and 6. With both at 5, nothing changes.
        if (carPinRoadIndex < carRoadIndex) {
            car.PinChanged();
            // At -1 the old road is no longer active, so it isn't deactivated and LastPinRoad is
            // replaced only if the search finds a pin.
            if (carPinRoadIndex > -1) {
                if (car.IsPlayer) {
                    car.LastPinRoad.DeactivatePin();
                }
                car.LastPinRoad = null;
            }
            // Checks at most the current road and the next one, bounded by the list length, and
            // stops at the first road with a pin.
            for (int i = carRoadIndex; i < Mathf.Min(carRoadIndex + 2, activeRoads.Count); i++) {
                var road = activeRoads.ElementAt(i);
                if (road.Pin != null) {
                    if (car.IsPlayer) {
                        road.ActivatePin();
                    }
                    car.LastPinRoad = road;
                    break;
                }
            }
        }
    }
    public RoadObject GetNextStraightRoad(RoadObject currentRoad) {
        var straightRoad = currentRoad;
        // currentRoad must be in the active list, since a -1 start index would be read directly.
        // The search includes currentRoad, so a straight current road returns itself, and with no
        // straight road ahead currentRoad comes back.
        var startIndex = activeRoads.IndexOf(currentRoad);
        for (int i = startIndex; i < activeRoads.Count; i++) {
            var nextRoad = activeRoads[i];
            if (nextRoad != null && nextRoad.GetRoadType() == RoadTypes.Straight) {
                straightRoad = nextRoad;
                break;
            }
        }
        return straightRoad;
    }
    public float FeverDial => feverDial;
    public bool IsFeverMode { get; set; }
    #region  Perfect
    public void PerfectSuccess(Car car) {
        if (car.IsPlayer) {
            AnyPerfectSuccess = true;
            perfectText.ShowRoutine();
        }
        car.OnPerfect();
    }
    public void PerfectFail(Car car) {
        if (car.IsPlayer) {
            AnyPerfectFailed = true;
        }
        // A miss resets the streak for any car, but only the player's miss sets the flag.
        car.PerfectStreak = 0;
    }
    #endregion

    #region  Fever
    public void FeverStart(Car car) {
        IsFeverMode = true;
        // Tweens the dial from its current value to 1 over 0.5 s under a name, so FeverEnd can
        // stop it before tweening down.
        iTween.ValueTo(gameObject, iTween.Hash("name", "FeverStart", "from", feverDial, "to", 1f, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutCirc, "onupdate", nameof(OnFeverDialChange), "oncomplete", "OnFeverDialComplete"));
        PlayerCar.UpdateCarTrailColor(levelUIHandler.GetCurrentLevelColor());
        car.SetPerfectCar();
    }
    public void FeverEnd(Car car) {
        iTween.StopByName(gameObject, "FeverStart");
        IsFeverMode = false;
        iTween.ValueTo(gameObject, iTween.Hash("name", "FeverEnd", "from", feverDial, "to", 0f, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutCirc, "onupdate", nameof(OnFeverDialChange)));
        car.SetNormalCar();
    }
    void OnFeverDialChange(float val) {
        feverDial = val;
        // A dial of 0 gives TireTrailMin and 1 gives the level color. Trail length blends the same
        // way, so with a min of 1, a max of 3 and a dial of 0.5 the length is 2.
        var color = Color.Lerp(GameManager.Instance.GameSettings.TireTrailMin, levelUIHandler.GetCurrentLevelColor(), val);
        PlayerCar.CurrentTrailColor = color;
        PlayerCar.UpdateTireTrailColors(color);

        var length = Mathf.Lerp(GameManager.Instance.GameSettings.CarTrailMin, GameManager.Instance.GameSettings.CarTrailMax, val);
        PlayerCar.UpdateCarTrailLength(length);
        HandlePerfectRoads();
        levelUIHandler.SetBackgroundColor();
    }

    public void UpdateFeverValues() {
        // Repeats the dial blend at the stored value, so a new level color shows even while no
        // dial tween runs.
        var color = Color.Lerp(GameManager.Instance.GameSettings.TireTrailMin, levelUIHandler.GetCurrentLevelColor(), feverDial);
        PlayerCar.CurrentTrailColor = color;
        PlayerCar.UpdateTireTrailColors(color);

        var length = Mathf.Lerp(GameManager.Instance.GameSettings.CarTrailMin, GameManager.Instance.GameSettings.CarTrailMax, feverDial);
        PlayerCar.UpdateCarTrailLength(length);
        HandlePerfectRoads();
        PlayerCar.UpdateCarTrailColor(levelUIHandler.GetCurrentLevelColor());

    }

    #endregion
}

/// <summary>
/// Holds a road index, trigger count and entry time; nothing in this file fills it.
/// </summary>
public class RacingStatDetails {
    public int RoadIndex, RoadTriggerCount;
    public float EnterTime;
}
