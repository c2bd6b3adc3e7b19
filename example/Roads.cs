using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The road prefabs. In a road's own coordinates +y is its heading, its own object sits at its entry and the road is
/// 2.5 wide; EndPoint is where the next road goes and which way it heads. A left turn is the same prefab mirrored
/// (RoadTurn.SetFlip). The level digits in LevelConfig.xml were laid out with this geometry.
/// </summary>
public static class Roads
{
    const float Half = 1.25f, Length = 4.25f;
    const float TurnRadius = 4.575f, FullRadius = 3.305f, BackEntry = 5.43f;

    public static GameObject Straight() => Plain<RoadStraight>("RoadStraight", road =>
    {
        var arrows = Kit.Go("arrows", road.transform);
        road.Set("arrows", arrows).Set("arrowSprites", new List<SpriteRenderer> { Kit.Node<SpriteRenderer>("arrow", arrows.transform) });
    });

    public static GameObject Scaler() => Plain<RoadScaler>("RoadScaler", null);

    public static GameObject ScalerNormal() => Plain<RoadScalerNormal>("RoadScalerNormal", null);

    public static GameObject Finish() => Plain<RoadFinish>("RoadFinish", road =>
        road.Set("confetti", Kit.Node<ParticleSystem>("confetti", road.transform)).Set("finishLine", Kit.Node<SpriteRenderer>("finishLine", road.transform)));

    /// <summary>A quarter turn to the right around (4.575, 0).</summary>
    public static GameObject Turn()
    {
        var pivot = new Vector2(TurnRadius, 0f);
        var road = Curve<RoadTurn>("RoadTurn", pivot, TurnRadius, 90f, pivot + new Vector2(0f, TurnRadius), -90f);
        IndexPoint(road, pivot + new Vector2(0f, TurnRadius), -90f, false);
        return road.gameObject;
    }

    /// <summary>A half turn to the right around (3.305, 0), coming back beside its entry.</summary>
    public static GameObject FullTurn()
    {
        var pivot = new Vector2(FullRadius, 0f);
        var road = Curve<FullTurnRoad>("FullTurnRoad", pivot, FullRadius, 180f, pivot + new Vector2(FullRadius, 0f), 180f);
        IndexPoint(road, pivot + new Vector2(FullRadius, 0f), 180f, false);
        return road.gameObject;
    }

    /// <summary>
    /// A straight entry of 5.43, a loop of 270 degrees to the right around (3.305, 5.43) ending at its PerfectPoint
    /// (3.305, 2.125) heading -x, and an exit that crosses the entry to (-2.25, 2.125). Where they cross, the walls of
    /// each stop at the other's edges, so the car runs over the crossing on either; the index point that changes the
    /// car's level sits on the exit just before the entry.
    /// </summary>
    public static GameObject BackTurn()
    {
        float cross = BackEntry - FullRadius, low = cross - Half, high = cross + Half;
        var road = Curve<RoadBackTurn>("RoadBackTurn", new Vector2(FullRadius, BackEntry), FullRadius, 270f, new Vector2(-2.25f, cross), 90f);
        foreach (float x in new[] { -Half, Half })
        {
            Wall(road, new Vector2(x, 0f), new Vector2(x, low));
            Wall(road, new Vector2(x, high), new Vector2(x, BackEntry));
        }
        foreach (float y in new[] { low, high })
        {
            Wall(road, new Vector2(FullRadius, y), new Vector2(Half, y));
            Wall(road, new Vector2(-Half, y), new Vector2(-2.25f, y));
        }
        IndexPoint(road, new Vector2(Half + 0.6f, cross), 90f, true);
        road.Set("PerfectPoint", Point("PerfectPoint", road.transform, new Vector2(FullRadius, cross), 90f));
        // The crossing's two pieces; ChangeSortLayer turns them to draw one road or the other on top.
        road.Set("EnterRoad", Kit.Node<SpriteRenderer>("EnterRoad", road.transform).gameObject.At(0f, cross).transform);
        road.Set("ExitRoad", Kit.Node<SpriteRenderer>("ExitRoad", road.transform).gameObject.At(0f, cross).transform);
        return road.gameObject;
    }

    /// <summary>A straight of 4.25 with its walls.</summary>
    static GameObject Plain<T>(string name, System.Action<T> more) where T : RoadObject
    {
        var road = Road<T>(name, new Vector2(0f, Length), 0f);
        Wall(road, new Vector2(-Half, 0f), new Vector2(-Half, Length));
        Wall(road, new Vector2(Half, 0f), new Vector2(Half, Length));
        more?.Invoke(road);
        return road.gameObject;
    }

