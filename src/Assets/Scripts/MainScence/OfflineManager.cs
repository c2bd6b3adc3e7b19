/*
 * Pays out rewards for time spent away from the app. The time of leaving is saved when the app
 * loses focus and on destroy. On Start and when focus returns, SetReward measures the seconds
 * since then and saves the current time. It turns that span into coins shown in the offline
 * window, free cars in empty boxes, and power. The rates and limits come from ConfigMgr as integer
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class OfflineManager : MonoBehaviour
{
    private string lastTime
    {
        get
        {
            // With no saved value, the default is the current time, so a first launch measures
            // about zero seconds.
            return PlayerPrefs.GetString("OfflineManagerlastTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        set
        {
            PlayerPrefs.SetString("OfflineManagerlastTime", value);
        }
    }

    private void Start()
    {
        SetReward();
    }

    private void OnDestroy()
    {
        SetTime();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            SetReward();
        }
        else
        {
            SetTime();
        }
    }

    public void SetReward()
    {
        // While GamePref.guid is set, all rewards are skipped and the timestamp is left as it is.
        if (Singleton<GamePref>.Instance.guid)
        {
            return;
        }
        
        DateTime curTime = DateTime.Now;
        
        TimeSpan interval = curTime.Subtract(DateTime.Parse(lastTime));
        // The time is saved right away, so a second call soon after counts only the time since
        // this one.
        lastTime = curTime.ToString("yyyy-MM-dd HH:mm:ss");
        
        double second = interval.TotalSeconds;

        // Negative spans, such as after the clock is set back, become 0; the cast drops fractions,
        // so 125.7 s becomes 125.
        BigInteger count = (BigInteger) Math.Max(second, 0);

        int configTime = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.offlineCoinRewardTime));
        int configMinTime = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.offlineCoinMinTime));
        int configMaxTime = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.offlineCoinMaxTime));
        
        // Time away is capped at the maximum before integer division: 7200 s with a maximum of
        // 3600 and a unit of 60 gives 60 units. A unit of 0 throws DivideByZeroException.
        BigInteger time = BigInteger.Min(count, configMaxTime) / configTime;
        
        //当前关卡最大car的奖励时间
        BigInteger carUnitReward = Singleton<CarManager>.Instance.getUnitReward(false);
        
        // The minimum is checked against the uncapped seconds.
        if (time > 0 && carUnitReward > 0 && count >= configMinTime)
        {
            OfflineRewardWindows reward = 
                Singleton<WindowsManager>.Instance.getWindowByType<OfflineRewardWindows>(WindowType.OFFLINE);

            // If the window is already open, the new amount is added to its pending value instead
            // of replacing it.
            if (!reward.gameObject.activeInHierarchy)
            {
                reward.offlineValue = time * carUnitReward;
                reward.Init(reward.offlineValue);
                reward.Show();   
                
                print("金币收益======>>>" + 
                      "离线时间:" + second + "/" + 
                      "车单位收益:" + Singleton<CarManager>.Instance.getUnitReward(false) + "/" + 
                      "离线单位时间:" + time + "/" + 
                      "总收益:" + (reward.offlineValue.ToString()));
            }
            else
            {
                reward.offlineValue += time * carUnitReward;
                reward.Init(reward.offlineValue);
                reward.Show();   
                
                print("金币收益======>>>" + 
                      "离线时间:" + second + "/" + 
                      "车单位收益:" + Singleton<CarManager>.Instance.getUnitReward(false) + "/" + 
                      "离线单位时间:" + time + "/" + 
                      "总收益:" + (reward.offlineValue.ToString()));
            }
        }
        
        int configCarTime = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.offlineCarRewardTime));
        BigInteger carTime = count / configCarTime;
        
        //遍历emptyCarBox是否为0 ？ 创建；
        List<CarItem> carItems = Singleton<CarManager>.Instance.findEmptyCarBox();

        // At most 12 cars are made, one per empty box: 600 s at 60 s per car gives 10, but with 4
        // empty boxes only 4 are created.
        int tempTime = (int) (carTime >= 12 ? 12 : carTime);
        for (int i = 0; i < carItems.Count; i++)
        {
            if (tempTime <= 0)
            {
                break;
            }

            --tempTime;
            carItems[i].OnCreatItem(Singleton<CarManager>.Instance.maxCoinBuyId,true,false);
        }
        
        print(
            "车收益======>>>" + 
            "离线时间:" + second + "/" + 
            "离线单位时间:" + configCarTime + "/" + 
            "总收益:" + configCarTime);
        
        //挂载体力恢复
        int configPowerTime = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.offlinePowerRewardTime));
        BigInteger powerCount = count / configPowerTime;

        // Power units are capped at defaultMaxPower and then only fill power up to 10: power 7
        // with 5 units adds 3.
        powerCount = powerCount > Singleton<GamePref>.Instance.defaultMaxPower ? Singleton<GamePref>.Instance.defaultMaxPower : powerCount;

        if (Singleton<GamePref>.Instance.power < 10)
        {
            Singleton<PowerManager>.Instance.OnPowerChanged(Mathf.Min(10 - Singleton<GamePref>.Instance.power,(int)powerCount));
        }
        
        
        print("体力收益======>>>" + 
              "离线时间:" + second + "/" + 
              "离线单位时间:" + powerCount + "/" + 
              "总收益:" + (powerCount));
    }
    

    public void SetTime()
    {
        lastTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        print("当前退出时间 : " + lastTime);
    }
}
