using UnityEngine;

/// <summary>
/// The game scene (placeholder until the race is built).
/// </summary>
public static class GameScene
{
    public static void DefineLayers() { }

    public static void Build() { }
}
