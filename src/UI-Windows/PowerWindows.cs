/*
 * Refills power, either for diamonds or after a rewarded ad, adding value points per use. Both
 * paths refuse when power is already at the default maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerWindows : WindowsBase
{
    protected override void Start()
    {
        base.Start();
        // Replaces the field's initial 100 with the configured cost; int.Parse throws if the entry
        // is not an integer.
        this.diamountCost = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.freePowerDiaCost));
        this.diamoundButton.GetComponentInChildren<Text>().text = this.diamountCost.ToString();
        this.diamoundButton.onClick.AddListener(delegate ()
        {
            if (Singleton<DiamoundController>.Instance.Dia >= this.diamountCost)
            {
                // The full check runs after the balance check and before any deduction, so a full
                // bar costs nothing. This button never hides the window.
                if (Singleton<PowerManager>.Instance.Power >= Singleton<GamePref>.Instance.defaultMaxPower)
                {
                    Singleton<OnShowMsg>.Instance.onShowMsg("体力已满", 0.5f, 0.7f);
                }
                else
                {
                    Singleton<DiamoundController>.Instance.OnDioChanged(-this.diamountCost);
                    Singleton<PowerManager>.Instance.OnPowerChanged(this.value);
                    Singleton<OnShowMsg>.Instance.onShowMsg("体力 +" + this.value, 0.5f, 0.7f);
                }
            }
            else
            {
                Singleton<OnShowMsg>.Instance.onShowMsg("钻石不足", 0.5f, 0.7f);
                this.windowsManager.GetWindow(WindowType.DIAMOUND).Show(null, 0.25f);
            }
        });
    }

    private void OnDisable()
    {
        // Stops any coroutines running on this component when the window is disabled.
        base.StopAllCoroutines();
    }

    public override void OnConfirm()
    {
        if (Singleton<PowerManager>.Instance.Power >= Singleton<GamePref>.Instance.defaultMaxPower)
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("体力已满", 0.5f, 0.7f);
        }
        else
        {
            Singleton<SDKManager>.Instance.OnRewardShow(delegate ()
            {
                Singleton<PowerManager>.Instance.OnPowerChanged(this.value);
                Singleton<OnShowMsg>.Instance.onShowMsg("体力 +" + this.value, 0.5f, 0.7f);
            });
        }
        // Hides in both branches, so with a full bar the message shows and the window still
        // closes.
        this.Hide(null, 0.25f);
    }

    public override void OnClose()
    {
        this.Hide(delegate ()
        {
            Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        }, 0.25f);
    }

    /// <summary>
    /// Points granted per refill by either path.
    /// </summary>
    public int value = 5;

    public int diamountCost = 100;

    public Button diamoundButton;
}
