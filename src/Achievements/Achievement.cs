using System;
using UnityEngine;

namespace Achievements
{
    /// <summary>
    /// Unlocked once the player's stats hold at least RequiredCount evaluations of EventType.
    /// </summary>
    [Serializable]
    public struct Achievement
    {
        public string Name;
        public Sprite Icon;
        public PaymentEvents.Type EventType;
        public int RequiredCount;
    }
}
