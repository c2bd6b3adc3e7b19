using System.Numerics;
using UnityEngine;
using Xunit;

/// <summary>The amounts the screens show and the prices that rise with each purchase.</summary>
public class BuildTests
{
    [Theory]
    [InlineData("5", "5")]
    [InlineData("999", "999")]
    [InlineData("1000", "1.00 k")]
    [InlineData("12345", "12.34 k")]
    [InlineData("123456", "123.45 k")]
    [InlineData("1234567", "1.23 m")]
    [InlineData("1234567890123", "1.23 aa")]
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
        Assert.Equal(new BigInteger(1960), CommonConvert.GetItemBuyCoin(1000, 10));
        Assert.Equal(16, CommonConvert.GetItemBuyDiamound(10, 3, 2));
    }

    [Fact]
    public void ShopPriceRisesSevenPercentOfTheBasePerPurchase()
    {
        using var game = new Game();
        var cars = Singleton<CarManager>.Instance;
        Assert.Equal(new BigInteger(300), cars.getBuyPriceById(2));
        PlayerPrefs.SetInt("riseTimeCoin2", 3);
        Assert.Equal(new BigInteger(363), cars.getBuyPriceById(2));
    }
}
