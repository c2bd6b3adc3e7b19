/*
 * Describes one achievement or daily task whose progress lives in PlayerPrefs under keys built
 * from the type's enum name, so every instance with the same type reads and writes the same stored
 * values. The constructor copies level and completion into serialized fields. UpdateState then
 * derives the target count, display name, reward type, reward amount and a fresh reward delegate
 * from the current level. itemName, reachCount and rewardAction are set only by UpdateState, so it
 * must run before they are read; the achievement window does this for every item on each Show.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementItem
{
    /// <summary>
    /// Defaults to 1 when no key exists. Concatenating the enum uses its name, so type BUY reads
    /// the key AchievementItemLevelBUY. Every get goes to PlayerPrefs.
    /// </summary>
    public int level
    {
        get
        {
            return PlayerPrefs.GetInt("AchievementItemLevel" + this.type, 1);
        }
        set
        {
            PlayerPrefs.SetInt("AchievementItemLevel" + this.type, value);
        }
    }

    /// <summary>
    /// Stored as 1 or 0 because PlayerPrefs has no bool; a missing key or any stored value other
    /// than 1 reads as false.
    /// </summary>
    public bool isComplete
    {
        get
        {
            return PlayerPrefs.GetInt("AchievementItemIsComplete" + this.type, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("AchievementItemIsComplete" + this.type, value ? 1 : 0);
        }
    }

    public bool isClaimed
    {
        get
        {
            return PlayerPrefs.GetInt("AchievementItemIsClaimed" + this.type, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("AchievementItemIsClaimed" + this.type, value ? 1 : 0);
        }
    }
    /// <summary>
    /// Writes the claimed flag for the type passed in rather than this.type, so it can set or clear
    /// any item's flag. ToString gives the same enum name as concatenation, so the key matches the
    /// one isClaimed reads.
    /// </summary>
    public void resetClaimed(AchievementType type, bool value)
    {
        PlayerPrefs.SetInt("AchievementItemIsClaimed" + type.ToString(), value ? 1 : 0);
    }
    public AchievementItem(AchievementType type)
    {
        // type must be assigned first, because the level and isComplete getters below build their
        // keys from it.
        this.type = type;
        // These serialized copies are taken only here; later writes through level or isComplete do
        // not update them.
        this.serLevel = this.level;
        this.serIsComplete = this.isComplete;
    }

    public void UpdateState()
    {
        // Cleared first because every case adds with +=. Without this, each call (one per window
        // Show) would stack another handler, and one claim would pay the reward several times.
        this.rewardAction = null;
        // A type with no case here keeps the previous itemName, reachCount and reward fields, and
        // leaves rewardAction null.
        switch (this.type)
        {
            case AchievementType.BUY:
                // Level 1 needs 1*2+3 = 5 purchases; level 2 needs 2*3+3 = 9.
                this.reachCount = this.level * (this.level + 1) + 3;
                this.itemName = string.Format("累计购买{0}辆汽车", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                // rewardCount is display text only. The amount actually paid is hard-coded in the
                // delegate, so both must be changed together.
                this.rewardCount = "5";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(5);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +5", 0.5f, 0.7f);
                };
                break;
            case AchievementType.COMBINE:
                // One level ahead of the BUY curve: level 1 needs 2*3+3 = 9.
                this.reachCount = (this.level + 1) * (this.level + 2) + 3;
                this.itemName = string.Format("累计合成{0}辆汽车", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "5";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(5);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +5", 0.5f, 0.7f);
                };
                break;
            case AchievementType.SALE:
                // Level 1 needs 0*4+3 = 3; level 2 needs 1*5+3 = 8.
                this.reachCount = (this.level - 1) * (this.level + 3) + 3;
                this.itemName = string.Format("累计出售{0}辆汽车", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "5";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(5);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +5", 0.5f, 0.7f);
                };
                break;
            case AchievementType.PERFECT_WANDER:
                this.reachCount = this.level * (this.level + 1) + 3;
                this.itemName = string.Format("累计{0}次完美漂移", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "10";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(10);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +10", 0.5f, 0.7f);
                };
                break;
            case AchievementType.POWER:
                // Linear: level 3 needs 30.
                this.reachCount = this.level * 10;
                this.itemName = string.Format("累计消耗{0}体力", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "10";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(10);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +10", 0.5f, 0.7f);
                };
                break;
            case AchievementType.WANDER_SCORE:
                // Level 1 needs 2*3+1 = 7.
                this.reachCount = (this.level + 1) * (this.level + 2) + 1;
                this.itemName = string.Format("累计经过{0}个弯道", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "5";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(5);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +5", 0.5f, 0.7f);
                };
                break;
            case AchievementType.VIDEO:
                // Simplifies to level*5: level 1 needs 5, level 4 needs 20.
                this.reachCount = (this.level - 1) * 5 + 5;
                this.itemName = string.Format("累计观看{0}次视频", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "20";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(20);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +20", 0.5f, 0.7f);
                };
                break;
            case AchievementType.DEFAULT_DROP:
                this.reachCount = this.level * 10;
                this.itemName = string.Format("累计获得{0}次空投", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "5";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(5);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +5", 0.5f, 0.7f);
                };
                break;
            case AchievementType.AIRDROP:
                this.reachCount = (this.level - 1) * 5 + 5;
                this.itemName = string.Format("累计领取{0}次礼盒", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "10";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(10);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +10", 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_1:
                // Daily cases use fixed targets that do not depend on level.
                this.reachCount = 1;
                this.itemName = string.Format("购买{0}次汽车", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "10";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(10);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 10, 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_2:
                this.reachCount = 1;
                this.itemName = string.Format("出售{0}次汽车", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "10";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(10);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 10, 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_3:
                this.reachCount = 4;
                this.itemName = string.Format("合成{0}辆汽车", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "15";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(15);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 15, 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_4:
                this.reachCount = 1;
                this.itemName = string.Format("进入{0}次关卡模式", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "20";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(20);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 20, 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_5:
                this.reachCount = 2;
                this.itemName = string.Format("领取{0}次空投礼盒", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "30";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(30);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 30, 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_6:
                this.reachCount = 3;
                this.itemName = string.Format("观看{0}次视频广告", this.reachCount);
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "50";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(50);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 50, 0.5f, 0.7f);
                };
                break;
            case AchievementType.DAY_7:
                // The name is a fixed string, not formatted from reachCount. The target 6 equals
                // the number of cases DAY_1 through DAY_6.
                this.itemName = "完成全部每日任务";
                this.reachCount = 6;
                this.rewardType = AchievementRewardType.DIAMOUND;
                this.rewardCount = "50";
                this.rewardAction += delegate ()
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(50);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + 50, 0.5f, 0.7f);
                };
                break;
        }
    }

    /// <summary>
    /// Hidden in the Inspector. In this code it is set only by the constructor, and all storage
    /// keys depend on it.
    /// </summary>
    [HideInInspector]
    public AchievementType type;

    public int serLevel;

    public bool serIsComplete;

    public string itemName;

    public int reachCount;

    public AchievementRewardType rewardType;

    public string rewardCount;

    /// <summary>
    /// Rebuilt by UpdateState. It is null before the first call and for types without a case, so
    /// invoke it with a null check.
    /// </summary>
    public System.Action rewardAction;
}
