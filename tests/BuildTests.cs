using System.Numerics;
using UnityEngine;
using Xunit;

/// <summary>The amounts the screens show and the prices that rise with each purchase.</summary>
public class BuildTests
{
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
        Assert.Equal(16, CommonConvert.GetItemBuyDiamound(10, 3, 2));
    }
}
