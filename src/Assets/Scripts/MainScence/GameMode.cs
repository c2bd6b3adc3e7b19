/// <summary>
/// 游戏模式: 关卡, 无尽
/// </summary>
public enum GameMode
{
    LEVEL,
    ENDLESS
}