    /// <summary>What every road has: the enter collider on its own object, start and end points, its sprites.</summary>
    static T Road<T>(string name, Vector2 end, float endAngle) where T : RoadObject
    {
        var road = Kit.Node<T>(name, null);
        road.tag = "Road";
        road.gameObject.layer = LayerMask.NameToLayer("Road");
        var enter = road.gameObject.AddComponent<BoxCollider2D>();
        enter.size = new Vector2(2 * Half, 0.5f);
        enter.offset = new Vector2(0f, 0.25f);
        enter.isTrigger = true;
        return road.Set("enterCollider", enter)
            .Set("StartPoint", Point("StartPoint", road.transform, Vector2.zero, 0f))
            .Set("EndPoint", Point("EndPoint", road.transform, end, endAngle))
            .Set("normalRoads", new List<SpriteRenderer> { Kit.Node<SpriteRenderer>("road", road.transform) })
            .Set("perfectRoads", new List<SpriteRenderer> { Kit.Node<SpriteRenderer>("perfectRoad", road.transform) });
    }

    /// <summary>A turn clockwise around pivot from its entry by sweep degrees: walls, pin, index text and props.</summary>
    static T Curve<T>(string name, Vector2 pivot, float radius, float sweep, Vector2 end, float endAngle) where T : RoadTurn
    {
        var road = Road<T>(name, end, endAngle);
        Wall(road, Arc(pivot, radius - Half, sweep));
        Wall(road, Arc(pivot, radius + Half, sweep));
        road.Set("PivotPoint", Point("PivotPoint", road.transform, pivot, 0f));
        road.Pin = Kit.Node<SpriteRenderer>("Pin", road.transform).gameObject.At(pivot.x, pivot.y).AddComponent<Pin>();
        var index = Kit.Node<PointIndexText>("RoadIndexText", road.transform).Fill("Road");
        index.Road = road;
        index.gameObject.At(pivot.x, pivot.y);
        road.Set("RoadIndexText", index);

        var props = Kit.Node<PropsRandom>("propsRandom", road.transform);
        props.gameObject.SetActive(false);
        string[] kinds = { "speedUp", "speedDown", "feverMode", "cameraMin", "cameraMax" };
        string[] tags = { "SpeedUp", "SpeedDown", "FeverMode", "CameraMin", "CameraMax" };
        for (int k = 0; k < kinds.Length; k++)
            for (int i = 1; i <= 2; i++)
                props.Set(kinds[k] + i, Prop(kinds[k] + i, tags[k], props.transform, Along(pivot, radius, sweep * i / 3f)));
        props.diamounds = Enumerable.Range(1, 5).Select(i => Prop("diamound" + i, "diamound", props.transform, Along(pivot, radius, sweep * i / 6f))).ToArray();
        road.propsRandom = props;
        return road;
    }

    static SpriteRenderer Prop(string name, string tag, Transform parent, Vector2 at)
    {
        var prop = Kit.Node<SpriteRenderer>(name, parent);
        prop.tag = tag;
        prop.gameObject.At(at.x, at.y);
        var c = prop.gameObject.AddComponent<CircleCollider2D>();
        c.radius = 0.4f;
        c.isTrigger = true;
        return prop;
    }

    static void IndexPoint(RoadTurn road, Vector2 at, float angle, bool sortChanger)
    {
        var point = Kit.Node<PointCollider>("IndexPoint", road.transform);
        point.tag = "IndexPoint";
        point.PointIndex = (PointIndexText)Kit.Get(road, "RoadIndexText");
        point.IsSortChanger = sortChanger;
        point.gameObject.At(at.x, at.y).transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        var box = point.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2 * Half, 0.3f);
        box.isTrigger = true;
    }

    static void Wall(RoadObject road, params Vector2[] points)
    {
        var wall = Kit.Node<EdgeCollider2D>("wall", road.transform);
        wall.tag = "RoadWall";
        wall.isTrigger = true;
        wall.points = points;
        ((List<GameObject>)Kit.Get(road, "Walls")).Add(wall.gameObject);
    }

    static Transform Point(string name, Transform parent, Vector2 at, float angle)
    {
        var point = Kit.Go(name, parent).At(at.x, at.y).transform;
        point.localRotation = Quaternion.Euler(0f, 0f, angle);
        return point;
    }

    /// <summary>The point swept degrees clockwise around pivot from the side facing the entry.</summary>
    static Vector2 Along(Vector2 pivot, float radius, float swept)
    {
        float a = (180f - swept) * Mathf.Deg2Rad;
        return pivot + radius * new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    static Vector2[] Arc(Vector2 pivot, float radius, float sweep)
    {
        int n = Mathf.CeilToInt(sweep / 5f);
        return Enumerable.Range(0, n + 1).Select(i => Along(pivot, radius, sweep * i / n)).ToArray();
    }
}
