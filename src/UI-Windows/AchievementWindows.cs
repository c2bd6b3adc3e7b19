/*
 * Tabbed window that switches between a daily-task panel and an achievement panel. On each Show it
 * refreshes every item's derived state, so the lists match the current stored levels. Closing
 * hides the window and, once the hide finishes, requests a full-screen video ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementWindows : WindowsBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        // The window opens on the daily tab. Index 0 of each sprite array marks the active tab and
        // index 1 the inactive one, so both arrays need at least two sprites.
        this.contentDay.gameObject.SetActive(true);
        this.contentAchi.gameObject.SetActive(false);
        this.dayButton.GetComponent<Image>().overrideSprite = this.daySelected[0];
        this.achiButton.GetComponent<Image>().overrideSprite = this.achiSelected[1];
        this.close.onClick.AddListener(delegate ()
        {
            base.Hide(delegate ()
            {
                Singleton<SDKManager>.Instance.RequestAds(AdType.ShowFullScreenVideo, 1001);
            }, 0.25f);
        });
        // The two tab handlers mirror each other. Each one toggles which content panel is active
        // and swaps the sprite index on both buttons.
        this.dayButton.onClick.AddListener(delegate ()
        {
            this.contentDay.gameObject.SetActive(true);
            this.contentAchi.gameObject.SetActive(false);
            this.dayButton.GetComponent<Image>().overrideSprite = this.daySelected[0];
            this.achiButton.GetComponent<Image>().overrideSprite = this.achiSelected[1];
        });
        this.achiButton.onClick.AddListener(delegate ()
        {
            this.contentDay.gameObject.SetActive(false);
            this.contentAchi.gameObject.SetActive(true);
            this.dayButton.GetComponent<Image>().overrideSprite = this.daySelected[1];
            this.achiButton.GetComponent<Image>().overrideSprite = this.achiSelected[0];
        });
    }

    public override void Show(Action CallBack = null, float delay = 0.25f)
    {
        // UpdateState runs before base.Show, so names, targets and reward delegates are current
        // when the panels display.
        for (int i = 0; i < Singleton<AchievementEvent>.Instance.achievementDatas.Length; i++)
        {
            Singleton<AchievementEvent>.Instance.achievementDatas[i].UpdateState();
        }
        for (int j = 0; j < Singleton<AchievementEvent>.Instance.achievementDatasDay.Length; j++)
        {
            Singleton<AchievementEvent>.Instance.achievementDatasDay[j].UpdateState();
        }
        base.Show(CallBack, delay);
    }

    public Transform contentDay;

    public Transform contentAchi;

    public Button dayButton;

    public Button achiButton;

    public Sprite[] daySelected;

    public Sprite[] achiSelected;
}
