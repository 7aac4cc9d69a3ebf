using System;
using UnityEngine;

namespace PaymentEvents
{
    /// <summary>
    /// The minigames, the calendar's bills, and NO_EVENT (the default) for a day without one.
    /// </summary>
    public enum Type
    {
        NO_EVENT,
        COUNT_MONEY_MINIGAME,
        COUNT_CHANGE_MINIGAME,
        PAY_MINIGAME,
        PAY_GIVEN_UP,
        SHOPPING_EVENT,
        RENT,
        ELECTRICITY,
        WATER,
        PHONE,
        CINEMA,
        RESTAURANT
    }

    [Serializable]
    public struct PaymentEvent
    {
        public Type Type;
        public string Name;
        public string Description;
        public Sprite CalendarIcon;
        public Color IconColor;
        public Sprite DetailsBackgroundSprite;
        public int AverageCostInCents;
        public bool IsCostRandomized;
        public bool IsEventOptional;
    }
}
