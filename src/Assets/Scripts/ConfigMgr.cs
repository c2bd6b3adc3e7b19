/***
 * 
 *      Title：
 *        主题： 配置管理类
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using System.Collections.Generic;
using System.Xml;
using System.Numerics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Reads three XML text assets into lookup structures when Start runs, then hands off to
/// GamePref.Init. The order in Start matters: GamePref.Init reads its defaults through
/// getConfigData, so loadConfig must run before it. loadLevelDatas also reads
/// GamePref.alreadyConfigLevel, which is an inspector value that is already set at that point.
/// </summary>
public class ConfigMgr : Singleton<ConfigMgr>
{
    #region 变量
    /// <summary>
    /// Each TextAsset is assigned in the inspector, and its text must parse as XML; otherwise
    /// LoadXml throws and the loads after it never run.
    /// </summary>
    [SerializeField]
    TextAsset carAttribute;//车辆配置文本
    [SerializeField]
    TextAsset config;//通用配置
    [SerializeField]
    TextAsset levelData;//关卡配置

    /// <summary>
    /// Maps each child element name of ConfigData to its inner text. It stays null until Start
    /// runs, so a getConfigData call made before then throws NullReferenceException.
    /// </summary>
    private Dictionary<string, string> configDic;//通用配置的字典
    public List<CarAttribute> carAttributes;//每个车辆属性
    public List<levelData> levelDatas;//每个关卡信息

    #endregion
    #region MonoBehaviour
    public override void Awake()
    {
        base.Awake();
    }
    private void Start()
    {
        loadConfig();
        loadShopCar();
        loadLevelDatas();
        Singleton<GamePref>.Instance.Init();
    }
    #endregion
    #region 通用配置
    /// <summary>
    /// 加载初始化同配置参数
    /// </summary>
    void loadConfig()
    {
        // Reusing and clearing the dictionary lets a second call replace the old entries instead
        // of adding duplicates, which Add would reject.
        if (configDic == null)
        {
            configDic = new Dictionary<string, string>();
        }
        else
        {
            configDic.Clear();
        }
        XmlDocument xml = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources such as DTDs that the text
        // refers to.
        xml.XmlResolver = null;
        xml.LoadXml(config.text);
        // The root element must be named ConfigData; if it is missing, SelectSingleNode returns
        // null and the foreach throws.
        XmlElement element = (XmlElement)xml.SelectSingleNode("ConfigData");
        // Every child must be an element: a comment or text node fails the cast to XmlElement.
        foreach (XmlElement ele in element.ChildNodes)
        {
            // Element names become keys, so a repeated element name makes Add throw
            // ArgumentException.
            configDic.Add(ele.Name, ele.InnerText);
        }
    }
    /// <summary>
    /// 获取通用配置
    /// </summary>
    public string getConfigData(string key)
    {
        string value = "";
        // A missing key is logged and the literal "default" is returned; callers that parse
        // numbers, such as GamePref.Init, then throw FormatException.
        if (configDic.TryGetValue(key, out value))
        {
            return value;
        }
        else
        {
            Debug.LogError("cur key is not exist");
            return "default";
        }
    }
    #endregion
    #region 加载车辆配置
    /// <summary>
    /// 加载车辆配置
    /// </summary>
    void loadShopCar()
    {
        if (carAttributes == null)
        {
            carAttributes = new List<CarAttribute>();
        }
        else
        {
            carAttributes.Clear();
        }
        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(carAttribute.text);
        // Each child of the CarAttribute root describes one car. Only id is parsed; the other
        // attributes are kept as raw strings.
        XmlElement element = (XmlElement)xml.SelectSingleNode("CarAttribute");
        foreach (XmlElement ele in element.ChildNodes)
        {
            CarAttribute info = new CarAttribute();
            // id must be an integer or int.Parse throws. Any other attribute that is absent
            // becomes an empty string, because GetAttribute returns one.
            info.id = int.Parse(ele.GetAttribute("id"));
            info.carName = ele.GetAttribute("carName");
            info.resourceName = ele.GetAttribute("resourceName");
            info.unitRewardCount = ele.GetAttribute("unitRewardCount");
            info.unitRewardTime = ele.GetAttribute("unitRewardTime");
            info.priceBuyCoin = ele.GetAttribute("priceBuyCoin");
            info.priceBuyCoinRise = ele.GetAttribute("priceBuyCoinRise");
            info.priceSaleCoin = ele.GetAttribute("priceSaleCoin");
            info.priceBuyDiamound = ele.GetAttribute("priceBuyDiamound");
            info.priceBuyDiamoundRise = ele.GetAttribute("priceBuyDiamoundRise");
            info.isCanBuyWithCoin = ele.GetAttribute("isCanBuyWithCoin");
            info.isCanBuyWithDiamound = ele.GetAttribute("isCanBuyWithDiamound");
            info.isCanBuyWithVideo = ele.GetAttribute("isCanBuyWithVideo");
            info.levelUpReward = ele.GetAttribute("levelUpReward");
            carAttributes.Add(info);
        }
    }
    #endregion
    #region 加载关卡配置信息
    /// <summary>
    /// Builds one levelData per child of LevelConfig. Levels up to alreadyConfigLevel have their
    /// cells spelled out; later levels give only totals.
    /// </summary>
    void loadLevelDatas()
    {
        if (levelDatas == null)
        {
            levelDatas = new List<levelData>();
        }
        else
        {
            levelDatas.Clear();
        }
        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(levelData.text);
        XmlElement element = (XmlElement)xml.SelectSingleNode("LevelConfig");
        foreach (XmlElement ele in element.ChildNodes)
        {
            levelData data = new levelData();
            data.id = int.Parse(ele.GetAttribute("id"));
            // Levels with id at or below GamePref.alreadyConfigLevel carry a "data" digit string,
            // and their score and count are derived from it.
            if (data.id <= Singleton<GamePref>.Instance.alreadyConfigLevel)//当前关卡已经配置
            {
                // Each character is read as one digit. For example, "1405" gives datas [1,4,0,5],
                // score 1 (only 4 is above 3) and count 4. Any non-digit character throws
                // FormatException.
                char[] str = ele.GetAttribute("data").ToCharArray();
                int score = 0;
                for (int i = 0; i < str.Length; i++)
                {
                    data.datas.Add(int.Parse(str[i].ToString()));
                    if (int.Parse(str[i].ToString()) > 3)
                        score++;
                }
                data.score = score;
                data.count = data.datas.Count;
            }
            else
            {
                // For levels past alreadyConfigLevel, datas stays empty, and score and count come
                // straight from their own attributes.
                data.score = int.Parse(ele.GetAttribute("score"));
                data.count = int.Parse(ele.GetAttribute("count"));
            }
            levelDatas.Add(data);
        }
    }

    #endregion
}
/// <summary>
/// 配置文件中通用数据的Key
/// </summary>
public class ConfigKey
{
    /// <summary>
    /// Each value must match an element name under ConfigData, because getConfigData looks keys up
    /// by exact name.
    /// </summary>
    public const string startCoin = "startCoin";//游戏中初始化的金币数量
    public const string startDiamound = "startDiamound";//游戏中初始化的钻石数量
    public const string startPower = "startPower";//游戏中初始化的体力数量
    public const string maxPower = "maxPower";//体力最大值

    public const string freePowerReward = "freePowerReward";//免费领取的体力值
    public const string freeCoinReward = "freeCoinReward";//免费领取的金币值
    public const string freeDiaReward = "freeDiaReward";//免费领取的钻石数量

    public const string freePowerDiaCost = "freePowerDiaCost";//直接购买体力的钻石数量

    /// <summary>
    /// Seven keys, one for each day of a weekly sign-in cycle.
    /// </summary>
    public const string signDay1 = "signDay1";//每天签到的奖励
    public const string signDay2 = "signDay2";
    public const string signDay3 = "signDay3";
    public const string signDay4 = "signDay4";
    public const string signDay5 = "signDay5";
    public const string signDay6 = "signDay6";
    public const string signDay7 = "signDay7";

    public const string offlineCarRewardTime = "offlineCarRewardTime";//用户离线后汽车奖励的时间
    public const string offlineCoinRewardTime = "offlineCoinRewardTime";//用户离线后金币奖励的时间
    public const string offlinePowerRewardTime = "offlinePowerRewardTime";//用户离线后体力奖励的时间

    public const string airDropDiaCost = "airDropDiaCost";//空投需要的钻石数量
    public const string offlineCoinMinTime = "offlineCoinMinTime";//每次离线周期金币生成间隔最小时间
    public const string offlineCoinMaxTime = "offlineCoinMaxTime";//每次离线周期金币生成间隔最大时间
}

/// <summary>
/// 车辆属性信息类
/// </summary>
[System.Serializable]
public class CarAttribute
{
    public int id;
    public string carName;
    public string resourceName;
    public string unitRewardCount;
    public string unitRewardTime;
    public string priceBuyCoin;
    public string priceBuyCoinRise;
    public string priceSaleCoin;
    public string priceBuyDiamound;
    public string priceBuyDiamoundRise;
    public string isCanBuyWithCoin;
    public string isCanBuyWithDiamound;
    public string isCanBuyWithVideo;
    public string levelUpReward;
}
/// <summary>
/// 关卡数据信息类
/// </summary>
[System.Serializable]
public class levelData
{
    /// <summary>
    /// The constructor creates datas so that loadLevelDatas can Add to it directly.
    /// </summary>
    public levelData()
    {
        datas = new List<int>();
    }
    public int id;
    public int count;
    public int score;
    public List<int> datas;
}
