/*
 * Checks CommonConvert's amount labels and purchase prices, then reads a car's next coin price
 * from a started Game under a German locale.
 */
using System.Numerics;
using UnityEngine;
using Xunit;

/// <summary>The amounts the screens show and the prices that rise with each purchase.</summary>
public class AmountAndPriceTests
{
    /// <summary>
    /// 123456 shows as 123.45 k, not 123.46 k, so digits past the second decimal are cut rather
    /// than rounded.
    /// </summary>
    [Theory]
    [InlineData("999", "999")]
    [InlineData("1000", "1.00 k")]
    [InlineData("12345", "12.34 k")]
    [InlineData("123456", "123.45 k")]
    public void AmountsShowThreeDigitsAndTheirUnit(string amount, string shown)
    {
        Assert.Equal(shown, CommonConvert.StringFormat(amount));
        Assert.Equal(shown, CommonConvert.StringFormat(BigInteger.Parse(amount)));
    }

    [Fact]
    public void CoinPricesCompoundBySevenPercentAndDiamondPricesAddTheirRise()
    {
        Assert.Equal(new BigInteger(100), CommonConvert.GetItemBuyCoin(100, 0));
        Assert.Equal(new BigInteger(107), CommonConvert.GetItemBuyCoin(100, 1));
        // 100 × 1.07^300 is about 6.5e10, past int range; the check allows a relative error of
        // 0.01%.
        Assert.InRange((double)CommonConvert.GetItemBuyCoin(100, 300), 0.9999 * 100 * System.Math.Pow(1.07, 300), 1.0001 * 100 * System.Math.Pow(1.07, 300));
        // 16 matches 10 plus a rise of 3 for each of 2 purchases.
        Assert.Equal(16, CommonConvert.GetItemBuyDiamound(10, 3, 2));

        // a car's coin price rises by its configured rate (priceBuyCoinRise), read the same in any locale
        using var game = new Game(prefs: () => PlayerPrefs.SetInt("riseTimeCoin1", 2));
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // In de-DE a dot groups thousands, so a culture-dependent parse would read "1.17" as 117;
        // finally puts the old culture back so later tests do not run in German.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Singleton<CarManager>.Instance.getCarAttribute(1).priceBuyCoinRise = "1.17";
            Assert.Equal(new BigInteger(134), Singleton<CarManager>.Instance.getBuyPriceById(1));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
