/*
 * Flat record of one payment event as sent to analytics, storing the event type and the score both
 * as numbers and as enum names.
 */
namespace Analytics
{
    public struct PaymentAnalytics
    {
        public string UserID;

        public int GameID;
        public string GameName;
        
        public int Score;
        public string ScoreName;

        public float AmountPaid;
        public int GameMonth; // Month when the user payd the minigame

        public PaymentAnalytics(string userID, PaymentEvents.Type actionType, Score score, float amountPaid, int gameMonth)
        {
            UserID = userID;
            GameID = (int) actionType;
            GameName = actionType.ToString();
            Score = (int) score;
            // For a value with no named member, such as a shifted score past the last one,
            // ToString gives the number as text.
            ScoreName = score.ToString();
            AmountPaid = amountPaid;
            GameMonth = gameMonth;
        }
    }
}
