/*
 * Straight-typed piece with no rubies or high-score line; later pieces return to normal scale.
 */
using UnityEngine;

public class RoadScalerNormal : RoadObject
{
    public override RoadTypes GetRoadType() { return RoadTypes.Straight; }
    public override void ShowHighScoreLine(HighScoreLine line)
    {
    }

    public override void ShowRubies(int count)
    {
    }
}
