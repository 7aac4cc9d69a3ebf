/*
 * Builds one month of days that continues the weekday cycle from the previous month's last day,
 * then places payment event types on the days. Obligatory events are placed first, near the
 * centers of equal segments with a small random shift. Optional events follow at gaps of 2 or 3
 * days, so they fill around the obligatory ones. FindFreeDayNear resolves collisions for both
 * passes, and the unseeded Random makes each generator's layout differ.
 */
using System;
using UnityEngine;
using PaymentEvents;

namespace Calendar
{
    [Serializable]
    public class Month
    {
        public Day FirstDay;
        public Day LastDay;
        public Day[] Days;
        public int MonthCount;
    }

    public class MonthGenerator
    {
        private Event_Library eventLibrary;
        private System.Random random;

        public MonthGenerator(Event_Library library)
        {
            eventLibrary = library;
            random = new System.Random();
        }

        /// <summary>
        /// daysInMonth must be at least 1, because Days[0] and Days[daysInMonth - 1] are read right
        /// after generation.
        /// </summary>
        public Month GenerateMonth(int daysInMonth, Day lastDayOfPreviousMonth, int monthCount)
        {
            Month month = new Month();
            month.Days = new Day[daysInMonth];

            GenerateDaysWithNames(month, daysInMonth, lastDayOfPreviousMonth);
            month.FirstDay = month.Days[0];
            month.LastDay = month.Days[daysInMonth - 1];
            AssignObligatoryEvents(month);
            AssignOptionalEvents(month);
            month.MonthCount = monthCount;
            
            return month;
        }

        private void GenerateDaysWithNames(Month month, int daysInMonth, Day lastDayOfPreviousMonth)
        {
            string[] daysOfTheWeek = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
            // IndexOf returns -1 when the previous name is not one of the seven strings, and the
            // check below handles that case.
            int startIndex = Array.IndexOf(daysOfTheWeek, lastDayOfPreviousMonth.Name);

            if (startIndex == -1)
            {
                // Falls back to index 5 ("Friday"), so day 1 becomes "Saturday".
                startIndex = 5; 
            }

            for (int i = 0; i < daysInMonth; i++)
            {
                // Example: a previous last day of "Tuesday" gives index 2, so day 1 is index 3
                // "Wednesday" and day 5 wraps to 7 % 7 = 0, "Sunday".
                string dayOfWeek = daysOfTheWeek[(startIndex + 1 + i) % daysOfTheWeek.Length];

                month.Days[i] = new Day
                {
                    Name = dayOfWeek,
                    DayOfTheMonth = i + 1,
                    PaymentEventType = PaymentEvents.Type.NO_EVENT,
                };
            }
        }

        private void AssignObligatoryEvents(Month month)
        {
            if (eventLibrary.ObligatoryEvents == null || eventLibrary.ObligatoryEvents.Length == 0) return;
            
            int totalDays = month.Days.Length;
            // At most four obligatory events are placed; library entries after the first four are
            // ignored.
            int obligatoryCount = Mathf.Min(4, eventLibrary.ObligatoryEvents.Length);
            // Example: 30 days and 4 events give a width of 7.5, segment centers of 3.75, 11.25,
            // 18.75 and 26.25, and preferred indices 4, 11, 19 and 26 before the random shift.
            float segmentWidth = (float)totalDays / obligatoryCount;
            
            for (int i = 0; i < obligatoryCount; i++)
            {
                var segmentCenter = segmentWidth * i + segmentWidth * 0.5f;
                // The upper bound of Next is exclusive, so the shift is -1, 0 or 1.
                var daysOffset = random.Next(-1, 2);
                var preferred = Mathf.Clamp(Mathf.RoundToInt(segmentCenter) + daysOffset, 0, totalDays - 1);
                int day = FindFreeDayNear(month, preferred);

                // When no free day is found, this obligatory event is skipped for the month.
                if (day != -1) 
                {
                    month.Days[day].PaymentEventType = eventLibrary.ObligatoryEvents[i].Type;
                }
            }
        }
        
        private void AssignOptionalEvents(Month month)
        {
            if (eventLibrary.OptionalEvents == null || eventLibrary.OptionalEvents.Length == 0) return;

            int totalDays = month.Days.Length;
            int assigned = 0;
            int currentDay = 0;

            while (currentDay < totalDays)
            {
                // The gap is 2 or 3, since the upper bound of Next is exclusive.
                int gap = random.Next(2, 4);
                currentDay += gap;
                if (currentDay >= totalDays) break;

                int day = FindFreeDayNear(month, currentDay);
                if (day != -1)
                {
                    // The modulo cycles through the optional events in order; with three of them,
                    // the types go 0, 1, 2, 0, and so on.
                    month.Days[day].PaymentEventType = eventLibrary.OptionalEvents[assigned % eventLibrary.OptionalEvents.Length].Type;
                    assigned++;
                }

                // When a free day is found, the next gap is counted from the day actually used,
                // not from the preferred one.
                currentDay = day + 1; 
            }
        }

        private int FindFreeDayNear(Month month, int preferredDay)
        {
            int totalDays = month.Days.Length;
            // The clamp limits the preferred index to 0 through totalDays - 2. With 30 days, a
            // request for 29 becomes 28.
            preferredDay = Mathf.Clamp(preferredDay, 0, totalDays - 2);

            if (month.Days[preferredDay].PaymentEventType == PaymentEvents.Type.NO_EVENT)
            {
                return preferredDay;
            }

            // Alternates left then right at growing offsets, so the left side wins at equal
            // distance. Left stops at index 1 and right stops below totalDays - 2, so with 30 days
            // the neighbours tried lie in 1 through 27.
            for (int offset = 1; offset < totalDays - 2; offset++)
            {
                int left = preferredDay - offset;
                if (left >= 1 && month.Days[left].PaymentEventType == PaymentEvents.Type.NO_EVENT)
                {
                    return left;
                }

                int right = preferredDay + offset;
                if (right < totalDays - 2 && month.Days[right].PaymentEventType == PaymentEvents.Type.NO_EVENT)
                {
                    return right;
                }
            }

            // Returns -1 when no free day is in range, and both callers then skip the assignment.
            return -1;
        }

        private PaymentEvent CreateEmptyEvent()
        {
            return new PaymentEvent
            {
                Type = PaymentEvents.Type.NO_EVENT,
                Name = "",
                Description = "",
                DetailsBackgroundSprite = null,
                AverageCostInCents = 0,
                IsCostRandomized = false,
                IsEventOptional = false
            };
        }

        public Month GenerateMonth(int month, int year, Day lastDayOfPreviousMonth,int monthCount)
        {
            // DaysInMonth takes the year into account, so month 2 of a leap year yields 29 days.
            var realDaysInMonth = DateTime.DaysInMonth(year, month);
            return GenerateMonth(realDaysInMonth, lastDayOfPreviousMonth, monthCount);
        }
    }
}
