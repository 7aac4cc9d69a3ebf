using System;
using Money;
using PaymentEvents;
using Popup;
using UnityEngine;

namespace Calendar
{
    /// <summary>
    /// Runs the months: lays the current month on the day cells, moves today on, and at each month's
    /// start pays the salary and announces it. The first month is the real one of today's date.
    /// </summary>
    public class CalendarManager : MonoBehaviour
    {
        [SerializeField] private Event_Library eventLibrary;

        /// <summary>
        /// A week grid, Sunday first; cells before the first day and after the last are left out.
        /// </summary>
        [SerializeField] private DayContainer[] dayContainers;

        private static CalendarManager instance;
        public static CalendarManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<CalendarManager>();
                }

                return instance;
            }
        }

        public Month CurrentMonth { get; private set; }

        private MonthGenerator monthGenerator;
        private DateTime monthDate;
        private int currentDayIndex;

        private void Awake()
        {
            instance = this;
            monthGenerator = new MonthGenerator(eventLibrary);
        }

        private void Start()
        {
            DateTime today = DateTime.Today;
            monthDate = new DateTime(today.Year, today.Month, 1);
            Day lastDayOfPreviousMonth = new Day { Name = monthDate.AddDays(-1).DayOfWeek.ToString() };
            StartMonth(lastDayOfPreviousMonth, 0);
        }

        /// <summary>
        /// Moves today on; after the month's last day the month is summed up and the next one starts.
        /// </summary>
        public void NextDay()
        {
            currentDayIndex++;
            if (currentDayIndex < CurrentMonth.Days.Length)
            {
                ShowMonth();
                return;
            }

            // Built now, so it shows the month that has just ended.
            PopupManager.ShowPopup(PopupManager.GetMonthEconomicsInfo());
            monthDate = monthDate.AddMonths(1);
            StartMonth(CurrentMonth.LastDay, CurrentMonth.MonthCount + 1);
        }

        private void StartMonth(Day lastDayOfPreviousMonth, int monthCount)
        {
            CurrentMonth = monthGenerator.GenerateMonth(monthDate.Month, monthDate.Year, lastDayOfPreviousMonth, monthCount);
            currentDayIndex = 0;

            int salaryInCents = Mathf.RoundToInt(Player.SALARY * 100);
            Player.ChangeMoneyBreakdown(Player.GetMoneyBreakdown() + MoneyRandomizer.BreakdownMoney(salaryInCents));
            PopupManager.ShowPopup(PopupManager.GetMonthStartInfo());
            Player.LastMonthEconomics = new MonthEconomics();

            ShowMonth();
        }

        private void ShowMonth()
        {
            int firstCell = (int)Enum.Parse<DayOfWeek>(CurrentMonth.FirstDay.Name);
            for (int i = 0; i < dayContainers.Length; i++)
            {
                int dayIndex = i - firstCell;
                if (dayIndex < 0 || dayIndex >= CurrentMonth.Days.Length)
                {
                    dayContainers[i].DayOutOfMonth();
                    continue;
                }

                Day day = CurrentMonth.Days[dayIndex];
                dayContainers[i].SetDay(day, GetPaymentEvent(day.PaymentEventType));
                if (dayIndex < currentDayIndex)
                {
                    dayContainers[i].DayPassed();
                }
                else if (dayIndex == currentDayIndex)
                {
                    dayContainers[i].SetAsCurrentDay();
                }
            }
        }

        /// <summary>
        /// The library's event of that type; a day without one gets the default, NO_EVENT.
        /// </summary>
        private PaymentEvent GetPaymentEvent(PaymentEvents.Type type)
        {
            foreach (PaymentEvent paymentEvent in eventLibrary.ObligatoryEvents)
            {
                if (paymentEvent.Type == type) return paymentEvent;
            }

            foreach (PaymentEvent paymentEvent in eventLibrary.OptionalEvents)
            {
                if (paymentEvent.Type == type) return paymentEvent;
            }

            return default;
        }
    }
}
