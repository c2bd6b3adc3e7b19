/*
 * Formats integer digit strings as short amounts with a letter suffix, and prices items that get
 * dearer with each purchase. The BigInteger overload turns its value into a decimal string and
 * then applies the same rule as the string overload.
 */
using UnityEngine;

public class CommonConvert : MonoBehaviour
{
    /// <summary>
    /// Suffix for each extra group of three digits: index 1 is k, 2 is m and 3 is b. Index 0 is
    /// never read, because short values return early.
    /// </summary>
    [ReadOnly]
    private static string[] CoinType = {"", "k", "m", "b", "aa", "bb", "cc", "dd", "ee", "ff",
    "gg", "hh", "ii", "jj", "kk", "ll", "mm", "nn", "oo", "pp", "qq", "rr", "ss", "tt", "uu", "vv", "ww", "xx", "yy", "zz"};

    public static string StringFormat(string value)
    {

        // wei picks the suffix and yu sets how many leading digits come before the point. For
        // example, "1234567" gives wei 2 and yu 0, so the result is "1.23 m". Later digits are cut
        // off, not rounded, and values of up to three digits come back unchanged.
        int wei = (value.Length - 1) / 3;
        int yu = (value.Length - 1) % 3;
        if (wei == 0)
        {
            return value;
        }
        else
        {

            if (yu == 0)
            {
                return value.Substring(0, 1) + "." + value.Substring(1, 2) + " " + CoinType[wei];
            }
            else if (yu == 1)
            {
                return value.Substring(0, 2) + "." + value.Substring(2, 2) + " " + CoinType[wei];
            }
            else if (yu == 2)
            {
                return value.Substring(0, 3) + "." + value.Substring(3, 2) + " " + CoinType[wei];
            }

            return value;

        }

    }

    public static string StringFormat(System.Numerics.BigInteger bigInteger)
    {

        string value = bigInteger.ToString();

        int wei = (value.Length - 1) / 3;
        int yu = (value.Length - 1) % 3;
        if (wei == 0)
        {
            return value;
        }
        else
        {

            if (yu == 0)
            {
                return value.Substring(0, 1) + "." + value.Substring(1, 2) + " " + CoinType[wei];
            }
            else if (yu == 1)
            {
                return value.Substring(0, 2) + "." + value.Substring(2, 2) + " " + CoinType[wei];
            }
            else if (yu == 2)
            {
                return value.Substring(0, 3) + "." + value.Substring(3, 2) + " " + CoinType[wei];
            }

            return value;

        }

    }

    /// <summary>
    /// 获取道具Buy的金币
    /// </summary>
    public static System.Numerics.BigInteger GetItemBuyCoin(System.Numerics.BigInteger startBuyValue, int riseTime, float riseRate = 1.07f)
    {
        if (riseTime == 0)
            return startBuyValue;

        // Multiplying before dividing keeps two decimals of growth. With 1000 at riseTime 2,
        // 1.07^2*100 = 114.49, which is cast to 114, so 1000*114/100 = 1140.
        return startBuyValue * (System.Numerics.BigInteger)(Mathf.Pow(riseRate,riseTime)*100) / 100;

    }

    public static int GetItemBuyDiamound(int startBuyValue, int riseTime, int riseCount)
    {

        // The price grows linearly, e.g. 10 + 3*5 = 25.
        return startBuyValue + riseTime * riseCount;
    }

}
