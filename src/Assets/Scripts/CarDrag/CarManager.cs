/*
 * Keeps the board of car slots and the saved state behind it. Each child of this object is one
 * CarItem, and its 1-based position is its id. Slot level and gift-box flag are stored in
 * PlayerPrefs under keys built from that id. The same applies to the highest level reached and the
 * speed multiplier. Slots read and write that state through the helpers here. Other scripts query
 * this class for empty or matching slots, per-second income and the buy price of a car level.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Numerics;

public class CarManager : Singleton<CarManager>
{
    public List<CarItem>         carItems;

    public List<CarAttribute>    carAttributes;

    public OnCombine             onCombineSpark;

    private SpeedRiseWindows     speedRiseWindow;

    /// <summary>
    /// Highest car level unlocked so far; defaults to 1 when nothing is saved. It is raised by
    /// CarItem when a merge produces a new top level.
    /// </summary>
    public int                   maxId
    {
        get
        {
            return PlayerPrefs.GetInt("maxItemId", 1);
        }
        set
        {
            PlayerPrefs.SetInt("maxItemId",value);
        }
    }

    /// <summary>
    /// Trails maxId and never drops below 1: maxId 6 gives 2, maxId 3 gives max(-1, 1) = 1. CarItem
    /// uses it as the level from which trashing a car needs a confirmation window.
    /// </summary>
    public int                   maxCoinBuyId => Mathf.Max(maxId - 4, 1);

    public int                   maxDiaBuyId => Mathf.Max(maxId - 3, 1);

    public int                   curSpeed
    {
        get
        {
            return PlayerPrefs.GetInt("curSpeed",1);
        }
        set
        {
            PlayerPrefs.SetInt("curSpeed",value);
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Attribute list index i holds car level i + 1, which getCarAttribute relies on.
        carAttributes = Singleton<ConfigMgr>.Instance.carAttributes;
    }

    void Start()
    {
        // Init runs before the speed window coroutine starts, so carItems is filled by the time it
        // runs.
        Init();

        speedRiseWindow = Singleton<WindowsManager>.Instance.getWindowByType<SpeedRiseWindows>(WindowType.SPEED_RISE);

        onCombineSpark = Resources.Load<OnCombine>("onCombineSpark");

        StartCoroutine(speedRiseWindow.UpdateSpeedTimes());
    }

    private void Init()
    {
        // Reused on a second Init: clearing keeps one entry per child instead of appending
        // duplicates.
        if (carItems == null)
        {
            carItems = new List<CarItem>();
        }
        else
        {
            carItems.Clear();
        }

        for(int i = 0; i < transform.childCount; i++)
        {
            var temp = transform.GetChild(i).GetComponent<CarItem>();

            // In guide mode the first slot is forced to an opened level-1 car and that state is
            // saved, whatever was stored before.
            if(Singleton<GamePref>.Instance.guid && i == 0)
            {
                temp.Init(i + 1, 1, false);

                setItemIsBox(i + 1, false);

                setItemLevel(i + 1, 1);
            }
            else
            {
                temp.Init(i + 1, getItemLevel(i + 1), getItemIsBox(i + 1));
            }

            carItems.Add(temp);
        }
    }
    
    #region  相关接口

    /// <summary>
    /// Expects a level of at least 1; level 1 reads index 0. Callers skip empty slots (level 0)
    /// first.
    /// </summary>
    public CarAttribute getCarAttribute(int id)
    {
        return carAttributes[id - 1];
    }

    public CarItem getCarItem(int id)
    {
        return carItems[id - 1];
    }

    /// <summary>
    /// 是否存在空牌位
    /// </summary>
    public bool isHasItemBox()
    {
        bool hasBox = false;

        for (int i = 0; i < carItems.Count; i++)
        {
            var temp = carItems[i];

            // A slot counts as empty only by level; a gift box holding a level above 0 is not
            // empty here.
            if(temp.curLevel <= 0)
            {
                hasBox = true;
                break;
            }
        }

        return hasBox;
    }

    /// <summary>
    /// 找到一个空牌位
    /// </summary>
    public CarItem getEmptyCarBox()
    {   
        for (int i = 0; i < carItems.Count; i++)
        {
            var temp = carItems[i];

            if(temp.curLevel <= 0)
            {
                return temp;
            }
        }

        // Null when every slot holds a car or a box.
        return null;
    }

    /// <summary>
    /// 找到所有空牌位
    /// </summary>
    public List<CarItem> findEmptyCarBox()
    {
        List<CarItem> list = new List<CarItem>();

        for(int i = 0; i < carItems.Count; i++)
        {
            var temp = carItems[i];

            if(temp.curLevel <= 0)
            {
                list.Add(carItems[i]);
            }
        }

        return list;
    }

    /// <summary>
    /// 找到相同等级的牌位
    /// </summary>
    public List<CarItem> findSameLevelCarItems(CarItem item)
    {
        List<CarItem> list = new List<CarItem>();

        for(int i = 0; i < carItems.Count; i++)
        {
            // Compares by id so the dragged slot itself is left out; gift boxes of the same level
            // are included and callers filter them.
            if(carItems[i].curLevel == item.curLevel && carItems[i].id != item.id)
            {
                list.Add(carItems[i]);
            }
        }
        return list;
    }

    public int getItemLevel(int id)
    {
        // Unsaved slots read as level 0, which the rest of the code treats as empty.
        return PlayerPrefs.GetInt("carItemLv" + id, 0);
    }

    public void setItemLevel(int id,int value)
    {
        PlayerPrefs.SetInt("carItemLv" + id, value);
    }

    public bool getItemIsBox(int id)
    {
       // Stored as 1 for a box and 0 otherwise; a missing key reads as not a box.
       return PlayerPrefs.GetInt("carItemBox" + id, 0) == 1 ? true : false;
    }

    public void setItemIsBox(int id,bool value)
    {
        PlayerPrefs.SetInt("carItemBox" + id, value == true ? 1 : 0);
    }  

    #endregion

    #region 自动产币的接口

    /// <summary>
    /// 获取单位时间产生的金币（饼）
    /// </summary>
    public BigInteger getUnitReward(bool bySpeed = false)
    {
        BigInteger totalReward = 0;

        for (int i = 0; i < carItems.Count; i++)
        {
            var id    = carItems[i].curLevel;

            var isBox = carItems[i].isBox;

            // Empty slots and unopened boxes earn nothing.
            if (id <= 0 || isBox) continue;

            // Rewards are decimal strings parsed as BigInteger so totals can exceed long; e.g.
            // cars paying "10" and "25" sum to 35.
            totalReward += BigInteger.Parse(getCarAttribute(id).unitRewardCount);
        }

        // With curSpeed 2, the 35 above becomes 70.
        if (bySpeed)  return totalReward * curSpeed;

        return totalReward;
    }

    #endregion

    #region 抽奖牌购买的接口

    public BigInteger getBuyPriceById(int id)
    {
        CarAttribute temp    = getCarAttribute(id);
        int          riseTime = PlayerPrefs.GetInt("riseTimeCoin" + id, 0);

        // Turns the rise factor string into whole percent above 100: "1.15" becomes round(115) -
        // 100 = 15. InvariantCulture keeps the dot as the decimal separator on any device locale.
        int          p_t      = (int)Mathf.Round(float.Parse(temp.priceBuyCoinRise, System.Globalization.CultureInfo.InvariantCulture)*100) - 100;//递增
        BigInteger   p        = BigInteger.Parse(temp.priceBuyCoin);         //原本(1)
        
        // Linear growth per purchase count, divided last so BigInteger keeps precision: with 15
        // and riseTime 2, the price is p * 130 / 100.
        return      p * (100 + p_t * riseTime) / 100; 
    }

    #endregion 

}
