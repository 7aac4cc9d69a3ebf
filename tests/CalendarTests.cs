/*
 * Drives the Calendar scene through the shared test host and checks how a month fills the day
 * grid, how bills are paid or refused, how days and months advance, and how MonthGenerator places
 * bills. Private fields of CalendarManager and DayContainer are read by name through Field, bills
 * come from the EventLibrary resource, and cells are found by the sprite on their event icon. Pay
 * and ClosePopup click and then advance simulated time before the next assertion.
 */
using System;
using System.Linq;
using Calendar;
using Money;
using PaymentEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CalendarTests : Play
{
    static readonly Event_Library Library = Resources.Load<Event_Library>("EventLibrary");

    /// <summary>
    /// The grid starts at the Sunday column: the tests map DayOfWeek, where Sunday is 0, straight
    /// onto a cell index.
    /// </summary>
    static DayContainer[] Cells() => (DayContainer[])Field(CalendarManager.Instance, "dayContainers");
    static T Part<T>(DayContainer cell, string field) => (T)Field(cell, field);
    /// <summary>
    /// Searches obligatory events before optional ones; First throws when no event has the type.
    /// </summary>
    static PaymentEvent Bill(PaymentEvents.Type type) => Library.ObligatoryEvents.Concat(Library.OptionalEvents).First(e => e.Type == type);

    /// <summary>
    /// Only cells with an active icon count, so a hidden icon that still holds an old sprite is
    /// never matched.
    /// </summary>
    static DayContainer CellWithIcon(string icon) =>
        Cells().First(c => Part<Image>(c, "eventIcon").gameObject.activeSelf && Part<Image>(c, "eventIcon").sprite.name == icon);

    static string PopupText(string start) => Host.Find("LargePopupText", g => g.GetComponent<TMP_Text>().text.StartsWith(start))?.GetComponent<TMP_Text>().text;

    static void Pay()
    {
        Host.Click("Pay");
        Host.Run(0.1f);
    }

    static void ClosePopup()
    {
        Host.Click("LargePopupButton");
        Host.Run(1.2f);
    }

    [Fact]
    public void AMonthStartsWithItsBillsAndTheSalary()
    {
        // Right after loading, the New Month popup must be open and the player must hold 80000
        // cents, 800.00 €.
        Load("Calendar", false);
        Assert.Equal("New Month", Text("LargePopupTitle"));
        Assert.Equal(80000, Player.GetMoneyBreakdown().TotalValueInCents);

        // The month follows today's real date, so the expected length and first weekday change
        // with the system clock.
        DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        Month month = CalendarManager.Instance.CurrentMonth;
        Assert.Equal(DateTime.DaysInMonth(first.Year, first.Month), month.Days.Length);
        Assert.Equal(first.DayOfWeek.ToString(), month.FirstDay.Name);
        Assert.All(Library.ObligatoryEvents, bill => Assert.Single(month.Days, day => day.PaymentEventType == bill.Type));

        DayContainer[] cells = Cells();
        int firstCell = (int)first.DayOfWeek;
        for (int i = 0; i < cells.Length; i++)
        {
            // Example: 31 days starting on a Wednesday put days 1 to 31 in cells 3 to 33, and
            // every other cell hides its text.
            int dayIndex = i - firstCell;
            bool inMonth = dayIndex >= 0 && dayIndex < month.Days.Length;
            Assert.Equal(inMonth, Part<TMP_Text>(cells[i], "text").gameObject.activeSelf);
            Assert.Equal(dayIndex == 0, Part<GameObject>(cells[i], "currentDayImageGO").activeSelf);
            if (!inMonth) continue;
            Assert.Equal((dayIndex + 1).ToString(), Part<TMP_Text>(cells[i], "text").text);
            var type = month.Days[dayIndex].PaymentEventType;
            Image icon = Part<Image>(cells[i], "eventIcon");
            // A cell shows an icon exactly when its day has a bill, with that bill's CalendarIcon;
            // a cell without a bill is clickable only when it is today.
            Assert.Equal(type != PaymentEvents.Type.NO_EVENT, icon.gameObject.activeSelf);
            if (type != PaymentEvents.Type.NO_EVENT) Assert.Equal(Bill(type).CalendarIcon.name, icon.sprite.name);
            else Assert.Equal(dayIndex == 0, Part<Button>(cells[i], "button").interactable);
        }
    }

    [Fact]
    public void PayingABill()
    {
        Load("Calendar");
        // Gives the player 8 × €50 + 1 × €20 = 420.00 €, above the 350 € rent.
        var fifty = EuroDenominations.Common[0];
        var money = new MoneyBreakdown(0);
        money.AddDenomination(fifty, 8);
        money.AddDenomination(EuroDenominations.Common[1], 1);
        Player.ChangeMoneyBreakdown(money);
        // The rest of the test runs with a null entry appended to the second panel's controller
        // list.
        var panels = (AldaRio.General.PanelInfo[])Field(AldaRio.General.PanelManager.Instance, "panels");
        panels[1].PanelControllers = panels[1].PanelControllers.Append(null).ToArray();

        CellWithIcon("rent").StartEvent();
        Host.Run(1);
        Assert.Equal("Rent", Text("BillName"));
        Assert.Equal("The rent of your flat is due.", Text("BillDescription"));
        Assert.Equal("350.00€", Text("BillCost"));
        Assert.Equal(42000, Wallet.Instance.GetBreakdown().TotalValueInCents);

        // Six €50 notes make 300 €, short of the 350 € rent.
        for (int i = 0; i < 6; i++) Host.Drag("€50", "DropZone");
        Assert.Equal(30000, MoneyDropZone.Instance.GetTotalValueInCents());
        // An underpaid bill shows Try Again and takes nothing, so the player still holds 420 €.
        Pay();
        Assert.Equal("Try Again", Text("LargePopupTitle"));
        Assert.Equal(42000, Player.GetMoneyBreakdown().TotalValueInCents);
        ClosePopup();

        // The seventh note makes exactly 350 €: 420 − 350 leaves 70 €, shown as 70€ without
        // decimals.
        Host.Drag("€50", "DropZone");
        Pay();
        Assert.Equal("You made a perfect payment!", PopupText("You"));
        Assert.Equal(7000, Player.GetMoneyBreakdown().TotalValueInCents);
        Assert.Equal("70€", Text("Balance"));
        // A perfect rent payment is booked as obligatory spending, counted as one evaluation,
        // unlocks Rent paid and writes the Save key.
        Assert.Equal(350f, Player.LastMonthEconomics.GetObligatorySpending());
        Assert.Equal(1, Player.Stats.GetEvaluationCount(PaymentEvents.Type.RENT));
        Assert.Contains("Rent paid", Player.AchievementNames);
        Assert.True(PlayerPrefs.HasKey("Save"));
        ClosePopup();
        Assert.NotNull(Host.Find("CalendarPanel"));

        // Paying €20 and getting 5 € back means the phone bill is 15 €: 70 − 15 = 55 € left and
        // spending rises from 350 to 365 €.
        PaymentEventManager.Instance.StartEvent(Bill(PaymentEvents.Type.PHONE));
        Host.Run(1);
        Host.Drag("€20", "DropZone");
        Pay();
        Assert.Equal("You change is: 5€", PopupText("You change"));
        Assert.Equal(5500, Player.GetMoneyBreakdown().TotalValueInCents);
        Assert.Equal(365f, Player.LastMonthEconomics.GetAmountSpent());
    }

    [Fact]
    public void ABillAboveThePlayersMoneyIsRefused()
    {
        Load("Calendar");
        Player.ChangeMoneyBreakdown(MoneyRandomizer.BreakdownMoney(1000));
        // Rent of 350 € against 10 € shows Insufficient Funds and never opens the payment panel.
        PaymentEventManager.Instance.StartEvent(Bill(PaymentEvents.Type.RENT));
        Host.Run(1);
        Assert.Equal("Insufficient Funds", Text("LargePopupTitle"));
        Assert.Null(Host.Find("PaymentPanel"));
    }

    [Fact]
    public void GroceriesAreOrderedAndPaidAsOneBill()
    {
        Load("Calendar");
        CellWithIcon("groceries").StartEvent();
        Host.Run(1);
        Assert.Equal("Groceries", Text("BillName"));
        var products = Resources.Load<AldaRio.General.ProductList>("ProductList").Products;
        string[] order = Text("BillDescription").Split(", ");
        Assert.Equal(3, order.Distinct().Count());
        // Single throws unless each title names exactly one product; the three prices must add up
        // to the shown cost.
        float total = order.Sum(title => products.Single(p => p.Title == title).Cost);
        Assert.Equal(total.ToString("F2") + "€", Text("BillCost"));
    }

    [Fact]
    public void DaysPassAndTheNextMonthStarts()
    {
        Load("Calendar");
        DayContainer[] cells = Cells();
        int firstCell = (int)Enum.Parse<DayOfWeek>(CalendarManager.Instance.CurrentMonth.FirstDay.Name);
        // One step ahead: yesterday's cell loses its button and marker, and the next cell becomes
        // today.
        Host.Click("NextDay");
        Assert.False(Part<Button>(cells[firstCell], "button").interactable);
        Assert.False(Part<GameObject>(cells[firstCell], "currentDayImageGO").activeSelf);
        Assert.True(Part<GameObject>(cells[firstCell + 1], "currentDayImageGO").activeSelf);

        // These cents reappear in the summary below as 12€ optional and 350€ obligatory.
        Player.AddSpenting(1200, true);
        Player.AddSpenting(35000, false);
        Month ended = CalendarManager.Instance.CurrentMonth;
        // Starts at 1 because one day was already advanced, so Days.Length steps in all carry the
        // calendar past the last day.
        for (int i = 1; i < ended.Days.Length; i++) CalendarManager.Instance.NextDay();
        Host.Run(0.1f);

        Assert.Equal("Well Done", Text("LargePopupTitle"));
        string nl = Environment.NewLine;
        Assert.Equal("This month you spent" + nl + "Obligatory spending: 350€" + nl + "Optional spending: 12€" + nl + "Total: 362€", Text("LargePopupText"));
        Month next = CalendarManager.Instance.CurrentMonth;
        Assert.Equal(ended.MonthCount + 1, next.MonthCount);
        // The new month starts the weekday after the old one ends, wrapping with % 7 so Saturday
        // (6) leads to Sunday (0).
        Assert.Equal(((int)Enum.Parse<DayOfWeek>(ended.LastDay.Name) + 1) % 7, (int)Enum.Parse<DayOfWeek>(next.FirstDay.Name));
        // After the rollover the player holds 160000 cents and the monthly spending starts again
        // at 0.
        Assert.Equal(160000, Player.GetMoneyBreakdown().TotalValueInCents);
        Assert.Equal(0f, Player.LastMonthEconomics.GetAmountSpent());

        // The summary popup comes before the New Month popup, which shows once it closes.
        ClosePopup();
        Assert.Equal("New Month", Text("LargePopupTitle"));
    }

    [Fact]
    public void BillsOfTheNextMonthOpen()
    {
        Load("Calendar");
        int days = CalendarManager.Instance.CurrentMonth.Days.Length;
        for (int i = 0; i < days; i++) Host.Click("NextDay");
        Host.Run(0.1f);
        ClosePopup();
        ClosePopup();
        Assert.Null(Host.Find("LargePopupTitle"));

        // A cell reused for a day without a bill starts nothing, even as today.
        DayContainer reused = Cells().First(c => Part<Image>(c, "eventIcon").gameObject.activeSelf && Part<Image>(c, "eventIcon").sprite.name is not ("rent" or "phone"));
        // SetDay overwrites the cell with a bill-free day, so StartEvent opens nothing even as
        // today; rent and phone cells are skipped so the search below still finds one.
        reused.SetDay(new Day { DayOfTheMonth = 1 }, new PaymentEvent { Type = PaymentEvents.Type.NO_EVENT });
        reused.SetAsCurrentDay();
        reused.StartEvent();
        Host.Run(1);
        Assert.Null(Host.Find("PaymentPanel"));
        Assert.Null(Host.Find("LargePopupTitle"));

        // The or pattern tests the sprite name against both names: the cell shows a rent or phone
        // icon and is not today, yet clicking it still opens its bill.
        DayContainer cell = Cells().First(c => !Part<GameObject>(c, "currentDayImageGO").activeSelf && Part<Image>(c, "eventIcon").gameObject.activeSelf
            && Part<Image>(c, "eventIcon").sprite.name is "rent" or "phone");
        PaymentEvent bill = Library.ObligatoryEvents.First(e => e.CalendarIcon.name == Part<Image>(cell, "eventIcon").sprite.name);
        Host.Click(cell.name);
        Host.Run(1);
        Assert.Equal(bill.Name, Text("BillName"));
        // The shown cost is the average in cents over 100 with two decimals, e.g. 35000 → 350.00€.
        Assert.Equal((bill.AverageCostInCents / 100f).ToString("F2") + "€", Text("BillCost"));
    }

    [Fact]
    public void MonthGeneratorSpreadsTheBills()
    {
        // A 30-day month after a Saturday starts on Sunday, so day 29 is again a Sunday and day 30
        // a Monday.
        Month month = new MonthGenerator(Library).GenerateMonth(30, new Day { Name = "Saturday" }, 5);
        Assert.Equal(5, month.MonthCount);
        Assert.Equal("Sunday", month.FirstDay.Name);
        Assert.Equal("Monday", month.LastDay.Name);
        // Zero-based day windows, one per obligatory bill in library order; each bill must land
        // inside its own window.
        int[][] segments = { new[] { 3, 4, 5 }, new[] { 10, 11, 12 }, new[] { 18, 19, 20 }, new[] { 25, 26, 27 } };
        for (int i = 0; i < 4; i++)
            Assert.Contains(Array.FindIndex(month.Days, d => d.PaymentEventType == Library.ObligatoryEvents[i].Type), segments[i]);
        Assert.All(Library.OptionalEvents, bill => Assert.Contains(month.Days, d => d.PaymentEventType == bill.Type));
        Assert.Equal(PaymentEvents.Type.NO_EVENT, month.Days[29].PaymentEventType);

        // An unknown weekday name like Someday gives a month starting on Saturday.
        Assert.Equal("Saturday", new MonthGenerator(Library).GenerateMonth(28, new Day { Name = "Someday" }, 0).FirstDay.Name);
    }
}
