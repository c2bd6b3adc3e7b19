/***
 * 
 *      Title：
 *        主题： 广告管理类
 *        Description：
 *                描述： 插屏, 全屏视频, 激励视频 (看完才有奖励)
 * 
 * *****/
using System;
using AdNetwork;

public class SDKManager : Singleton<SDKManager>
{
    #region 变量
    public string channel;//渠道
    #endregion
    #region 广告
    /// <summary>
    /// 请求广告
    /// </summary>
    public void RequestAds(AdType type, int id, Action onSuccess = null, Action onFail = null, Action onClose = null)
    {
        // Any AdType other than these two shows nothing.
        switch (type)
        {
            case AdType.ShowInterstitialAd:
                Ads.ShowInterstitial(id);
                break;
            case AdType.ShowFullScreenVideo:
                Ads.ShowFullScreenVideo(id);
                break;
        }
        // onSuccess and then onClose are invoked right after the show call returns, in that order,
        // whichever ad type was requested.
        if (onSuccess != null) onSuccess();
        if (onClose != null) onClose();
    }
    /// <summary>
    /// 激励视频: 看完后回调奖励
    /// </summary>
    public void OnRewardShow(Action callBack)
    {
        // Inside the callback handed to ShowRewardedVideo, the caller's reward runs first. After
        // it, the VIDEO achievement and the DAY_6 daily task are each reported once.
        Ads.ShowRewardedVideo(() =>
        {
            if (callBack != null) callBack();
            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.VIDEO);
            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_6);
        });
    }
    #endregion
}
