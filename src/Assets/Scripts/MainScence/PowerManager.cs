/*
 * Shows power as current/max and refills it over time. A coroutine started in Start ticks once per
 * second and adds 1 power each time timeCount passes defaultTime, pausing while power is 10 or
 * more. Power reads and writes GamePref.power directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PowerManager : Singleton<PowerManager>
{
    public int defaultTime = 120;
    public Text text;
    private Button button;
    public int timeCount;
    public Text lastCount;

    public override void Awake()
    {
        base.Awake();
        // The first Button found among the children becomes the add-power button.
        button = GetComponentInChildren<Button>();
    }

    private void Start()
    {
        button.onClick.AddListener((() =>
        {
            OnClickAddPower();
        }));
        
        UpdatePowerText();

        StartCoroutine(onPowerCount());
    }

    public void OnPowerChanged(int value)
    {
        // No clamp is applied here.
        Power += value;
        
        UpdatePowerText();
    }
    
    private void UpdatePowerText()
    {
        text.text = Power + "/" + Singleton<GamePref>.Instance.defaultMaxPower;
    }

    public int Power
    {
        get { return Singleton<GamePref>.Instance.power;  }
        set{  Singleton<GamePref>.Instance.power = value; }
    }

    private void OnClickAddPower()
    {
        Singleton<WindowsManager>.Instance.Show(WindowType.POWER);
    }

    private IEnumerator onPowerCount()
    {
        if (Power >= 10)
        {
            lastCount.gameObject.SetActive(false);
        }
        
        //直接设置
        lastCount.text = ((defaultTime - timeCount) / 60).ToString("00") + ":" + ((defaultTime - timeCount) % 60).ToString("00");
        // timeCount goes back to 0 after each refill, so the loop never ends. With defaultTime
        // 120, one point takes 121 ticks, and the label starts at "02:00". While power is 10 or
        // more, timeCount keeps its value, so the countdown resumes where it stopped.
        while (timeCount <= defaultTime)
        {
            yield return new WaitForSeconds(1f);
            
            if (Power >= 10)
            {
                lastCount.gameObject.SetActive(false);
                continue;
            }

            lastCount.gameObject.SetActive(true);
            lastCount.text = ((defaultTime - timeCount) / 60).ToString("00") + ":" + ((defaultTime - timeCount) % 60).ToString("00");
            timeCount++;
            if (timeCount > defaultTime)
            {
                Singleton<PowerManager>.Instance.OnPowerChanged(1);
                timeCount = 0;
            }
            
        }

    }

}
