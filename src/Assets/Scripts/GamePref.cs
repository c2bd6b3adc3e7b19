/***
 * 
 *      Title：
 *        主题： 基础模块引用 用于保存游戏配置数据
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using System.Numerics;
using UnityEngine;
using System;
/// <summary>
/// Keeps the player's currencies, settings and level in memory. Init fills them from PlayerPrefs,
/// using ConfigMgr values as defaults, and OnApplicationFocus and OnDestroy write them back.
/// </summary>
public class GamePref : Singleton<GamePref>
{
    #region 变量
    /// <summary>
    /// The coin total is a BigInteger, so it is saved in PlayerPrefs as a decimal string rather
    /// than an int.
    /// </summary>
    private BigInteger _bigCoin;
    private int _diamond;
    private int _power;
    private bool _sound;
    private bool _vibrate;
    private bool _guid;
    private int _level;

    //私有变量的实际值
    public BigInteger bigCoin { get => _bigCoin; set => _bigCoin = value; }
    public int diamond { get => _diamond; set => _diamond = value; }
    /// <summary>
    /// Negative values are clamped: setting -3 stores 0. Init writes _power directly and skips this
    /// clamp.
    /// </summary>
    public int power { get => _power; set { if (value < 0) _power = 0; else _power = value; } }
    public bool sound { get => _sound; set => _sound = value; }
    public bool vibrate { get => _vibrate; set => _vibrate = value; }
    public bool guid { get => _guid; set => _guid = value; }
    public int level { get => _level; set => _level = value; }
    public bool isAdmin;
    [SerializeField]
    public int DefaultMaxCarLevel;//游戏初始化汽车的最大等级

    [SerializeField]
    private string defaultBigCoin;//初始化拥有的超大金币
    [SerializeField]
    private int defaultDiamond;//初始化拥有的钻石数量
    [SerializeField]
    private int defaultPower;//初始化拥有的体力数量
    [SerializeField]
    public int defaultMaxPower;//初始化最大拥有的体力数量
    /// <summary>
    /// ConfigMgr.loadLevelDatas reads this to decide which levels carry full cell data.
    /// </summary>
    [Header("当前已配置的关卡")]
    [SerializeField]
    public int alreadyConfigLevel;//当前已经配置的游戏关卡

    #endregion
    #region MonoBehaviour
    public override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// 玩家数据初始化
    /// </summary>
    public void Init()
    {
        //从PlayerPrefs中读取玩家的数据
        _guid = PlayerPrefs.GetInt("GamePrefGuidKey", 0) == 0;
        // _guid is true when the stored flag is 0 or absent. DeleteAll then wipes every saved
        // value, so all the reads below fall back to their defaults.
        if (_guid)
        {
            PlayerPrefs.DeleteAll();
        }
        // The start coin stays a string so that BigInteger.Parse can read values larger than an
        // int.
        defaultBigCoin = ConfigMgr.Instance.getConfigData(ConfigKey.startCoin);
        defaultDiamond = Int32.Parse(ConfigMgr.Instance.getConfigData(ConfigKey.startDiamound));
        defaultPower = Int32.Parse(ConfigMgr.Instance.getConfigData(ConfigKey.startPower));
        defaultMaxPower = Int32.Parse(ConfigMgr.Instance.getConfigData(ConfigKey.maxPower));
        // Uses the saved string if there is one, otherwise the configured start coin; a
        // non-numeric value throws FormatException.
        _bigCoin = BigInteger.Parse(PlayerPrefs.GetString("GamePrefCoinBigIntegerKey", defaultBigCoin));
        _diamond = PlayerPrefs.GetInt("GamePrefDiamondKey", defaultDiamond);
        _power = PlayerPrefs.GetInt("GamePrefPowerKey", defaultPower);
        // Booleans are stored as 1 or 0, and the default of 1 means sound and vibration start on.
        _sound = PlayerPrefs.GetInt("GamePrefSoundKey", 1) == 1 ? true : false;
        _vibrate = PlayerPrefs.GetInt("GamePrefVibrateKey", 1) == 1 ? true : false;
        _level = PlayerPrefs.GetInt("GameDataMgr_curLevel", 1);
    }
    /// <summary>
    /// 程序失去焦点时调用一次
    /// </summary>
    /// <param name="focus"></param>
    void OnApplicationFocus(bool focus)
    {
        // Saves only when focus is lost; regaining focus writes nothing.
        if (!focus)
        {
            PlayerPrefs.SetString("GamePrefCoinBigIntegerKey", _bigCoin.ToString());
            PlayerPrefs.SetInt("GamePrefDiamondKey", _diamond);
            PlayerPrefs.SetInt("GamePrefPowerKey", _power);
            PlayerPrefs.SetInt("GamePrefSoundKey", _sound ? 1 : 0);
            PlayerPrefs.SetInt("GamePrefVibrateKey", _vibrate ? 1 : 0);
            // The flag is stored inverted: _guid true saves 0, so the next Init wipes PlayerPrefs
            // again until _guid is set false.
            PlayerPrefs.SetInt("GamePrefGuidKey", _guid ? 0 : 1);
            PlayerPrefs.SetInt("GameDataMgr_curLevel", _level);
        }
    }
    /// <summary>
    /// Writes the same keys as the focus-loss save, so data is kept when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetString("GamePrefCoinBigIntegerKey", _bigCoin.ToString());
        PlayerPrefs.SetInt("GamePrefDiamondKey", _diamond);
        PlayerPrefs.SetInt("GamePrefPowerKey", _power);
        PlayerPrefs.SetInt("GamePrefSoundKey", _sound ? 1 : 0);
        PlayerPrefs.SetInt("GamePrefVibrateKey", _vibrate ? 1 : 0);
        PlayerPrefs.SetInt("GamePrefGuidKey", _guid ? 0 : 1);
        PlayerPrefs.SetInt("GameDataMgr_curLevel", _level);
    }
    #endregion
}
