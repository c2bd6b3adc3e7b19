/*
 * One row of the car shop. Init binds a CarAttribute, SetValue fills the labels and works out
 * current prices, and UpdateValue picks which of four buy buttons is visible from the car id
 * relative to CarManager.maxId. Prices rise with the number of past purchases, counted per car id
 * in PlayerPrefs; each coin or diamond purchase raises its counter and recomputes prices. Every
 * buy path first checks CarManager for an empty box, and the new car is placed in one through
 * OnCreatItem.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    private CarAttribute item;
    [HideInInspector]public Image bg;
    public Text curLvlText;
    public Image carImage;
    public Text carName;
    public Button coinBuy;
    public Button diaBuy;
    public Button videoBuy;
    public Button cantBuy;
    [HideInInspector]public BigInteger coinCost;
    [HideInInspector]public int diamoundCost;

    /// <summary>
    /// Per-car count of coin purchases, kept in PlayerPrefs under "riseTimeCoin" plus the car id
    /// and defaulting to 0; it reads item.id, so it must not be used before Init.
    /// </summary>
    public int riseTimeCoin
    {
        get { return PlayerPrefs.GetInt("riseTimeCoin"+item.id, 0); }
        set { PlayerPrefs.SetInt("riseTimeCoin" + item.id, value); }
    }
    /// <summary>
    /// Same as riseTimeCoin, but counts diamond purchases.
    /// </summary>
    public int riseTimeDiamound
    {
        get { return PlayerPrefs.GetInt("riseTimeDiamound" + item.id, 0); }
        set { PlayerPrefs.SetInt("riseTimeDiamound" + item.id, value); }
    }

    public int maxId
    {
        get { return Singleton<CarManager>.Instance.maxId; }
    }

    void Awake()
    {
        bg = GetComponent<Image>();
        coinBuy.onClick.AddListener(()=>OnClickCoinBuy());
        diaBuy.onClick.AddListener(()=> OnClickDiaBuy());
        videoBuy.onClick.AddListener(()=>OnClickAdBuy());
        cantBuy.onClick.AddListener(()=>OnClickCantBuy());
    }

    public void Init(CarAttribute value)
    {
        item = value;
        SetValue();
        UpdateValue();
    }

    public void SetValue()
    {
        curLvlText.text = "lv." + item.id;
        carImage.overrideSprite = CommonResources.LoadSprite(item.resourceName,CommonResources.PathCarL);
        carName.text = item.carName;
        // The base price string is parsed as BigInteger so large prices fit, then CommonConvert
        // combines it with the purchase count and a 1.07 factor; a malformed string throws here.
        coinCost = CommonConvert.GetItemBuyCoin(BigInteger.Parse(item.priceBuyCoin), riseTimeCoin,1.07f);
        // Diamond price comes from the parsed base price, the diamond purchase count and the
        // per-car rise step.
        diamoundCost = CommonConvert.GetItemBuyDiamound(int.Parse(item.priceBuyDiamound),riseTimeDiamound, int.Parse(item.priceBuyDiamoundRise));
    }
    private void OnClickCoinBuy()
    {
        if (Singleton<CoinController>.Instance.Coin >= coinCost)
        {
            if (Singleton<CarManager>.Instance.isHasItemBox())
            {
                // The cost is passed negated so the call deducts it.
                Singleton<CoinController>.Instance.OnCoinChanged(-(coinCost));
                Singleton<OnShowMsg>.Instance.onShowMsg("购买成功", 0.5f, 0.7f);
                // The counter is raised before SetValue so the next shown price already counts
                // this purchase.
                riseTimeCoin++;
                Singleton<CarManager>.Instance.getEmptyCarBox().OnCreatItem(item.id);
                SetValue();
                UpdateValue();
                SoundMgr.Instance.OverridePlayOneShot(SoundType.BUTTON); Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.BUY);//成就
                Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_1);
            }
            else
            {
                Singleton<OnShowMsg>.Instance.onShowMsg("没有空位了", 0.5f, 0.7f);
            }
        }
        else
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("金币不足", 0.5f, 0.7f);
            // Opens the coin window so the player can get more coins.
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.COIN).Show();
        }
    }
    private void OnClickDiaBuy()
    {
        if (Singleton<DiamoundController>.Instance.Dia >= diamoundCost)
        {
            if (Singleton<CarManager>.Instance.isHasItemBox())
            {
                Singleton<DiamoundController>.Instance.OnDioChanged(-diamoundCost);
                Singleton<OnShowMsg>.Instance.onShowMsg("购买成功", 0.5f, 0.7f);
                riseTimeDiamound++;
                Singleton<CarManager>.Instance.getEmptyCarBox().OnCreatItem(item.id);
                SetValue();
                UpdateValue();
                SoundMgr.Instance.OverridePlayOneShot(SoundType.BUTTON); Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.BUY);//成就
                Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_1);
            }
            else
            {
                Singleton<OnShowMsg>.Instance.onShowMsg("没有空位了", 0.5f, 0.7f);
            }
        }
        else
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("钻石不足", 0.5f, 0.7f);
            Singleton<WindowsManager>.Instance.Show(WindowType.DIAMOUND);
        }
    }

    private void OnClickAdBuy()
    {
        // The box check happens before the ad; OnClickAdBuyCallBack doesn't check again and raises
        // no price counter.
        if (Singleton<CarManager>.Instance.isHasItemBox())
        {
            SDKManager.Instance.OnRewardShow(OnClickAdBuyCallBack);
        }
        else
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("没有空位了", 0.5f, 0.7f);
        }
    }
    private void OnClickAdBuyCallBack()
    {
        Singleton<OnShowMsg>.Instance.onShowMsg("购买成功", 0.5f, 0.7f);
        Singleton<CarManager>.Instance.getEmptyCarBox().OnCreatItem(item.id);
        SoundMgr.Instance.OverridePlayOneShot(SoundType.BUTTON); Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.BUY);//成就
        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_1);
    }

    private void OnClickCantBuy()
    {
        SoundMgr.Instance.OverridePlayOneShot(SoundType.BUTTON);
        Singleton<OnShowMsg>.Instance.onShowMsg("未达到购买等级", 0.5f, 0.7f);
    }

    /// <summary>
    /// Shows coinCost and diamoundCost as last computed, so SetValue must have run first.
    /// </summary>
    public void UpdateValue()
    {
        if(item.id==1)//1级车一直都可以金币购买
        {
            coinBuy.gameObject.SetActive(true);
            diaBuy.gameObject.SetActive(false);
            videoBuy.gameObject.SetActive(false);
            cantBuy.gameObject.SetActive(false);
        }
        else
        {
            // With maxId 10, cars 2 to 6 show coin buy, car 7 shows diamond buy, car 8 shows video
            // buy, and cars 9 and above show the locked button.
            coinBuy.gameObject.SetActive(item.id < maxId - 3);
            diaBuy.gameObject.SetActive(item.id == maxId - 3);
            videoBuy.gameObject.SetActive(item.id == maxId - 2);
            cantBuy.gameObject.SetActive(item.id > maxId - 2);
        }
        coinBuy.GetComponentInChildren<Text>(true).text = CommonConvert.StringFormat(coinCost);
        diaBuy.GetComponentInChildren<Text>(true).text = diamoundCost.ToString();
        // The locked label names the level two above this car's id; for example, car 9 reads
        // "lv.11".
        cantBuy.GetComponentInChildren<Text>(true).text = "lv."+(item.id + 2) + " 解锁";
        // Cars above maxId are drawn as black silhouettes.
        carImage.color = item.id > Singleton<CarManager>.Instance.maxId ? Color.black : Color.white;
    }
}
