using Money;
using Statistics;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Player
{
    static MoneyBreakdown moneyBreakdown = new MoneyBreakdown(0);

    public const float SALARY = 800;
    /// <summary>
    /// Player holds session state in statics; ResetSession and LoadSave replace it.
    /// </summary>
    public static MonthEconomics LastMonthEconomics = new MonthEconomics();

    public static string Name;
    public static string ID;
    public static Stats Stats = new Stats();
    public static List<string> AchievementNames = new List<string>();

    public static Action<MoneyBreakdown> OnBreakdownChange;

    public static MoneyBreakdown GetMoneyBreakdown()
    {
        return moneyBreakdown;
    }

    // Change the money breakdown of the player
    public static void ChangeMoneyBreakdown(MoneyBreakdown moneyBreakdown)
    {
        // Listeners run after assignment, so they see the new breakdown.
        Player.moneyBreakdown = moneyBreakdown;
        OnBreakdownChange?.Invoke(Player.moneyBreakdown);
    }

    // Load a save file
    public static void LoadSave(Save save)
    {
        // Handle this first for a fresh save file if the player exits in the tutorial and comes back in to play (22/07/2024)
        if (save == null)
        {
            // A null save leaves every current value as it is.
            return;
        }

        // Load money breakdown if the save has one
        if (!string.IsNullOrEmpty(save.SerializableMoneyBreakdown))
        {
            // This assigns directly without raising OnBreakdownChange, so viewers only refresh on
            // the next change.
            moneyBreakdown = MoneyBreakdownExtensions.FromJson(save.SerializableMoneyBreakdown);
        }

        // Load the player's stats if one is saved
        Stats = save.Stats ?? new Stats();

        // Load any achievements if any are saved
        AchievementNames = save.Achievements != null ? new List<string>(save.Achievements) : new();

    }

    /// <summary>
    /// Name and ID are kept. The event fires last, so listeners see the zero balance.
    /// </summary>
    public static void ResetSession()
    {
        moneyBreakdown = new MoneyBreakdown(0);
        LastMonthEconomics = new MonthEconomics();
        Stats = new Stats();
        AchievementNames = new();
        OnBreakdownChange?.Invoke(moneyBreakdown);
    }

    public static void AddSpenting(int amount, bool isOptional)
    {
        LastMonthEconomics.AddSpenting(amount, isOptional);
        // amount is in cents. Passing 250 adds 2.5 euros to the stats.
        var amountInEuro = amount / 100f;
        Stats.TotalSpendingsInEuro += amountInEuro;
    }
}
