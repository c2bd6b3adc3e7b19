/*
 * Offers a coin reward for watching a rewarded ad, recomputed on every Show. Closing instead hides
 * the window and then requests an interstitial ad.
 */
using System;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class CoinWindows : WindowsBase
{
    public override void Init()
    {
        base.Init();
        // The reward is the larger of two values: 100 times the unit reward, or twice the price of
        // the car at maxCoinBuyId. For example, unit reward 50 and price 3000 compare 5000 with
        // 6000, so the reward is 6000.
        BigInteger incomeReward = Singleton<CarManager>.Instance.getUnitReward(true) * 100;
        BigInteger priceReward = Singleton<CarManager>.Instance.getBuyPriceById(Singleton<CarManager>.Instance.maxCoinBuyId) * 2;
        this.reward = ((incomeReward > priceReward) ? incomeReward : priceReward);
        this.text.text = "+" + CommonConvert.StringFormat(this.reward);
    }

    public override void Show(Action CallBack = null, float delay = 0.25f)
    {
        this.Init();
        base.Show(CallBack, delay);
    }

    public override void OnConfirm()
    {
        Singleton<SDKManager>.Instance.OnRewardShow(delegate ()
        {
            // Coins are added only inside the ad callback, after the hide animation completes.
            this.Hide(delegate ()
            {
                Singleton<CoinController>.Instance.OnCoinChanged(this.reward);
                Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(this.reward), 0.5f, 0.7f);
            }, 0.25f);
        });
    }

    public override void OnClose()
    {
        this.Hide(delegate ()
        {
            Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        }, 0.25f);
    }

    public Text text;

    private BigInteger reward;
}
