/*
 * Daily sign-in window backed by SignManager. The reward is the curValue of the SignItem for the
 * current sign day, paid as diamonds. Confirm plays a rewarded ad and doubles it, while closing
 * pays the single amount after the hide animation. GetReward disables both claim buttons on entry
 * and returns early once today is signed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignWindows : WindowsBase
{
    public SignManager signManager;
    public Button getButton;

    public SignItem[] signItems;

    /// <summary>
    /// When today is already signed, both claim buttons start out disabled.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // getButton claims the single reward.
        getButton.onClick.AddListener(() => GetReward() );
        if (signManager.isSign)
        {
            getButton.interactable = false;
            confirm.interactable = false;
        }
    }

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < signItems.Length; i++)
        {
            // Refreshes every day cell from SignManager's current day and signed flag before each
            // Show.
            signItems[i].UpdateState(signManager.curSignDay,signManager.isSign);
        }
    }
    public override void Show(System.Action CallBack = null, float delay = 0.25f)
    {
        Init();
        base.Show(CallBack, delay);
    }
    public override void OnConfirm()
    {
        GetReward(2);
    }

    public override void OnClose()
    {
        Hide(() =>
        {
            SDKManager.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
            GetReward(1);
        }
        );
    }

    private void GetReward(int mul=1)
    {
        confirm.interactable = false;
        getButton.interactable = false;
        if (signManager.isSign)
        {
            print("今日已签到");
            return;
        }
        else
        {
            if (mul == 2)
            {
                SDKManager.Instance.OnRewardShow(() =>
                {
                    // curSignDay is 1-based, so day 1 reads signItems[0]; here the value is read
                    // when the ad callback runs.
                    int value = signItems[signManager.curSignDay - 1].curValue * mul;
                    Singleton<DiamoundController>.Instance.OnDioChanged(value);
                    Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + value, 0.5f, 0.7f);
                    signManager.setSign();
                    for (int i = 0; i < signItems.Length; i++)
                    {
                        signItems[i].UpdateState(signManager.curSignDay, signManager.isSign);
                    }
                });
            }
            else
            {
                int value = signItems[signManager.curSignDay - 1].curValue;
                Singleton<DiamoundController>.Instance.OnDioChanged(value);
                Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + value, 0.5f, 0.7f);
                signManager.setSign();
                for (int i = 0; i < signItems.Length; i++)
                {
                    signItems[i].UpdateState(signManager.curSignDay, signManager.isSign);
                }
            }
        }

        // Reached only when today wasn't signed yet, since the signed case returns above.
        Hide();
    }
}
