/*
 * Trades diamonds for coins at three fixed price tiers. Init recomputes the three coin amounts
 * from the current unit reward on every Show. Each tier's button handler checks the diamond
 * balance, deducts the cost and adds the coins. The window stays open after a purchase, so several
 * purchases can be made in a row.
 */
using System;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeWindows : WindowsBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        // Routed through OnClose, so closing also requests an interstitial ad after the hide.
        this.close.onClick.AddListener(delegate ()
        {
            this.OnClose();
        });
        this.exchange4h.onClick.AddListener(this.get4h);
        this.exchange1d.onClick.AddListener(this.get1d);
        this.exchange2d.onClick.AddListener(this.get2d);
    }

    public override void Init()
    {
        base.Init();
        // Each amount is the unit reward times a multiplier times 3600, then integer-divided by 5.
        // For example, unit reward 10 gives 10*3600/5 = 7200 here, 14400 for the next tier and
        // 28800 for the last.
        this.reward4h = Singleton<CarManager>.Instance.getUnitReward(false) * 1L * 60L * 60L / 5L;
        this.reward1d = Singleton<CarManager>.Instance.getUnitReward(false) * 2L * 60L * 60L / 5L;
        this.reward2d = Singleton<CarManager>.Instance.getUnitReward(false) * 4L * 60L * 60L / 5L;
        this.exchange4hText.text = CommonConvert.StringFormat(this.reward4h);
        this.exchange1dText.text = CommonConvert.StringFormat(this.reward1d);
        this.exchange2dText.text = CommonConvert.StringFormat(this.reward2d);
    }

    public override void Show(Action CallBack = null, float delay = 0.25f)
    {
        this.Init();
        base.Show(CallBack, delay);
    }

    public override void OnClose()
    {
        this.Hide(delegate ()
        {
            Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        }, 0.25f);
    }

    private void get4h()
    {
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.BUTTON);
        // With too few diamonds it returns before any deduction and opens the diamond window.
        if (Singleton<DiamoundController>.Instance.Dia < this.cost4h)
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("钻石不足", 0.5f, 0.7f);
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.DIAMOUND).Show(null, 0.25f);
            return;
        }
        // The coin amount is the one computed at the last Init; it is not recomputed at purchase
        // time.
        Singleton<DiamoundController>.Instance.OnDioChanged(-this.cost4h);
        Singleton<CoinController>.Instance.OnCoinChanged(this.reward4h);
        Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(this.reward4h), 0.5f, 0.7f);
    }

    /// <summary>
    /// Same flow as get4h, using the second tier's cost and reward.
    /// </summary>
    private void get1d()
    {
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.BUTTON);
        if (Singleton<DiamoundController>.Instance.Dia < this.cost1d)
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("钻石不足", 0.5f, 0.7f);
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.DIAMOUND).Show(null, 0.25f);
            return;
        }
        Singleton<DiamoundController>.Instance.OnDioChanged(-this.cost1d);
        Singleton<CoinController>.Instance.OnCoinChanged(this.reward1d);
        Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(this.reward1d), 0.5f, 0.7f);
    }

    /// <summary>
    /// Same flow as get4h, using the third tier's cost and reward.
    /// </summary>
    private void get2d()
    {
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.BUTTON);
        if (Singleton<DiamoundController>.Instance.Dia < this.cost2d)
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("钻石不足", 0.5f, 0.7f);
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.DIAMOUND).Show(null, 0.25f);
            return;
        }
        Singleton<DiamoundController>.Instance.OnDioChanged(-this.cost2d);
        Singleton<CoinController>.Instance.OnCoinChanged(this.reward2d);
        Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(this.reward2d), 0.5f, 0.7f);
    }

    /// <summary>
    /// Diamond prices for the three tiers. They are fixed in code rather than read from config.
    /// </summary>
    private int cost4h = 400;

    private int cost1d = 750;

    private int cost2d = 1400;

    public Button exchange4h;

    public Button exchange1d;

    public Button exchange2d;

    public Text exchange4hText;

    public Text exchange1dText;

    public Text exchange2dText;

    private BigInteger reward4h;

    private BigInteger reward1d;

    private BigInteger reward2d;
}
