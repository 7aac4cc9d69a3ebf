using UnityEngine;

namespace PaymentEvents
{
    /// <summary>
    /// The bills MonthGenerator lays on a month: obligatory ones spread evenly, optional ones every few days.
    /// </summary>
    [CreateAssetMenu]
    public class Event_Library : ScriptableObject
    {
        public PaymentEvent[] ObligatoryEvents;
        public PaymentEvent[] OptionalEvents;
    }
}
