/*
 * Builds and recycles the chain of pooled road pieces the car drives on: endless mode uses
 * weighted random picks, and level mode either plays a configured sequence of road codes or picks
 * randomly until a turn score is reached, then appends a finish piece. Every spawn goes through
 * SpawnWithType, which places the piece via SetupRoad at the previous piece's end point, numbers
 * turns, runs the level-colour transition in endless mode and updates the turn counters that shape
 * the next random pick. GenerateRoads builds an initial set sized by POOL_COUNT, and
 * CheckToCreateNewRoad later retires the oldest piece and adds another as the car nears the end of
 * the list. State such as lastRoad, the layer and scale flags and the forced-straight counter
 * carries from one spawn to the next, so pieces are built strictly in order and each is reported
 * through OnRoadCreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using UnityEngine;

public class RoadCreator : RGMonoBehaviour
{
    /// <summary>
    /// Number of straight pieces built during a level transition; one more straight is added at its
    /// start, so a transition yields eleven.
    /// </summary>
    private static int ROAD_COUNT_IN_TRANSITION = 10;
    /// <summary>
    /// Piece count GenerateRoads aims for in endless and random-level modes, and the number of
    /// SpawnWithLevel calls for configured levels.
    /// </summary>
    private static int POOL_COUNT = 20;
    /// <summary>
    /// When currentRoadLevel reaches this value at the end of a transition, a ScalerRoad is spawned
    /// so that later pieces are built scaled down.
    /// </summary>
    private static int SCALE_DOWN_LEVEL = 3;
    /// <summary>
    /// Copied into each piece's RoadCount by SetupRoad before it is incremented, so pieces are
    /// numbered 0, 1, 2 in build order.
    /// </summary>
    public int SpawnedRoadCount { get; set; }
    /// <summary>
    /// Running number shown on turn and finish pieces outside transitions; compared with each
    /// level's PointToChange to start a transition.
    /// </summary>
    public int PointCount { get; set; }
    public RoadObject InitialRoad { get; private set; }
    public List<RoadObject> ActiveRoads { get; set; }
    /// <summary>
    /// In random level mode, counts the turns picked; the finish sequence is built when it equals
    /// data.score.
    /// </summary>
    public int ScoreCount;
    /// <summary>
    /// Turns picked since the last random scale-down; a return to normal scale needs at least
    /// three.
    /// </summary>
    public int ScaleNormalCount;
    public int LevelCount { get; set; }
    /// <summary>
    /// Re-read on every access from the current GamePref level; level 1 maps to entry 0, so the
    /// level must lie between 1 and the length of levelDatas.
    /// </summary>
    private levelData data { get { return Singleton<ConfigMgr>.Instance.levelDatas[Singleton<GamePref>.Instance.level - 1]; } }

    /// <summary>
    /// Once set, both level-mode builders return at once, so no piece follows the finish sequence.
    /// </summary>
    private bool hasAddedFinishRoad;

    /// <summary>
    /// Toggled by each back turn; SetupRoad puts pieces on the "OverRoad" sorting layer while true
    /// and on "Road" otherwise.
    /// </summary>
    private bool isRoadHigh;
    private bool isInTransition;
    /// <summary>
    /// Pieces built since the current transition began; the next field counts non-transition pieces
    /// since the last one ended.
    /// </summary>
    private int spawnedAfterTransitionStart;
    private int spawnedAfterTransitionEnd;
    /// <summary>
    /// Set to 1 after turns and ScalerRoad and decremented by each straight or scaler spawn, so it
    /// can drop below zero; the random pickers build a straight while it is above zero.
    /// </summary>
    private int forceToSpawnStraightCount;
    /// <summary>
    /// This and turnCount form a left/right turn balance kept in 0..2 by IncreaseAddedCount; the
    /// pickers use them to stop turns piling up in one direction.
    /// </summary>
    private int reverseTurnCount;
    private int turnCount;
    private int straightCount;
    /// <summary>
    /// True after a half or back turn and false after a full turn; back turns are offered only
    /// while true.
    /// </summary>
    private bool canAddBackTurn;
    /// <summary>
    /// True between a random scale-down and the next random return to normal scale.
    /// </summary>
    private bool canNormal;
    /// <summary>
    /// End-point transform of the newest piece; the next piece is placed at its world position and
    /// rotation.
    /// </summary>
    private Transform lastRoad;
    /// <summary>
    /// Whether new pieces are built at reduced scale; set by placing a ScalerRoad and cleared by
    /// placing a ScalerRoadNormal.
    /// </summary>
    private bool isScaleDecreased;
    /// <summary>
    /// Index into roadLevels for the current colour level, raised by one at each transition end.
    /// </summary>
    private int currentRoadLevel;

    public UnityEngine.Events.UnityAction<RoadObject> OnRoadCreated;
    ReorderableListLevel roadLevels { get { return Singleton<GameManager>.Instance.GameSettings.RoadLevelColors; } }

    private void Awake()
    {
        ActiveRoads = new List<RoadObject>();
    }

    public void GenerateRoads()
    {
        ClearAllRoads();
        if (Singleton<MainScence>.Instance.gameMode == GameMode.ENDLESS)
        {
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            // With integer arguments Random.Range(0, 2) returns 0 or 1, so the opening full turn
            // goes either way with even odds.
            SpawnWithType(UnityEngine.Random.Range(0, 2) == 1 ? RoadTypes.RightFullTurn : RoadTypes.LeftFullTurn);

            // Computed once, so ActiveRoads can end above twenty if a transition's extra straight
            // or a scale-down ScalerRoad is added inside the loop.
            int spawnCount = POOL_COUNT - ActiveRoads.Count;

            for (int i = 0; i < spawnCount; i++)
            {
                PickARandomRoad();
            }
            // The third piece, one of the four opening straights.
            InitialRoad = ActiveRoads.ElementAt(2);
        }
        else
        {
            // Configured levels replay the code list in levelData; higher levels fall back to
            // random picks that stop after data.score turns.
            if (Singleton<GamePref>.Instance.level <= Singleton<GamePref>.Instance.alreadyConfigLevel)
            {
                for (int i = 0; i < POOL_COUNT; i++)
                {
                    // Each call consumes one code; once the finish sequence is built, the
                    // remaining calls add nothing.
                    SpawnWithLevel(data);
                }
            }
            else
            {
                SpawnWithType(RoadTypes.Straight);
                SpawnWithType(RoadTypes.Straight);
                SpawnWithType(RoadTypes.Straight);
                SpawnWithType(RoadTypes.Straight);
                SpawnWithType(UnityEngine.Random.Range(0, 2) == 1 ? RoadTypes.RightFullTurn : RoadTypes.LeftFullTurn);
                // Starts at 1 and each picked turn adds 1, with the finish following when it
                // equals data.score: a score of 4 allows three picked turns.
                ScoreCount = 1;
                int spawnCount = POOL_COUNT - ActiveRoads.Count;
                for (int i = 0; i < spawnCount; i++)
                {
                    PickARandomRoadByScoreCount(false);
                }
                InitialRoad = ActiveRoads.ElementAt(2);
            }
        }


    }


    /// <summary>
    /// Deactivates pieces from last to first and then empties the list; does nothing before Awake
    /// has created the list.
    /// </summary>
    private void ClearAllRoads()
    {
        if (ActiveRoads == null)
        {
            return;
        }

        for (int i = ActiveRoads.Count - 1; i >= 0; i--)
        {
            ActiveRoads.ElementAt(i).Deactivate();
        }

        ActiveRoads.Clear();
    }

    private void SpawnWithType(RoadTypes type)
    {
        RoadObject road;
        // While a transition runs, the requested type is ignored and a straight is built; the
        // first transition call also emits an extra straight before it, reported to listeners at
        // once.
        if (isInTransition && spawnedAfterTransitionStart < ROAD_COUNT_IN_TRANSITION)
        {
            if (spawnedAfterTransitionStart == 0)
            {
                OnRoadCreated?.Invoke(SpawnStraightRoad());
            }
            // The counter runs 1..10 over a transition; the piece at 1 is marked as the
            // transition's beginning.
            spawnedAfterTransitionStart++;
            road = SpawnStraightRoad();

            if (spawnedAfterTransitionStart == 1)
            {
                road.IsLevelChangerBegin = true;
            }
            // Pieces 1 to 8 get a force and rubies: min(3 + level, 6) gives 3 rubies at level 0
            // and 6 from level 3 on.
            if (spawnedAfterTransitionStart < ROAD_COUNT_IN_TRANSITION - 1)
            {
                (road as RoadStraight).AddForce();
                road.ShowRubies(Mathf.Min(3 + currentRoadLevel, 6));
            }
        }
        else
        {
            // Every turn type and ScalerRoad set forceToSpawnStraightCount to 1 after spawning, so
            // the next random pick is a straight; ScalerRoadNormal and Finish leave it as is.
            switch (type)
            {
                case RoadTypes.RightHalfTurn:
                    road = SpawnTurnRoad(false);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.LeftHalfTurn:
                    road = SpawnTurnRoad(true);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.RightFullTurn:
                    road = SpawnFullTurnRoad(false);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.LeftFullTurn:
                    road = SpawnFullTurnRoad(true);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.LeftBackTurn:
                    road = SpawnBackRoad(true);
                    // Back turns flip isRoadHigh, moving all following pieces to the other sorting
                    // layer.
                    SwitchRoadLevel();
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.RightBackTurn:
                    road = SpawnBackRoad(false);
                    SwitchRoadLevel();
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.ScalerRoad:
                    road = SpawnScalerRoad();
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.ScalerRoadNormal:
                    road = SpawnScalerNormalRoad();
                    break;
                case RoadTypes.Finish:
                    road = SpawnFinishRoad();
                    break;
                default:
                    road = SpawnStraightRoad();
                    break;
            }
        }

        // Counts pieces since the last transition; a new transition needs more than five.
        if (!isInTransition)
        {
            spawnedAfterTransitionEnd++;
        }

        // Turn and finish pieces built outside a transition take the next number, coloured with
        // the current level's text colour: with PointCount at 4 the next turn shows 5.
        if (!isInTransition
                && type != RoadTypes.Straight && type != RoadTypes.ScalerRoad && type != RoadTypes.ScalerRoadNormal)
        {

            PointCount++;
            road.SetPointIndex(PointCount, roadLevels.List.ElementAt(currentRoadLevel).TextColor);
            road.ShowIndexPoint();
        }

        // Endless only: starts a transition once more than five pieces followed the last one, a
        // next level exists and PointCount passes that level's PointToChange, e.g. after point 11
        // when PointToChange is 10; it takes effect on the next call.
        if (spawnedAfterTransitionEnd > 5 && !isInTransition && currentRoadLevel < roadLevels.List.Count - 1
            && PointCount > roadLevels.List.ElementAt(currentRoadLevel + 1).PointToChange && Singleton<MainScence>.Instance.gameMode == GameMode.ENDLESS)
        {
            spawnedAfterTransitionEnd = 0;
            isInTransition = true;
            spawnedAfterTransitionStart = 0;
        }

        // The counter stays at 10 after a transition and resets to 0 when the next starts, so only
        // the seventh transition piece is marked as the middle.
        if (spawnedAfterTransitionStart == ROAD_COUNT_IN_TRANSITION - 3)
        {
            road.IsLevelChangerMid = true;
        }

        // The tenth transition piece ends it and raises the level; at level 3 the ScalerRoad is
        // spawned recursively, so listeners receive it before this piece.
        if (isInTransition && spawnedAfterTransitionStart >= ROAD_COUNT_IN_TRANSITION)
        {
            road.IsLevelChangerEnd = true;
            isInTransition = false;
            currentRoadLevel++;
            if (currentRoadLevel == SCALE_DOWN_LEVEL)
            {
                SpawnWithType(RoadTypes.ScalerRoad);
            }
        }

        IncreaseAddedCount(type);

        if (OnRoadCreated != null)
        {
            OnRoadCreated.Invoke(road);
        }
    }
    void SpawnWithLevel(levelData data)
    {
        if (hasAddedFinishRoad) return;
        // The finish comes when LevelCount reaches data.count - 1: with count 5, codes at indices
        // 0 to 3 are built and the fifth call adds the finish and five straights.
        if (LevelCount == data.count - 1)
        {
            hasAddedFinishRoad = true;
            SpawnWithType(RoadTypes.Finish);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
        }
        else
        {
            // Codes 1 to 9 map to road types; any other code builds nothing but LevelCount still
            // advances.
            switch (data.datas[LevelCount])
            {
                case 1:
                    SpawnWithType(RoadTypes.Straight);
                    break;
                case 2:
                    SpawnWithType(RoadTypes.ScalerRoadNormal);
                    break;
                case 3:
                    SpawnWithType(RoadTypes.ScalerRoad);
                    break;
                case 4:
                    SpawnWithType(RoadTypes.LeftHalfTurn);
                    break;
                case 5:
                    SpawnWithType(RoadTypes.RightHalfTurn);
                    break;
                case 6:
                    SpawnWithType(RoadTypes.LeftFullTurn);
                    break;
                case 7:
                    SpawnWithType(RoadTypes.RightFullTurn);
                    break;
                case 8:
                    SpawnWithType(RoadTypes.LeftBackTurn);
                    break;
                case 9:
                    SpawnWithType(RoadTypes.RightBackTurn);
                    break;
            }
        }


        LevelCount++;

    }

    void PickARandomRoadByScoreCount(bool scaler)
    {
        if (hasAddedFinishRoad) return;
        // When the turn score is reached, four straights, the finish and five more straights are
        // built, and the flag stops all later picks.
        if (ScoreCount == data.score)
        {
            hasAddedFinishRoad = true;
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Finish);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            SpawnWithType(RoadTypes.Straight);
            return;
        }
        // A running transition or a pending forced straight overrides the random choice.
        if (isInTransition || forceToSpawnStraightCount > 0)
        {
            SpawnWithType(RoadTypes.Straight);
            return;
        }

        List<RoadTypes> roadTypes = new List<RoadTypes>();
        // Back turns join the candidates only after a half or back turn, above the first colour
        // level, and on a 1-in-3 roll.
        if (canAddBackTurn && currentRoadLevel > 0 && UnityEngine.Random.Range(0, 3) == 1)
        {
            if (reverseTurnCount < 1)
            {
                roadTypes.Add(RoadTypes.RightBackTurn);
            }
            if (turnCount < 1)
            {
                roadTypes.Add(RoadTypes.LeftBackTurn);
            }
        }
        // Candidates depend on the turn balance: with reverseTurnCount 1 and turnCount 0 the list
        // is LeftHalfTurn, RightHalfTurn and RightFullTurn, plus Straight if fewer than three
        // straights preceded; the pick is uniform.
        if (reverseTurnCount < 2)
        {
            roadTypes.Add(RoadTypes.LeftHalfTurn);
            if (reverseTurnCount < 1)
            {
                roadTypes.Add(RoadTypes.LeftFullTurn);
            }
        }
        if (turnCount < 2)
        {
            roadTypes.Add(RoadTypes.RightHalfTurn);
            if (turnCount < 1)
            {
                roadTypes.Add(RoadTypes.RightFullTurn);
            }
        }
        // After three straights in a row Straight is offered only when no turn is allowed.
        if (straightCount < 3 || roadTypes.Count == 0)
        {
            roadTypes.Add(RoadTypes.Straight);
        }
        // Only refills pass true. Each Range(0, 11) roll is below 2 with odds 2 in 11; a
        // scale-down can happen once until a return to normal, which also needs three turns since,
        // and either path discards the list built above.
        if (scaler)
        {

            if (UnityEngine.Random.Range(0, 11) <= 1 && !canNormal)
            {
                canNormal = true;
                SpawnWithType(RoadTypes.ScalerRoad);
                return;
            }
            else if (UnityEngine.Random.Range(0, 11) <= 1 && canNormal && ScaleNormalCount >= 3)
            {
                ScaleNormalCount = 0;
                canNormal = false;
                SpawnWithType(RoadTypes.ScalerRoadNormal);
                return;
            }

        }
        RoadTypes type = roadTypes.ElementAt(UnityEngine.Random.Range(0, roadTypes.Count));
        // Only turns add to ScoreCount and, while scaled down, to ScaleNormalCount.
        if (type != RoadTypes.Straight && type != RoadTypes.ScalerRoadNormal && type != RoadTypes.ScalerRoad
                 && type != RoadTypes.Finish)
        {
            if (canNormal)
            {
                ScaleNormalCount++;
            }
            ScoreCount++;
        }
        SpawnWithType(type);


    }
    /// <summary>
    /// Endless picker with the same candidate rules as PickARandomRoadByScoreCount, without a
    /// finish or random scaling.
    /// </summary>
    private void PickARandomRoad()
    {
        if (isInTransition || forceToSpawnStraightCount > 0)
        {
            SpawnWithType(RoadTypes.Straight);
            return;
        }

        List<RoadTypes> roadTypes = new List<RoadTypes>();
        if (canAddBackTurn && currentRoadLevel > 0 && UnityEngine.Random.Range(0, 3) == 1)
        {
            if (reverseTurnCount < 1)
            {
                roadTypes.Add(RoadTypes.RightBackTurn);
            }
            if (turnCount < 1)
            {
                roadTypes.Add(RoadTypes.LeftBackTurn);
            }
        }
        if (reverseTurnCount < 2)
        {
            roadTypes.Add(RoadTypes.LeftHalfTurn);
            if (reverseTurnCount < 1)
            {
                roadTypes.Add(RoadTypes.LeftFullTurn);
            }
        }
        if (turnCount < 2)
        {
            roadTypes.Add(RoadTypes.RightHalfTurn);
            if (turnCount < 1)
            {
                roadTypes.Add(RoadTypes.RightFullTurn);
            }
        }
        if (straightCount < 3 || roadTypes.Count == 0)
        {
            roadTypes.Add(RoadTypes.Straight);
        }

        RoadTypes type = roadTypes.ElementAt(UnityEngine.Random.Range(0, roadTypes.Count));
        SpawnWithType(type);
    }

    private void IncreaseAddedCount(RoadTypes type)
    {
        // Half and full turns move the balance by one and two: a LeftFullTurn from 0 and 0 gives 2
        // and -2, clamped to 2 and 0, so no left turn is offered until right turns or long
        // straights bring it down.
        switch (type)
        {
            case RoadTypes.RightHalfTurn:
                canAddBackTurn = true;
                reverseTurnCount--;
                straightCount = 0;
                turnCount++;
                break;
            case RoadTypes.LeftHalfTurn:
                canAddBackTurn = true;
                reverseTurnCount++;
                straightCount = 0;
                turnCount--;
                break;
            case RoadTypes.RightFullTurn:
                reverseTurnCount -= 2;
                straightCount = 0;
                turnCount += 2;
                canAddBackTurn = false;
                break;
            case RoadTypes.LeftFullTurn:
                reverseTurnCount += 2;
                straightCount = 0;
                turnCount -= 2;
                canAddBackTurn = false;
                break;
            case RoadTypes.LeftBackTurn:
                canAddBackTurn = true;
                reverseTurnCount = 1;
                straightCount = 0;
                turnCount++;
                break;
            case RoadTypes.RightBackTurn:
                canAddBackTurn = true;
                reverseTurnCount++;
                straightCount = 0;
                turnCount = 1;
                break;
            default:
                // From the fourth straight in a row, each straight lowers both counters by one,
                // reopening turns in both directions.
                straightCount += 1;
                if (straightCount > 3)
                {
                    reverseTurnCount--;
                    turnCount--;
                }
                break;
        }
        // Clamps both counters to 0..2, matching the limits the pickers test.
        reverseTurnCount = Mathf.Min(Mathf.Max(reverseTurnCount, 0), 2);
        turnCount = Mathf.Min(Mathf.Max(turnCount, 0), 2);
    }

    private RoadObject SpawnFinishRoad()
    {
        RoadFinish road = ObjectPooler.Instance.GetPooledObject<RoadFinish>();
        SetupRoad(road);
        return road;
    }

    private RoadObject SpawnStraightRoad()
    {
        RoadStraight road = ObjectPooler.Instance.GetPooledObject<RoadStraight>();
        SetupRoad(road);
        forceToSpawnStraightCount--;
        return road;
    }
    private RoadObject SpawnScalerRoad()
    {
        RoadScaler road = ObjectPooler.Instance.GetPooledObject<RoadScaler>();
        SetupRoad(road);
        forceToSpawnStraightCount--;
        return road;
    }
    private RoadObject SpawnScalerNormalRoad()
    {
        RoadScalerNormal road = ObjectPooler.Instance.GetPooledObject<RoadScalerNormal>();
        SetupRoad(road);
        forceToSpawnStraightCount--;
        // Applied after SetupRoad, so this piece is full size even when SetupRoad scaled it down
        // because the reduced mode was still on.
        road.ScaleNormal();
        return road;
    }
    private RoadObject SpawnTurnRoad(bool isLeft)
    {
        RoadTurn road = ObjectPooler.Instance.GetPooledObject<RoadTurn>();
        SetupRoad(road);
        road.SetFlip(isLeft);
        road.propsRandom.onRandom();
        return road;
    }

    private RoadObject SpawnFullTurnRoad(bool isLeft)
    {
        FullTurnRoad road = ObjectPooler.Instance.GetPooledObject<FullTurnRoad>();
        SetupRoad(road);
        road.SetFlip(isLeft);
        road.propsRandom.onRandom();
        return road;
    }

    private RoadObject SpawnBackRoad(bool isLeft)
    {
        RoadBackTurn road = ObjectPooler.Instance.GetPooledObject<RoadBackTurn>();
        SetupRoad(road);
        road.SetFlip(isLeft);
        road.propsRandom.onRandom();
        return road;
    }

    private void SetupRoad(RoadObject road)
    {
        // Chains pieces: each starts at the previous piece's end point, taking its world position
        // and rotation.
        if (lastRoad != null)
        {
            road.SetPosition(lastRoad.position);
            road.SetRotation(lastRoad.rotation);
        }
        else
        {
            // The first piece goes to (0, -8.5, 0) with its rotation left as is.
            road.SetPosition(new Vector3(0f, -8.5f, 0f));
        }
        road.transform.SetParent(gameObject.transform);

        if (isRoadHigh)
        {
            road.ChangeSortLayer("OverRoad");
        }
        else
        {
            road.ChangeSortLayer("Road");
        }

        // Scale uses the mode before this piece, so a ScalerRoad is still full size and pieces
        // after it are scaled down; a ScalerRoadNormal is built reduced and then reset by its
        // spawner.
        if (isScaleDecreased)
        {
            road.ScaleDown();
        }
        else
        {
            road.ScaleNormal();
        }

        if (road is RoadScaler)
        {
            isScaleDecreased = true;
        }
        else if (road is RoadScalerNormal)
        {
            isScaleDecreased = false;
        }

        // The number is read before the counter rises, so the first piece gets 0.
        road.RoadCount = SpawnedRoadCount;
        // Taken after positioning, so the next piece lines up with this piece's placed end point.
        lastRoad = road.GetEndPoint();
        ActiveRoads.Add(road);
        SpawnedRoadCount++;
    }

    private void SwitchRoadLevel()
    {
        isRoadHigh = !isRoadHigh;
    }

    /// <summary>
    /// Re-runs HandlePerfectRoad on every live piece; does nothing before Awake.
    /// </summary>
    public void SwitchToPerfectRoad()
    {
        if (ActiveRoads != null)
        {
            foreach (RoadObject road in ActiveRoads)
            {
                road.HandlePerfectRoad();
            }
        }
    }

    public void HideIndexPoints()
    {
        if (ActiveRoads != null)
        {
            foreach (RoadObject road in ActiveRoads)
            {
                road.HideIndexPoint();
            }
        }
    }

    public void ShowIndexPoints()
    {
        if (ActiveRoads != null)
        {
            foreach (RoadObject road in ActiveRoads)
            {
                road.ShowIndexPoint();
            }
        }
    }

    public void CheckToCreateNewRoad(RoadObject road)
    {
        // Refills once the given piece is among the last nine: with 20 pieces, indices 11 to 19
        // trigger. A piece not in the list gives -1, which triggers only when fewer than nine
        // remain.
        if (ActiveRoads.IndexOf(road) > ActiveRoads.Count - 10)
        {
            var firstRoad = ActiveRoads.FirstOrDefault();
            if (firstRoad != null)
            {
                ActiveRoads.RemoveAt(0);
                firstRoad.Deactivate();

                if (Singleton<MainScence>.Instance.gameMode == GameMode.ENDLESS)
                {
                    PickARandomRoad();
                }
                else if (Singleton<MainScence>.Instance.gameMode == GameMode.LEVEL)
                {

                    // After the finish sequence both level builders return at once, so the list
                    // then shrinks by one each call.
                    if (data.id <= Singleton<GamePref>.Instance.alreadyConfigLevel)
                    {
                        SpawnWithLevel(data);
                    }
                    else
                    {
                        PickARandomRoadByScoreCount(true);
                    }
                }
            }
        }
    }
}
