/*
 * Plays the CountAmount and CountChange minigames through the test host and checks popup queueing,
 * achievements, the wallet's balance text and analytics posts. Answers reads the four answer
 * labels in order, and DropZoneAmount formats the drop zone's euro total with two decimals, so the
 * correct choice is found by comparing strings. Results are checked through Player.Stats,
 * Player.AchievementNames and the Save key in PlayerPrefs.
 */
using System.Globalization;
using System.Linq;
using Achievements;
using Analytics;
using GameServer;
using Money;
using Peldenor.Framework;
using Popup;
using UnityEngine;
using Xunit;

public class CountingGameTests : Play
{
    static string[] Answers() => Enumerable.Range(1, 4).Select(i => Text("Answer" + i + "Label")).ToArray();

    static string DropZoneAmount(string suffix = "") => MoneyDropZone.Instance.GetTotalValueInEuros().ToString("F2") + suffix;

    [Fact]
    public void CountTheAmount()
    {
        Load("CountAmount");
        Host.Click("StartGame");
        Host.Run(0.5f);

        string[] answers = Answers();
        // The four choices must all differ, and one of them equals the shown amount.
        Assert.Equal(4, answers.Distinct().Count());
        string correct = DropZoneAmount();
        Assert.Contains(correct, answers);
        Assert.Equal("What is the amount shown on screen?", Text("Question"));

        // A wrong answer opens no popup and the round goes on.
        Host.Click("Answer" + (System.Array.FindIndex(answers, a => a != correct) + 1));
        Host.Run(0.1f);
        Assert.Null(Host.Find("LargePopup"));

        // The right answer counts one evaluation, unlocks First count and saves.
        Host.Click("Answer" + (System.Array.IndexOf(answers, correct) + 1));
        Host.Run(0.1f);
        Assert.Equal("Congratulations!", Text("LargePopupTitle"));
        Assert.Equal(1, Player.Stats.GetEvaluationCount(PaymentEvents.Type.COUNT_MONEY_MINIGAME));
        Assert.Contains("First count", Player.AchievementNames);
        Assert.True(PlayerPrefs.HasKey("Save"));

        // Closing the popup starts a new round whose amount is again among the answers.
        Host.Click("LargePopupButton");
        Host.Run(0.1f);
        Assert.Contains(DropZoneAmount(), Answers());
        Host.Click("EndGame");
        Host.Run(0.1f);
        Assert.Null(Host.Find("CountPanel"));
    }

    [Fact]
    public void CountTheChange()
    {
        Load("CountChange");
        Host.Click("StartGame");
        Host.Run(0.5f);

        var product = Resources.Load<AldaRio.General.ProductList>("ProductList").Products.Single(p => p.Title == Text("ProductTitle"));
        Assert.Equal(product.Cost.ToString("F2") + "€", Text("ProductCost"));
        // The zone holds one of the product's preset breakdowns.
        Assert.Contains(MoneyDropZone.Instance.GetTotalValueInCents(), product.ChangeMinigameMoneyBreakdown.Select(b => b.TotalValueInCents));
        // Change is the zone total minus the cost, e.g. 20.00 − 12.50 → 7.50€.
        string change = (MoneyDropZone.Instance.GetTotalValueInEuros() - product.Cost).ToString("F2") + "€";
        string[] answers = Answers();
        Assert.Contains(change, answers);

        Host.Click("Answer" + (System.Array.IndexOf(answers, change) + 1));
        Host.Run(0.1f);
        Assert.Equal("Congratulations!", Text("LargePopupTitle"));
        Assert.Equal(1, Player.Stats.GetEvaluationCount(PaymentEvents.Type.COUNT_CHANGE_MINIGAME));
        Assert.Equal(new[] { GameResult.PERFECT }, Player.Stats.Evaluations[PaymentEvents.Type.COUNT_CHANGE_MINIGAME]);
    }

