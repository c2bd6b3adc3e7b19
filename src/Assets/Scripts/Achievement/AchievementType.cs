/// <summary>
/// 任务类型: 成就 1-9 (achievementDatas[type - 1]), 每日任务 10-16 (achievementDatasDay[type - 10])
/// </summary>
public enum AchievementType
{
    NO_VALUE = 0,
    BUY = 1,
    COMBINE = 2,
    SALE = 3,
    PERFECT_WANDER = 4,
    POWER = 5,
    WANDER_SCORE = 6,
    VIDEO = 7,
    DEFAULT_DROP = 8,
    AIRDROP = 9,
    DAY_1 = 10,
    DAY_2 = 11,
    DAY_3 = 12,
    DAY_4 = 13,
    DAY_5 = 14,
    DAY_6 = 15,
    DAY_7 = 16
}

/// <summary>
/// 奖励类型
/// </summary>
public enum AchievementRewardType
{
    COIN,
    DIAMOUND
}
