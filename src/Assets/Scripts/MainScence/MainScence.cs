/*
 * Runs the main menu. Start binds each button to a window, the buy action or a game start, then
 * fills the top buy button, the selected car icon and the pending car queue. Each frame, Update
 * runs three timers that pause while GamePref.guid is set: a free car spawn, an airdrop that
 * appears and later expires, and a queue of car levels placed into empty boxes. The selected car,
 * the purchase count per car and the queue are kept in PlayerPrefs. onGameStart spends one power
 * to enter the game scene, and Show/Hide fade the CanvasGroup and set gameStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//主页界面
public class MainScence : Singleton<MainScence>
{
    /// <summary>
    /// The start buttons set this just before calling onGameStart.
    /// </summary>
    [HideInInspector]
    public GameMode gameMode;
    
    [Header("按钮")]
    //加速按钮
    public Button openSpeed;
    //购买道具
    public Button openShop;
    //回收站
    public Transform onTrash;
    //设置按钮
    public Button setting;
    //成就按钮
    public Button archivement;
    //排行按钮
    public Button ranking;
    //签到按钮
    public Button sign;
    //兑换
    public Button exchange;
    //开始游戏按钮
    public Button startLevel;
    public Button startEndless;
    
    [Space(10f)]
    [Header("主界面购买按钮")]
    //最上方生成按钮
    public Button buyCar;
    //最上方生成车
    public Image mainCar;
    //最上方文字
    public Text mainPrice;
    //花费
    public BigInteger cost;
    /// <summary>
    /// This is the car the buy button offers; BuyItems spawns this id at the price in cost, and
    /// UpdateMainBuyButton replaces both together.
    /// </summary>
    private CarAttribute carAttribute;
    
    [Space(10f)]
    [Header("当前选择的车")]
    public Button selectCar;
    /// <summary>
    /// Seconds counted toward the next free car; it goes back to 0 each time it reaches
    /// defaultCreatCar.
    /// </summary>
    public float curCreatCar = 0f;
    [Space(10f)]
    [Header("默认生成车辆")]
    //默认生成车间隔
    public float defaultCreatCar = 10f;
    public float defaultCreatAirDrop = 20f;
    public float defaultDesAirDrop = 30f;

    [Space(10f)]
    //空投
    [Header("空投")]
    public Transform ItemContent;
    private AirDrop airDrop;
    public AirDrop curAirDrop;
    /// <summary>
    /// One timer serves both airdrop phases: with isOnDrop false it counts toward
    /// defaultCreatAirDrop, and with it true it counts toward defaultDesAirDrop.
    /// </summary>
    public float curCreatAirDrop = 0f;
    public bool isOnDrop = false;

    //传送门
    private Queue<int> itemQueue;

    public int selectedCar
    {
        // Defaults to car 1 when nothing was saved.
        get { return PlayerPrefs.GetInt("LastSelectedCarIndex", 1); }
        set { PlayerPrefs.SetInt("LastSelectedCarIndex", value); }
    }

    public override void Awake()
    {
        base.Awake();
        
        // The prefab is kept here for Instantiate in UpdateCreatAirDrop.
        airDrop = Resources.Load<AirDrop>("AirDrop");
    }

    private void Start()
    {
        buyCar.onClick.AddListener(() =>
        {
            BuyItems();
        });
        openSpeed.onClick.AddListener((() =>
        {
            Singleton<WindowsManager>.Instance.getWindowByType<SpeedRiseWindows>(WindowType.SPEED_RISE).Init();
            Singleton<WindowsManager>.Instance.Show(WindowType.SPEED_RISE);
        }));
        openShop.onClick.AddListener((() =>
        {
            Singleton<WindowsManager>.Instance.Show(WindowType.SHOP);
        }));
        setting.onClick.AddListener((() =>
        {
            Singleton<WindowsManager>.Instance.Show(WindowType.SETTING);
        }));

        archivement.onClick.AddListener((() =>
        {
            Singleton<WindowsManager>.Instance.Show(WindowType.ACHIEVEMENT);
        }));

        ranking.onClick.AddListener((() =>
        {
        }));

        sign.onClick.AddListener((() =>
        {
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.SIGN).Show();
        }));

        exchange.onClick.AddListener((() =>
        {
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.EXCHANGE).Show();
        }));

        selectCar.onClick.AddListener((() =>
        {
            if (Singleton<GamePref>.Instance.guid)
            {
                return;
            }

            Singleton<WindowsManager>.Instance.GetWindow(WindowType.SELECTCAR).Show();
        }));
        
        GameManager.OnLevelChanged(false);
        
        startEndless.onClick.AddListener((() =>
        {
            // isAdmin skips the level 20 requirement for endless mode.
            if (Singleton<GamePref>.Instance.isAdmin)
            {
                gameMode = GameMode.ENDLESS;
    
                Singleton<MainScence>.Instance.onGameStart();
                return;
            }
            
            if (Singleton<GamePref>.Instance.level < 20)
            {
                Singleton<OnShowMsg>.Instance.onShowMsg("关卡模式达到20关解锁",0.5f,0.7f);
                return;
            }
            
            gameMode = GameMode.ENDLESS;
    
            Singleton<MainScence>.Instance.onGameStart();
        }));
        
        startLevel.onClick.AddListener((() =>
        {
            gameMode = GameMode.LEVEL;
    
            Singleton<MainScence>.Instance.onGameStart();
            
            Debug.LogError("当前选择关卡: " + Singleton<GamePref>.Instance.level);
            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_4);
        }));

        
        
        //初始化车辆
        UpdateMainBuyButton();
        
        //更新车辆
        UpdateCurSelectCar();
        
        
        //初始化车辆序列
        InitItemQueue();
    }

    /// <summary>
    /// itemQueue is created in Start, which Unity runs before the first Update.
    /// </summary>
    private void Update()
    {
        UpdateCreatItem();
        UpdateCreatAirDrop();
        UpdateDequeue();
    }

    public void showAchieveRed(bool value)
    {
        // The button's first child serves as the notice marker.
        archivement.transform.GetChild(0).gameObject.SetActive(value);
    }

    private int mainBuyId
    {
        // Kept at 1 or more for the buy scan and the free spawns.
        get { return Mathf.Max(Singleton<CarManager>.Instance.maxCoinBuyId,1); }
    }

    /// <summary>
    /// 购买car
    /// </summary>
    public void BuyItems()
    {
        // The checks run in order: first a free box, then enough coins, opening the coin window if
        // short. Achievements are reported and coins spent only after both pass.
        if (!Singleton<CarManager>.Instance.isHasItemBox())
        {
            Singleton<OnShowMsg>.Instance.onShowMsg("没有空位了",0.5f,0.7f);
            return;
        }

        if (Singleton<GamePref>.Instance.bigCoin < cost)
        {
            Singleton<WindowsManager>.Instance.GetWindow(WindowType.COIN).Show();
            return;
        }

        if (Singleton<GamePref>.Instance.guid)
        {
            Singleton<GuidMgr>.Instance.OnChangeToGuid2();
        }

        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.BUY);
        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_1);
        
        Singleton<CoinController>.Instance.OnCoinChanged(-cost);
        Singleton<CarManager>.Instance.getEmptyCarBox().OnCreatItem(carAttribute.id);

        // Raising this id's purchase count before the refresh feeds the larger count into the next
        // price.
        setRiseTime(carAttribute.id);
        
        UpdateMainBuyButton();
    }

    /// <summary>
    /// 更新购买按钮
    /// </summary>
    public void UpdateMainBuyButton()
    {
        //更新车图标
        carAttribute = getCurAffordCar();
        // The price is built from the car's base price string, its purchase count from
        // getRiseTime, and the factor 1.07.
        mainCar.overrideSprite = CommonResources.LoadSprite(carAttribute.resourceName,CommonResources.PathCarL);
        
        //更新价格
        cost = CommonConvert.GetItemBuyCoin(BigInteger.Parse(carAttribute.priceBuyCoin),getRiseTime(carAttribute.id),1.07f);
        mainPrice.text = CommonConvert.StringFormat(cost);
    }

    /// <summary>
    /// 获取一个小于金币的车
    /// </summary>
    /// <returns></returns>
    private CarAttribute getCurAffordCar()
    {
        // This scans at most four ids down from mainBuyId, never below 1, and returns the first
        // one priced strictly below current coins. For mainBuyId 6 it tries 6, 5, 4 and 3; if none
        // is affordable it returns 3, the last one tried, so the button still shows a car.
        carAttribute = new CarAttribute();
        int start = mainBuyId;
        int end = Mathf.Max(1,start - 3);

        //最大id>出生id
        while (start >= end)
        {
            CarAttribute attribute = Singleton<CarManager>.Instance.getCarAttribute(start);

            BigInteger costBuyCoin = 
                CommonConvert.GetItemBuyCoin(BigInteger.Parse(attribute.priceBuyCoin),getRiseTime(attribute.id),1.07f);

            if (costBuyCoin < Singleton<CoinController>.Instance.Coin)
            {
                return attribute;
            }
            
            carAttribute = attribute;
            start--;
        }

        return carAttribute;
    }

    private int getRiseTime(int level)
    {
        // A missing key reads 0, so a car never bought is priced at purchase count 0.
        return PlayerPrefs.GetInt("riseTimeCoin" + level);
    }

    private void setRiseTime(int level)
    {
        PlayerPrefs.SetInt("riseTimeCoin" + level, getRiseTime(level) + 1);
    }

    public void UpdateCurSelectCar()
    {
        selectCar.GetComponent<Image>().overrideSprite = CommonResources.LoadSprite(selectedCar.ToString("00"),CommonResources.PathCarL);
    }



    /// <summary>
    /// 车salve
    /// </summary>
    private void UpdateCreatItem()
    {
        if (Singleton<GamePref>.Instance.guid)
        {
            return;
        }
        
        curCreatCar += Time.deltaTime;
        
        if (curCreatCar < defaultCreatCar)
        {
            return;
        }

        // The timer resets even when no box is free, so a blocked spawn is skipped until the next
        // full interval.
        curCreatCar = 0f;
        
        if (!Singleton<CarManager>.Instance.isHasItemBox())
        {
            return;
        }

        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DEFAULT_DROP);
        // Free spawns use mainBuyId rather than the car on the buy button.
        Singleton<CarManager>.Instance.getEmptyCarBox().OnCreatItem(mainBuyId,true,true);
        
    }

    private void UpdateCreatAirDrop()
    {
        if (Singleton<GamePref>.Instance.guid)
        {
            return;
        }
        
        // In phase one, after defaultCreatAirDrop seconds, an airdrop spawns as the last child of
        // ItemContent, so it draws on top. In phase two, after defaultDesAirDrop seconds, its
        // callback runs. With the defaults the cycle is 20 s waiting plus 30 s on screen.
        if (!isOnDrop)
        {
            curCreatAirDrop += Time.deltaTime;
        
            if (curCreatAirDrop < defaultCreatAirDrop)
            {
                return;
            }
            isOnDrop = true;
            
            curCreatAirDrop = 0f;
        
            curAirDrop = Instantiate(airDrop,ItemContent);
            curAirDrop.gameObject.SetActive(true);
            curAirDrop.transform.SetAsLastSibling();
            
            curAirDrop.Init();
        }
        else
        {
            curCreatAirDrop += Time.deltaTime;
        
            if (curCreatAirDrop < defaultDesAirDrop)
            {
                return;
            }

            isOnDrop = false;
            curCreatAirDrop = 0f;

            // Unity's null check also skips an airdrop whose object is already destroyed.
            if (curAirDrop != null)
            {
                curAirDrop.OnGetCallBack();
            }
        }
    }

    /// <summary>
    /// 初始化传送门队列 添加car
    /// </summary>
    private void InitItemQueue()
    {
        //队列
        itemQueue = new Queue<int>();

        // The queue is stored as one char per level, each decoded by subtracting '0', so "354"
        // becomes 3, 5, 4.
        string str = PlayerPrefs.GetString("itemQueen","");

        if (str == "")
        {
            return;
        }
        
        char[] chs = str.ToCharArray();
        
        for (int i = 0; i < chs.Length; i++)
        {
            itemQueue.Enqueue(chs[i] - '0');
        }
    }


    public void addCurItemQueue(int level, int count = 1)
    {
        string data = PlayerPrefs.GetString("itemQueen","");
        for (int i = 0; i < count; i++)
        {
            // Each level is encoded as the char '0' + level, which the decode in InitItemQueue
            // reverses; level 12 is stored as '<'.
            data += (char)('0' + level);
            itemQueue.Enqueue(level);
        }
        
        PlayerPrefs.SetString("itemQueen",data);
    }


    //下降車隊列
    public void subtractCurItemQueue()
    {
        string data = PlayerPrefs.GetString("itemQueen","");

        char[] chs = data.ToCharArray();

        data = "";
        
        // The string is rebuilt without its first char, so the stored copy drops the same entry
        // that the in-memory queue dequeues.
        for (int i = 1; i < chs.Length; i++)
        {
            data += chs[i];
        }
        
        PlayerPrefs.SetString("itemQueen",data);
        
        itemQueue.Dequeue();
    }

    private void UpdateDequeue()
    {
        if (Singleton<GamePref>.Instance.guid)
        {
            return;
        }
        
        if (itemQueue.Count <= 0)
        {
            return;
        }
        
        if (!Singleton<CarManager>.Instance.isHasItemBox())
        {
            return;
        }
        
        // Peek, then subtract: a car stays in the queue until a box has taken it, and at most one
        // car leaves per frame.
        Singleton<CarManager>.Instance.getEmptyCarBox().OnCreatItem(itemQueue.Peek(),true,true);
        
        subtractCurItemQueue();
    }

    public void onGameStart()
    {
        // This needs at least one power; without it, only the power window opens and nothing else
        // changes.
        if (Singleton<PowerManager>.Instance.Power >= 1)
        {
            Singleton<LoadingMgr>.Instance.LoadScene("GameScene");
            Singleton<PowerManager>.Instance.OnPowerChanged(-1);
            Singleton<CarFactory>.Instance.UpdatePlayerCar(Singleton<MainScence>.Instance.selectedCar);
            Singleton<CarFactory>.Instance.UpdatePlayerCarAttribute();
            Singleton<RacingManager>.Instance.roadCreator.GenerateRoads();
            Singleton<GameManager>.Instance.levelProgress.OnShow(true);
            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.POWER);
            Hide();
        }
        else
        {
            Singleton<WindowsManager>.Instance.Show(WindowType.POWER);
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        gameStart = false;
        // Interaction comes back only after the fade ends, while Hide cuts it off at once, so
        // clicks are blocked during both fades.
        GetComponent<CanvasGroup>().DOFade(1,0.1f).OnComplete((() =>
        {
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            GetComponent<CanvasGroup>().alpha = 1;
            Singleton<SoundMgr>.Instance.ChangeBg(true);
        }));
    }

    [HideInInspector] 
    public bool gameStart;

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameStart = true;
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<CanvasGroup>().DOFade(0,0.7f).SetEase(Ease.InOutCubic).OnComplete((() =>
        {
            GetComponent<CanvasGroup>().alpha = 0;
            Singleton<SoundMgr>.Instance.ChangeBg(false);
        }));
    }

    public void OnEndEditLevel(string value)
    {
        // A failed parse leaves 0, which the 1 to 120 range rejects, so bad input keeps the
        // current level.
        int.TryParse(value, out int level);

        if (level > 0 && level <= 120)
        {
            Singleton<GamePref>.Instance.level = level;
        }
    }
    
}
