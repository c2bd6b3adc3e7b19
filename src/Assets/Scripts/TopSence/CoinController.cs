/*
 * Shows the coin balance and the income per second. The balance itself lives in GamePref.bigCoin
 * as a BigInteger and is read and written through Coin. The income label is recomputed every frame
 * from CarManager's sped-up unit reward. Both OnCoinChanged overloads update the balance and
 * label. The BigInteger one plays a sound for gains; the string one is used by the per-car income
 * ticks and stays silent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;

public class CoinController : Singleton<CoinController> 
{
    public Text     cur;

    public Text     reward;

    /// <summary>
    /// Reads and writes GamePref directly, so other scripts using GamePref see the same balance.
    /// </summary>
    public BigInteger   Coin
    {
        get
        {
            return Singleton<GamePref>.Instance.bigCoin;
        }

        set
        {
            Singleton<GamePref>.Instance.bigCoin = value;
        }
    }    

    public string   coin => Singleton<GamePref>.Instance.bigCoin.ToString();

    private Button  button;

    void Start () 
    {
        cur.text = CommonConvert.StringFormat(coin);

        button = GetComponent<Button>();

        button.onClick.AddListener(()=>
		{	
			Singleton<WindowsManager>.Instance.GetWindow(WindowType.COIN).Show(null, 0.25f);
		});
    }

    private void Update()
    {
        // Recomputed each frame so speed changes and board changes show up without extra calls.
        reward.text = CommonConvert.StringFormat(Singleton<CarManager>.Instance.getUnitReward(true)) + "/秒";
    }

    public void OnCoinChanged(BigInteger value)
    {
        Coin += value;

        cur.text = CommonConvert.StringFormat(coin);

        // Negative values spend coins without a sound.
        if (value > 0)
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.REWARD);
    }

    public void OnCoinChanged(string value)
    {
        // Expects a decimal integer string such as a car's unitRewardCount.
        Coin += BigInteger.Parse(value);

        cur.text = CommonConvert.StringFormat(coin);
    }

}