    [Fact]
    public void PopupsQueuePerKindAndClose()
    {
        Load("CountAmount");
        // Two large popups and one small one: large popups show one after another, while the small
        // popup shows alongside the first large one.
        PopupManager.ShowPopup(PopupManager.GetUnderpaidInfo());
        PopupManager.ShowPopup(PopupManager.GetInsufficientFundsInfo());
        var small = PopupManager.GetUnderpaidInfo();
        small.PopupType = PopupType.SMALL;
        PopupManager.ShowPopup(small);
        Host.Run(1.1f);
        Assert.Equal("Try Again", Text("LargePopupTitle"));
        Assert.Equal("Try Again", Text("SmallPopupTitle"));

        // Closing the first large popup brings up the queued one; the small popup and the fade
        // stay.
        Host.Click("LargePopupButton");
        Host.Run(1.1f);
        Assert.Equal("Insufficient Funds", Text("LargePopupTitle"));
        Assert.NotNull(Host.Find("SmallPopup"));
        Assert.NotNull(Host.Find("PopupFade"));

        // ClosePopups also drops a large popup queued just before it and removes the fade; a popup
        // shown afterwards appears normally.
        PopupManager.ShowPopup(PopupManager.GetUnderpaidInfo());
        PopupManager.ClosePopups();
        Host.Run(1.1f);
        Assert.Null(Host.Find("LargePopup"));
        Assert.Null(Host.Find("SmallPopup"));
        Assert.Null(Host.Find("PopupFade"));

        PopupManager.ShowPopup(PopupManager.GetUnderpaidInfo());
        Host.Run(1.1f);
        Assert.Equal("Try Again", Text("LargePopupTitle"));
        Assert.NotNull(Host.Find("PopupFade"));
    }

    [Fact]
    public void AchievementsUnlockOnceAndShowAsBadges()
    {
        Load("CountAmount");
        Player.Stats.AddEvaluation(PaymentEvents.Type.COUNT_CHANGE_MINIGAME, GameResult.PERFECT);
        // Checking twice still adds Change maker only once.
        AchievementManager.Instance.CheckAchievements();
        AchievementManager.Instance.CheckAchievements();
        Host.Run(0.1f);
        Assert.Equal(new[] { "Change maker" }, Player.AchievementNames);
        Assert.Equal("Change maker", Text("SmallPopupText"));

        Load("Menu");
        // A name missing from the achievement library gets no badge, so one badge is listed; its
        // second Image holds the badge sprite.
        Player.AchievementNames.Insert(0, "Not in the library");
        Host.Click("Achievements");
        var badges = Host.Find("AchievementList").transform;
        Assert.Equal(1, badges.childCount);
        Assert.Equal("Change maker", badges.GetChild(0).GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.Equal("change-maker", badges.GetChild(0).GetComponentsInChildren<UnityEngine.UI.Image>()[1].sprite.name);
    }

    [Fact]
    public void WalletBalanceFollowsThePlayersMoney()
    {
        Player.ChangeMoneyBreakdown(MoneyRandomizer.BreakdownMoney(1250));
        // Setting 12.50 € before loading shows 812.5€, so loading adds 800 € to the money held;
        // the expected text uses float ToString, which drops trailing zeros, as in 5€.
        Load("CountAmount", false);
        Assert.Equal(812.5f.ToString() + "€", Text("Balance"));

        Player.ChangeMoneyBreakdown(MoneyRandomizer.BreakdownMoney(500));
        Assert.Equal("5€", Text("Balance"));
    }

    [Fact]
    public void AnalyticsReachTheServerOrReportTheError()
    {
        Load("CountAmount");
        string url = AppEngine.Settings.ServerUrl;
        using (var server = new AnalyticsServer(url))
        using (var log = new ConsoleCapture())
        {
            server.Start();
            // 1999 cents are posted as AmountPaid 19.99 with PERFECT as score 2; RunUntil polls
            // until Analytics Sent appears after that amount.
            AnalyticsManager.SendAnalytics(PaymentEvents.Type.COUNT_MONEY_MINIGAME, GameResult.PERFECT, 1999);
            // Sent once the server has answered this very post.
            Assert.True(RunUntil(() => log.Text.Contains("19.99") && log.Text.Substring(log.Text.IndexOf("19.99")).Contains("Analytics Sent")));
            Assert.Contains("\"GameID\":1,\"GameName\":\"COUNT_MONEY_MINIGAME\",\"Score\":2,\"ScoreName\":\"PERFECT\",\"AmountPaid\":19.99,\"GameMonth\":1", log.Text);
        }

        using (var log = new ConsoleCapture())
        {
            // With the server disposed the post fails and a log line reading just 0 appears.
            AnalyticsManager.SendAnalytics(PaymentEvents.Type.COUNT_CHANGE_MINIGAME, GameResult.PERFECT, 2.5f);
            Assert.True(RunUntil(() => log.Text.Split('\n').Contains("0")));
        }

        // In offline mode nothing is sent or logged; the flag is restored in finally for later
        // tests.
        AppEngine.Settings.OfflineVersion = true;
        try
        {
            using var log = new ConsoleCapture();
            AnalyticsManager.SendAnalytics(PaymentEvents.Type.COUNT_CHANGE_MINIGAME, GameResult.PERFECT, 2.5f);
            Host.Run(0.2f);
            Assert.Equal("", log.Text);
        }
        finally { AppEngine.Settings.OfflineVersion = false; }
    }
}
