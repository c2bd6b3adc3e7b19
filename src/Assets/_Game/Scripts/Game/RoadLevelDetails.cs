using System;
using UnityEngine;

/// <summary>
/// Colours of a road level and the point from which it starts.
/// </summary>
[Serializable]
public class RoadLevelDetails
{
    public Color BackgroundColor;

    public Color TextColor;

    public int PointToChange;
}
