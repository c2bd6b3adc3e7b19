/*
 * Speed-boost window. A rewarded ad in OnConfirm sets CarManager.curSpeed to 2 when it is 1 and
 * adds 200 seconds to a remaining-time counter stored as a string in PlayerPrefs. Once started,
 * the UpdateSpeedTimes coroutine counts that down once per second while speed isn't 1 and sets
 * speed back to 1 at zero. Each speed change re-inits every car so its reward interval follows the
 * speed. nextRewardText shows getUnitReward() doubled, and curRewardText shows
 * getUnitReward(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加速上升界面
/// </summary>
public class SpeedRiseWindows : WindowsBase
{
    /// <summary>
    /// 当前车收益
    /// </summary>
    public Text curRewardText;
    /// <summary>
    /// 上升的车的收益
    /// </summary>
    public Text nextRewardText;
    /// <summary>
    /// 上升倒计时
    /// </summary>
    public Text lastTimeText;
    Animator getSpeedAnimator;

    /// <summary>
    /// Defaults to "0"; lastSeconds parses it on every read, so a non-numeric stored value throws.
    /// </summary>
    public string lastTime
    {
        get { return PlayerPrefs.GetString("SpeedRiseLastTime", "0"); }
        set { PlayerPrefs.SetString("SpeedRiseLastTime", value); }
    }

    int lastSeconds
    {
        get { return int.Parse(lastTime); }
        set { lastTime = value.ToString(); }
    }

    private void InitAnimator()
    {
        if (Singleton<CarManager>.Instance.curSpeed == 2)
        {
            getSpeedAnimator.Play("onSpeedRise", 0);
        }
    }
    /// <summary>
    /// Also fetches the Animator, which InitAnimator and OnConfirm play on, so this has to run
    /// first; Init keeps that order.
    /// </summary>
    private void InitValue()
    {
        getSpeedAnimator = GetComponent<Animator>();
        var curReward = Singleton<CarManager>.Instance.getUnitReward();
        nextRewardText.text = CommonConvert.StringFormat(curReward * 2);
        curRewardText.text = CommonConvert.StringFormat(Singleton<CarManager>.Instance.getUnitReward(true));
    }

    private void UpdateTime()
    {
        if (lastSeconds <= 0)
        {
            lastTimeText.text = "持续时间: 00:00";
        }
        else
        {
            // Shows the seconds as mm:ss; for example, 250 seconds displays "04:10".
            lastTimeText.text = "持续时间: " + (lastSeconds / 60).ToString("00") + ":" + (lastSeconds % 60).ToString("00");
        }
    }

    /// <summary>
    /// 车重新设置状态,收益间隔跟随速度
    /// </summary>
    private void UpdateCarsSpeed()
    {
        // Re-inits each car with its own id, level and box flag so it picks up the current speed.
        foreach (var item in Singleton<CarManager>.Instance.carItems)
        {
            item.Init(item.id, item.curLevel, item.isBox);
        }
    }

    public IEnumerator UpdateSpeedTimes()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // At zero it sets speed back to 1, re-inits cars and shows 00:00, after which this
            // check stops any further countdown.
            if (Singleton<CarManager>.Instance.curSpeed != 1)//加速的时候扣除时间
            {
                if (lastSeconds > 0)
                {
                    lastSeconds--;
                    UpdateTime();
                }
                else
                {
                    Singleton<CarManager>.Instance.curSpeed = 1;
                    UpdateCarsSpeed();
                    UpdateTime();
                }
            }
        }
    }

    public override void Init()
    {
        base.Init();
        InitValue();
        InitAnimator();
        UpdateTime();
    }

    public override void OnConfirm()
    {
        SDKManager.Instance.OnRewardShow(() =>
        {
            if (Singleton<CarManager>.Instance.curSpeed == 1)
            {
                Singleton<CarManager>.Instance.curSpeed = 2;
                UpdateCarsSpeed();
                // Starting a boost also starts the animation and refreshes the reward labels.
                lastSeconds += 200;
                getSpeedAnimator.Play("onSpeedRise",0);
                InitValue();
            }
            else
            {
                // Time stacks: a new ad while boosted adds another 200 seconds without changing
                // speed.
                lastSeconds += 200;
                InitValue();
            }
        }
        );
    }

    public override void OnClose()
    {
        Hide(()=> {
            SDKManager.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        }
        ); 
    }
}
