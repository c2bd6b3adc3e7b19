/*
 * Grants a configured number of diamonds after a rewarded ad. The amount is read once in Start,
 * and int.Parse throws if the config entry is not an integer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamoundWindows : WindowsBase
{
    protected override void Start()
    {
        base.Start();
        this.value = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.freeDiaReward));
        this.text.text = "+" + this.value.ToString() + "钻石";
    }

    public override void OnConfirm()
    {
        // The ad callback hides the window first; the diamonds are added only in the hide's
        // completion callback.
        Singleton<SDKManager>.Instance.OnRewardShow(this.CallBackHide);
    }

    public override void OnClose()
    {
        this.Hide(delegate ()
        {
            Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        }, 0.25f);
    }

    private void CallBackHide()
    {
        this.Hide(this.CallBackAd, 0.25f);
    }

    private void CallBackAd()
    {
        Singleton<DiamoundController>.Instance.OnDioChanged(this.value);
        Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + this.value, 0.5f, 0.7f);
    }

    private int value;

    public Text text;
}
