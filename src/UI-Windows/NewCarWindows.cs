/*
 * Announces a newly reached car with its image, name and diamond bonus. Confirm and close both
 * hide the window, then pay the bonus and request an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewCarWindows : WindowsBase
{
    public override void Init(CarItem item)
    {
        this.item = item;
        // Sprite names are the level padded to two digits, so level 7 loads "07" from the
        // large-car path.
        this.onNewCarImage.overrideSprite = CommonResources.LoadSprite(item.curLevel.ToString("00"), CommonResources.PathCarL);
        this.onNewCarText.text = item.carAttribute.carName;
        this.onNewCarRewardText.text = string.Format("+ {0}", item.carAttribute.levelUpReward);
    }

    public override void OnConfirm()
    {
        this.Hide(this.CallBack, 0.25f);
    }

    public override void OnClose()
    {
        this.Hide(this.CallBack, 0.25f);
    }

    private void CallBack()
    {
        // Reads the item stored by Init. Init must run before either button is used, or item is
        // null.
        Singleton<DiamoundController>.Instance.OnDioChanged(int.Parse(this.item.carAttribute.levelUpReward));
        Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + this.item.carAttribute.levelUpReward, 0.5f, 0.7f);
        Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
    }

    public Image onNewCarImage;

    public Text onNewCarText;

    public Text onNewCarRewardText;

    private CarItem item;
}
