/// <summary>
/// UI面板类型 (WindowsManager.windows 的下标)
/// </summary>
public enum WindowType
{
    SPEED_RISE,
    SHOP,
    SETTING,
    ACHIEVEMENT,
    SIGN,
    EXCHANGE,
    SELECTCAR,
    COIN,
    TRASH,
    NEW_CAR,
    POWER,
    DIAMOUND,
    AIRDROP,
    OFFLINE
}
