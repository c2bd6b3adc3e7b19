/*
 * Shows the diamond bonus for a car's level-up. The bonus is paid after the window hides, whether
 * the player confirms or closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraRewardWindows : WindowsBase
{
    public override void Init(CarItem item)
    {
        base.Init(item);
        this.item = item;
        this.text.text = "+" + item.carAttribute.levelUpReward + "钻石";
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
        // levelUpReward is stored as text; int.Parse throws a FormatException if it is not a whole
        // number.
        Singleton<DiamoundController>.Instance.OnDioChanged(int.Parse(this.item.carAttribute.levelUpReward));
        Singleton<OnShowMsg>.Instance.onShowMsg("钻石 +" + this.item.carAttribute.levelUpReward, 0.5f, 0.7f);
    }

    public Text text;

    private CarItem item;
}
