/*
 * Singleton that keeps achievement progress counters in PlayerPrefs and sets the completion flags
 * on the rows in its two inspector arrays: achievementDatas for standing achievements and
 * achievementDatasDay for daily tasks. OnEventReport adds to the matching counter. Rows call the
 * Check methods and read the counts from their UpdateState. When the stored date string differs
 * from today's, Awake clears the claimed flag and the counter of every daily row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementEvent : Singleton<AchievementEvent>
{
    public AchievementData[] achievementDatas;
    public AchievementData[] achievementDatasDay;

    public override void Awake()
    {
        DontDes = false;
        
        base.Awake();
        InitTime();
    }

    public string lastDayTime
    {
        get
        {
            return PlayerPrefs.GetString("AchievementEventTimeKey","");
        }
        set
        {
            PlayerPrefs.SetString("AchievementEventTimeKey",value);
        }
    }

    public string curDayTime
    {
        get
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
    }

    private void InitTime()
    {
        // The comparison is on the local date string, so the reset happens at local midnight; the
        // empty value stored before any first launch also triggers it.
        if (lastDayTime != curDayTime)
        {
            for (int i = 0; i < achievementDatasDay.Length; i++)
            {
                AchievementType type = achievementDatasDay[i].type;
                
                achievementDatasDay[i].item.resetClaimed(type,false);
                //重置
                ResetDataDay(type);
            }

            lastDayTime = curDayTime;
        }
    }


    /// <summary>
    /// 检查完成
    /// </summary>
    /// <param name="type"></param>
    public void CheckCurComplete(AchievementType type)
    {
        // The array is indexed by the enum's offset from BUY, so achievementDatas must list rows
        // in enum order starting at BUY; a type outside that range throws
        // IndexOutOfRangeException.
        AchievementData data = achievementDatas[type - AchievementType.BUY];
        
        int reachCount = data.item.reachCount;
        
        // The flag is set both ways, so a counter below target clears an earlier completion.
        if (GetCurCount(type) >= reachCount)
        {
            data.item.isComplete = true;
        }
        else
        {
            data.item.isComplete = false;
        }

    }

    /// <summary>
    /// 获取当前类型次数
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetCurCount(AchievementType type)
    {
        // The key is the prefix plus the enum name, e.g. "AchievementEventBUY"; a missing key
        // reads as 0.
        return PlayerPrefs.GetInt("AchievementEvent" + type,0);
    }

    /// <summary>
    /// 添加次数
    /// </summary>
    /// <param name="type"></param>
    private void SetCurCount(AchievementType type, int value = 1)
    {
        // This reads, adds and writes back, so value is a change and may be negative.
        PlayerPrefs.SetInt("AchievementEvent" + type,GetCurCount(type) + value);
    }

    /// <summary>
    /// This counts the isComplete flags as the Check methods last set them; nothing is recomputed
    /// here, and a complete DAY_7 row counts itself.
    /// </summary>
    public int getCurCompleteCount()
    {
        int value = 0;
        for (int i = 0; i < achievementDatasDay.Length; i++)
        {
            if (achievementDatasDay[i].item.isComplete)
            {
                value++;
            }
        }

        return value;
    }

    /// <summary>
    /// 检查完成
    /// </summary>
    /// <param name="type"></param>
    public void CheckCurCompleteDay(AchievementType type)
    {
        // This uses the same offset indexing as CheckCurComplete, starting at DAY_1 in
        // achievementDatasDay.
        AchievementData data = achievementDatasDay[type - AchievementType.DAY_1];

        if (type == AchievementType.DAY_7)
        {
            //特殊处理
            int reachCount = data.item.reachCount;
        
            // DAY_7 completes when enough daily rows are complete; reachCount 6 needs six flagged
            // rows.
            if (getCurCompleteCount() >= reachCount)
            {
                data.item.isComplete = true;
            }
            else
            {
                data.item.isComplete = false;
            }
        }
        else
        {
            int reachCount = data.item.reachCount;
        
            if (GetCurCountDay(type) >= reachCount)
            {
                data.item.isComplete = true;
            }
            else
            {
                data.item.isComplete = false;
            }
        }
    }

    /// <summary>
    /// 获取当前类型次数
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetCurCountDay(AchievementType type)
    {
        return PlayerPrefs.GetInt("AchievementEventDay" + type,0);
    }

    /// <summary>
    /// 添加次数
    /// </summary>
    /// <param name="type"></param>
    public void SetCurCountDay(AchievementType type, int value = 1)
    {
        PlayerPrefs.SetInt("AchievementEventDay" + type,GetCurCountDay(type) + value);
    }
    
    /// <summary>
    /// 重置
    /// </summary>
    /// <param name="type"></param>
    public void ResetDataDay(AchievementType type)
    {
        // Deleting the key makes GetCurCountDay return 0 again.
        PlayerPrefs.DeleteKey("AchievementEventDay" + type);
    }

    public void OnEventReport(AchievementType type, int value = 1)
    {
        if (type.ToString().Contains("DAY"))
        {
            SetCurCountDay(type,value);
        }
        else
        {
            SetCurCount(type,value);
        }
    }
}
