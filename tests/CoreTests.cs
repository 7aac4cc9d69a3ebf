/*
 * Unit tests, with no scene loaded, for JSON save round trips, the LocatorKit singleton registry,
 * the static Player's money and spending records, saving and reloading, and the token response
 * mapping. LocatorKit is reset before registering, and the breakdown listener is removed in
 * finally so later tests do not receive its calls.
 */
using System.Collections.Generic;
using Money;
using Newtonsoft.Json;
using Peldenor.Framework.Api;
using Peldenor.Utils;
using Statistics;
using UnityEngine;
using Xunit;

public class CoreTests : Play
{
    [Fact]
    public void JsonManagerRoundTrip()
    {
        var stats = new Stats { TotalSpendingsInEuro = 12.5f };
        stats.AddEvaluation(PaymentEvents.Type.RENT, 2);
        var save = new Save { SerializableMoneyBreakdown = "{}", Stats = stats, Achievements = new List<string> { "First count" } };

        // DeserializedJson fills the given Save from the text; the RENT evaluation list [2] and
        // the achievement list survive the trip.
        Save back = JsonManager.DeserializedJson(new Save(), JsonManager.SerializedObject(save));

        Assert.Equal("{}", back.SerializableMoneyBreakdown);
        Assert.Equal(12.5f, back.Stats.TotalSpendingsInEuro);
        Assert.Equal(new List<int> { 2 }, back.Stats.Evaluations[PaymentEvents.Type.RENT]);
        Assert.Equal(new List<string> { "First count" }, back.Achievements);
        // A number where a Stats object belongs makes deserialization throw.
        Assert.ThrowsAny<System.Exception>(() => JsonManager.DeserializedJson(new Save(), "{\"Stats\": 5}"));
    }

    class Service { }
    interface IService { }
    class Implementation : IService { }
    class Hosted : MonoBehaviour { }

    [Fact]
    public void LocatorKitKeepsOneInstancePerType()
    {
        LocatorKit.reset();
        LocatorKit.registerSingleton<Service>();
        LocatorKit.registerSingleton<IService, Implementation>();
        LocatorKit.registerSingleton<Hosted>();

        // A class registered as a singleton resolves to the same instance each time.
        Assert.Same(LocatorKit.resolve<Service>(), LocatorKit.resolve<Service>());
        Assert.IsType<Implementation>(LocatorKit.resolve<IService>());
        Hosted hosted = LocatorKit.resolve<Hosted>();
        // A MonoBehaviour singleton lives on a GameObject named after the type's full name.
        Assert.Equal(typeof(Hosted).ToString(), hosted.gameObject.name);
        // The implementation was registered only under IService, so resolving it by its own type
        // gives null.
        Assert.Null(LocatorKit.resolve<Implementation>());
    }

    [Fact]
    public void PlayerMoneySpendingAndSession()
    {
        MoneyBreakdown seen = null;
        System.Action<MoneyBreakdown> listener = b => seen = b;
        Player.OnBreakdownChange += listener;
        try
        {
            var money = MoneyRandomizer.BreakdownMoney(2000);
            Player.ChangeMoneyBreakdown(money);
            // The event passes the very breakdown given to ChangeMoneyBreakdown.
            Assert.Same(money, seen);

            // Amounts are in cents: 250 optional and 1000 obligatory cents give 2.5 € + 10 € =
            // 12.5 € in both the month record and the total stats.
            Player.AddSpenting(250, true);
            Player.AddSpenting(1000, false);
            Assert.Equal(12.5f, Player.LastMonthEconomics.GetAmountSpent());
            Assert.Equal(2.5f, Player.LastMonthEconomics.GetOptionalSpending());
            Assert.Equal(10f, Player.LastMonthEconomics.GetObligatorySpending());
            Assert.Equal(12.5f, Player.Stats.TotalSpendingsInEuro);

            // ResetSession announces an empty breakdown and clears both spending records.
            Player.ResetSession();
            Assert.Equal(0, seen.TotalValueInCents);
            Assert.Equal(0f, Player.LastMonthEconomics.GetAmountSpent());
            Assert.Equal(0f, Player.Stats.TotalSpendingsInEuro);
        }
        finally { Player.OnBreakdownChange -= listener; }
    }

    [Fact]
    public void SaveAndLoadRestoreThePlayer()
    {
        Player.ChangeMoneyBreakdown(MoneyRandomizer.BreakdownMoney(4560));
        Player.Stats.AddEvaluation(PaymentEvents.Type.COUNT_MONEY_MINIGAME, 1);
        Player.AchievementNames.Add("First count");
        // The save is written before the reset, so LoadSave restores 4560 cents, the evaluation
        // and the achievement.
        SaveManager.SaveGame();
        Player.ResetSession();

        Player.LoadSave(SaveManager.LoadGame());

        Assert.Equal(4560, Player.GetMoneyBreakdown().TotalValueInCents);
        Assert.Equal(1, Player.Stats.GetEvaluationCount(PaymentEvents.Type.COUNT_MONEY_MINIGAME));
        Assert.Equal(new[] { "First count" }, Player.AchievementNames);
    }

    [Fact]
    public void AccessTokenResponseReadsTokenJson()
    {
        // Snake-case keys fill the properties, and the upper-case SCOPE key still fills Scope.
        var token = JsonConvert.DeserializeObject<AccessTokenResponse>(
            "{\"access_token\":\"abc\",\"expires_in\":3600,\"token_type\":\"Bearer\",\"SCOPE\":\"game\",\"refresh_token\":\"def\"}");
        Assert.Equal("abc", token.AccessToken);
        Assert.Equal(3600, token.ExpiresIn);
        Assert.Equal("Bearer", token.TokenType);
        Assert.Equal("game", token.Scope);
        Assert.Equal("def", token.RefreshToken);
    }
}
