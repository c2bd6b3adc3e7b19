/*
 * Offers the coins earned while offline, paid as-is or tripled after a rewarded ad.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class OfflineRewardWindows : WindowsBase
{
    protected override void Start()
    {
        base.Start();
        // The x1 button shares OnClose, so both controls pay the base amount once the hide
        // finishes.
        this.x1Button.onClick.AddListener(this.OnClose);
    }

    public override void Init(BigInteger value)
    {
        base.Init(value);
        // A zero or negative value returns early, which leaves offlineValue and the text from any
        // earlier Init.
        if (value <= 0L)
        {
            return;
        }
        this.offlineValue = value;
        this.text.text = CommonConvert.StringFormat(this.offlineValue.ToString());
    }

    public override void OnConfirm()
    {
        // The window hides immediately; the tripled amount is paid only if the ad callback runs.
        Singleton<SDKManager>.Instance.OnRewardShow(this.CallBackX3);
        this.Hide(null, 0.25f);
    }

    public override void OnClose()
    {
        this.Hide(this.CallBackX1, 0.25f);
    }

    private void CallBackX3()
    {
        // For example, 1200 offline coins pay 3600.
        Singleton<CoinController>.Instance.OnCoinChanged(this.offlineValue * 3);
        Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat((this.offlineValue * 3).ToString()), 0.5f, 0.7f);
    }

    private void CallBackX1()
    {
        Singleton<CoinController>.Instance.OnCoinChanged(this.offlineValue);
        Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(this.offlineValue.ToString()), 0.5f, 0.7f);
    }

    public Text text;

    public BigInteger offlineValue;

    public Button x1Button;
}
