/*
 * Unit tests for MoneyBreakdown arithmetic, MoneyRandomizer, MoneyManager thresholds and breakdown
 * JSON. Denominations are taken by index from EuroDenominations.Common; the totals show index 0 is
 * €50, 1 is €20, 2 is €10 and 9 is 5 cents. Breakdown starts from an empty MoneyBreakdown and adds
 * each pair in order.
 */
using System;
using System.Linq;
using Money;
using UnityEngine;
using Xunit;

public class MoneyTests : Play
{
    static readonly MoneyDenomination Fifty = EuroDenominations.Common[0], Twenty = EuroDenominations.Common[1], Ten = EuroDenominations.Common[2], FiveCents = EuroDenominations.Common[9];

    static MoneyBreakdown Breakdown(params (MoneyDenomination denomination, int count)[] items)
    {
        var breakdown = new MoneyBreakdown(0);
        foreach (var (denomination, count) in items) breakdown.AddDenomination(denomination, count);
        return breakdown;
    }

    [Fact]
    public void BreakdownTotalsAddAndSubtract()
    {
        // 2 × 2000 + 3 × 5 = 4015 cents in 5 pieces.
        MoneyBreakdown wallet = Breakdown((Twenty, 2), (FiveCents, 3));
        Assert.Equal(4015, wallet.TotalValueInCents);
        Assert.Equal(40.15f, wallet.TotalValueInEuros, 3);
        Assert.Equal(5, wallet.TotalItems);

        // Addition merges counts per denomination: 4015 + 2000 + 1000 = 7015 with three €20 notes.
        MoneyBreakdown sum = wallet + Breakdown((Twenty, 1), (Ten, 1));
        Assert.True(sum.IsValid());
        Assert.Equal(7015, sum.TotalValueInCents);
        Assert.Equal(3, sum.GetCount(Twenty));

        // Subtracting every €20 removes its entry instead of leaving a zero count.
        MoneyBreakdown rest = sum - Breakdown((Twenty, 3));
        Assert.True(rest.IsValid());
        Assert.Equal(1015, rest.TotalValueInCents);
        Assert.Equal(0, rest.GetCount(Twenty));
        Assert.DoesNotContain(rest.Breakdown, entry => entry.count == 0);

        // Enough money overall, but not enough of that note.
        Assert.Throws<InvalidOperationException>(() => Breakdown((Twenty, 1), (Ten, 1)) - Breakdown((Ten, 2)));
        // Less money overall throws as well.
        Assert.Throws<InvalidOperationException>(() => Breakdown((Ten, 1)) - Breakdown((Twenty, 1)));
        // Enough money overall, but none of that note.
        Assert.Throws<InvalidOperationException>(() => Breakdown((Twenty, 2)) - Breakdown((Ten, 1)));
    }

    [Fact]
    public void AddingAndRemovingKeepOnlyRealCounts()
    {
        MoneyBreakdown breakdown = Breakdown((Ten, 1));
        // Adding zero creates no entry and removing more than held changes nothing, so only the
        // €10 remains.
        breakdown.AddDenomination(Twenty, 0);
        breakdown.RemoveDenomination(Ten, 2);
        Assert.Equal(1000, breakdown.TotalValueInCents);
        Assert.Single(breakdown.Breakdown);

        // Removing with no count takes one note, leaving the breakdown empty.
        breakdown.RemoveDenomination(Ten);
        Assert.Empty(breakdown.Breakdown);
        Assert.Equal("No breakdown for €0.00", breakdown.GetFormattedString());

        breakdown = Breakdown((Ten, 1));
        breakdown.Clear();
        Assert.True(breakdown.IsValid());
    }

    [Fact]
    public void RandomizerUsesCommonMoneyAndLeavesUncoverableCents()
    {
        for (int i = 0; i < 20; i++)
        {
            // Repeated because the split is random; each run must hit 12345 exactly with common
            // denominations only.
            MoneyBreakdown breakdown = MoneyRandomizer.BreakdownMoney(12345);
            Assert.True(breakdown.IsValid());
            Assert.Equal(12345, breakdown.TotalValueInCents);
            Assert.All(breakdown.Breakdown, entry => Assert.Contains(entry.denomination, EuroDenominations.Common));
        }

        // The 3 cents that the common denominations cannot cover are left out, giving 1000.
        Assert.Equal(1000, MoneyRandomizer.BreakdownMoney(1003).TotalValueInCents);
    }

    [Fact]
    public void ManagerBreaksAmountsDownWithAndWithoutThresholds()
    {
        var manager = new GameObject("MoneyManager").AddComponent<MoneyManager>();
        // Threshold is a private nested type, so it is built by reflection with Treshold 10 and
        // Value 15 and set as the only entry.
        Type thresholdType = typeof(MoneyManager).GetNestedType("Threshold", System.Reflection.BindingFlags.NonPublic);
        Array thresholds = Array.CreateInstance(thresholdType, 1);
        object threshold = Activator.CreateInstance(thresholdType);
        thresholdType.GetField("Treshold").SetValue(threshold, 10f);
        thresholdType.GetField("Value").SetValue(threshold, 15f);
        thresholds.SetValue(threshold, 0);
        manager.Set("thresholds", thresholds);

        // Without the flag 12.3 € is split as is; with it, both 12.30 € and 15.00 € reach the
        // threshold of 10 and come out as its Value of 15 €.
        Assert.Equal(1230, manager.GenerateRandomBreakdown(12.3f).TotalValueInCents);
        Assert.Equal(1500, manager.GenerateRandomBreakdown(12.3f, true).TotalValueInCents);
        Assert.Equal(1500, manager.GenerateRandomBreakdown(15f, true).TotalValueInCents);
        // Zero yields null rather than an empty breakdown.
        Assert.Null(manager.GenerateRandomBreakdown(0f));
    }

    [Fact]
    public void BreakdownJsonRoundTrip()
    {
        MoneyBreakdown breakdown = Breakdown((Fifty, 2), (FiveCents, 1));
        // After the round trip the €50 entry comes last: 2 × 5000 + 5 = 10005.
        MoneyBreakdown back = MoneyBreakdownExtensions.FromJson(breakdown.ToJson());
        Assert.Equal(10005, back.TotalValueInCents);
        Assert.Equal(2, back.GetCount(Fifty));
        Assert.Equal("€50 Bill", back.Breakdown.Last().denomination.Name);
    }
}
