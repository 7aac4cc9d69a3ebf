using System;

namespace Calendar
{
    [Serializable]
    public class Day
    {
        /// <summary>
        /// English weekday name, "Sunday" to "Saturday".
        /// </summary>
        public string Name;
        public int DayOfTheMonth;
        public PaymentEvents.Type PaymentEventType;
    }
}
