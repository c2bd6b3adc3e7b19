/// <summary>
/// 道路类型
/// </summary>
public enum RoadTypes
{
    Straight,
    /// <summary>
    /// Each turn shape comes as an adjacent right and left pair.
    /// </summary>
    RightHalfTurn,
    LeftHalfTurn,
    RightFullTurn,
    LeftFullTurn,
    RightBackTurn,
    LeftBackTurn,
    ScalerRoad,
    ScalerRoadNormal,
    Finish
}
