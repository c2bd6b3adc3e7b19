/*
 * Confirmation window for selling a car. Init takes the CarItem and shows its level sprite and
 * sale price, and both outcomes report back to the item through OnSaleCallBack. Confirm waits for
 * the hide animation, then tells the item the sale went through, adds the price as coins and shows
 * the amount; close tells it false.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卖车界面
/// </summary>
public class TrashWindows : WindowsBase
{
    /// <summary>
    /// 卖车界面等级对象
    /// </summary>
    public int id;
    /// <summary>
    /// 卖车界面价格对象
    /// </summary>
    public BigInteger value;
    /// <summary>
    /// 卖车的Image
    /// </summary>
    public Image onTrashCarImage;
    /// <summary>
    /// 收益Text
    /// </summary>
    public Text onTrashCarText;

    private CarItem item;

    public override void Init(CarItem item)
    {
        base.Init(item);
        this.item = item;
        id = item.curLevel;
        // Parsed as BigInteger so large prices fit; a malformed string throws.
        value = BigInteger.Parse(item.carAttribute.priceSaleCoin);
        onTrashCarImage.overrideSprite = CommonResources.LoadSprite(id.ToString("00"), CommonResources.PathCarL);
        onTrashCarText.text = CommonConvert.StringFormat(value);
    }
    public override void OnClose()
    {
        base.OnClose();
        // The item hears false right after the hide starts, not when the animation ends.
        item.OnSaleCallBack(false);
    }
    public override void OnConfirm()
    {
        Hide(CallBack);
    }

    private void CallBack()
    {
        item.OnSaleCallBack(true);
        Singleton<CoinController>.Instance.OnCoinChanged(value);
        Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(value), 0.5f, 0.7f);
    }
}
