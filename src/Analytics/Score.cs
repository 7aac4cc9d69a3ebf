namespace Analytics
{
    /// <summary>
    /// The score sent with the analytics, one above the evaluation it reports.
    /// </summary>
    public enum Score
    {
        PERFECT = 2,
        OVERPAID = 3
    }

    /// <summary>
    /// Evaluations recorded in Stats and sent with the analytics.
    /// </summary>
    public static class GameResult
    {
        public const int PERFECT = 1;
        public const int OVERPAID = 2;
    }
}
