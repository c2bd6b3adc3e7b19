/*
 * Offers a randomly rolled batch of cars, claimed either for diamonds or by watching a rewarded
 * ad. Init rolls the batch each time the window is set up. Both claim paths report progress on
 * AIRDROP and DAY_5, queue the cars on the main scene and notify an AirDrop object if the scene
 * has one.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirDropWindows : WindowsBase
{
    /// <summary>
    /// Mirrors CarManager.maxDiaBuyId. It is the base for the rolled car level and the level text.
    /// </summary>
    private int level
    {
        get
        {
            return Singleton<CarManager>.Instance.maxDiaBuyId;
        }
    }

    protected override void Start()
    {
        base.Start();
        this.diamoundCost = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData(ConfigKey.airDropDiaCost));
        this.diamoundButton.GetComponentInChildren<Text>().text = this.diamoundCost.ToString();
        this.diamoundButton.onClick.AddListener(delegate ()
        {
            // The window hides after either branch, so a short balance opens the diamond window
            // and also closes this one.
            if (Singleton<DiamoundController>.Instance.Dia >= this.diamoundCost)
            {
                Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.AIRDROP, 1);
                Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_5, 1);
                Singleton<DiamoundController>.Instance.OnDioChanged(-this.diamoundCost);
                Singleton<MainScence>.Instance.addCurItemQueue(this.ranlevel, this.rewardCount);
                if (UnityEngine.Object.FindObjectOfType<AirDrop>())
                {
                    UnityEngine.Object.FindObjectOfType<AirDrop>().OnGetCallBack();
                }
            }
            else
            {
                Singleton<OnShowMsg>.Instance.onShowMsg("钻石不足", 0.5f, 0.7f);
                this.windowsManager.GetWindow(WindowType.DIAMOUND).Show(null, 0.25f);
            }
            this.Hide(null, 0.25f);
        });
    }

    public override void Init()
    {
        base.Init();
        // Random.Range with int arguments excludes the upper bound, so pick is 1, 2 or 3.
        int pick = UnityEngine.Random.Range(1, 4);
        if (pick == 1)
        {
            this.rewardCount = 2;
            this.ranlevel = this.level;
        }
        else if (pick == 2)
        {
            this.rewardCount = 4;
            this.ranlevel = this.level;
        }
        else if (pick == 3)
        {
            this.rewardCount = 6;
            // The largest batch is one level lower, with a floor of 1: level 5 gives 4, and level
            // 1 stays 1.
            this.ranlevel = ((this.level - 1 > 0) ? (this.level - 1) : 1);
        }
        this.image.overrideSprite = CommonResources.LoadSprite(this.ranlevel.ToString("00"), CommonResources.PathCarL);
        this.count.text = "x " + this.rewardCount;
        this.levelText.text = this.level.ToString();
        // Reset here, so OnClose counts closes since the most recent setup.
        this.closeCount = 0;
    }

    public override void OnConfirm()
    {
        // Rewards are granted only inside the ad callback; the window hides right away without
        // waiting for it.
        Singleton<SDKManager>.Instance.OnRewardShow(delegate ()
        {
            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.AIRDROP, 1);
            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_5, 1);
            Singleton<MainScence>.Instance.addCurItemQueue(this.ranlevel, this.rewardCount);
            if (UnityEngine.Object.FindObjectOfType<AirDrop>())
            {
                UnityEngine.Object.FindObjectOfType<AirDrop>().OnGetCallBack();
            }
        });
        this.Hide(null, 0.25f);
    }

    public override void OnClose()
    {
        // The AirDrop object is notified only on exactly the second close since the last Init.
        this.closeCount++;
        if (this.closeCount == 2 && UnityEngine.Object.FindObjectOfType<AirDrop>())
        {
            UnityEngine.Object.FindObjectOfType<AirDrop>().OnGetCallBack();
        }
        base.OnClose();
        Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
    }

    public Image image;

    public Text count;

    public Text levelText;

    private int rewardCount;

    private int closeCount;

    private int ranlevel = 1;

    public Button diamoundButton;

    public int diamoundCost;
}
