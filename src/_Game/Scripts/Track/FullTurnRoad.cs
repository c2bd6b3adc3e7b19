using GarnoNo;
using UnityEngine;

public class FullTurnRoad : RoadTurn
{
    public override RoadTypes GetRoadType()
    {
        if (isFlipped)
        {
            return RoadTypes.LeftFullTurn;
        }
        return RoadTypes.RightFullTurn;
    }

    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);
        line.transform.rotation = transform.rotation;
        line.transform.position = transform.position;
        // The line rotates clockwise when localScale.x ≥ 0 and counterclockwise on a mirrored
        // piece.
        line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, 70 * (transform.localScale.x >= 0 ? -1 : 1));
    }

    public override void ShowRubies(int count)
    {
        var disToNext = 10f;   
        var radius = 3.305f;
        // The start angle is random but at least (count−1)·10 degrees, so after the −90 shift the
        // last ruby's angle is still at or above −90. Points lie on a circle of radius r centred
        // at (r, 0). With count 3 and a roll of 20, the angles are −70, −80 and −90, and −90 gives
        // (6.61, 0).
        var angle = Mathf.Max(Random.Range((count - 1) * disToNext, 170f), 5f) - 90;

        for (int i = 0; i < count; i++)
        {
            var x = radius - radius * Mathf.Sin(Mathf.Deg2Rad * angle);
            var y = radius * Mathf.Cos(Mathf.Deg2Rad * angle);
            SpawnRuby(new Vector3(x, y));
            angle += -disToNext;
        }
    }

    public override float GetBaseRadius()
    {
        return 3.305f;
    }
}
