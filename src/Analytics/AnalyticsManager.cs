/*
 * Turns a payment event into a PaymentAnalytics record and posts it for the current player through
 * RestManager, logging success or the error code. The cents overload converts to euros rounded to
 * two places, e.g. 1999 becomes 19.99, then hands off to the euro overload. Nothing is sent when
 * the settings are marked offline.
 */
using Calendar;
using Peldenor.Rest;
using UnityEngine;

namespace Analytics
{
    public static class AnalyticsManager
    {
        public static void SendAnalytics(PaymentEvents.Type actionType, int evaluation, int paymentAmountInCents)
        {
            float paymentAmountInEuro = paymentAmountInCents / 100f;
            paymentAmountInEuro = (float)System.Math.Round(paymentAmountInEuro, 2);
            
            SendAnalytics(actionType, evaluation, paymentAmountInEuro);
        }
        
        public static void SendAnalytics(PaymentEvents.Type actionType, int evaluation, float paymentAmountInEuro)
        {
            // Settings is null when no AppEngine exists, and in that case sending still goes
            // ahead.
            if (Peldenor.Framework.AppEngine.Settings != null && Peldenor.Framework.AppEngine.Settings.OfflineVersion)
                return;

            // The cast binds before the addition, so an evaluation of 0 becomes the Score whose
            // underlying value is 1.
            Score score = (Score) evaluation + 1;
            int currentMonth = GetCurrentMonth(actionType);
            
            PaymentAnalytics paymentAnalytics = new PaymentAnalytics(Player.ID, actionType, score, paymentAmountInEuro, currentMonth);

            RestManager.SendAnalytics(Player.ID, paymentAnalytics, () =>
            {
                Debug.Log("Analytics Sent");
            }, error =>
            {
                Debug.Log(error.Code);
            });
        }

        private static int GetCurrentMonth(PaymentEvents.Type actionType)
        {
            // These three event types report month 0. All others report the calendar's MonthCount
            // plus one, e.g. 2 becomes 3.
            if (actionType == PaymentEvents.Type.PAY_GIVEN_UP ||
                actionType == PaymentEvents.Type.PAY_MINIGAME || 
                actionType == PaymentEvents.Type.COUNT_CHANGE_MINIGAME)
            {
                return 0;
            }

            return CalendarManager.Instance.CurrentMonth.MonthCount + 1;
            
        }
    }
}
