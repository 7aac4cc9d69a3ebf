using System;
using System.Collections.Generic;

namespace Statistics
{
    /// <summary>
    /// The player's running statistics, saved with the game.
    /// </summary>
    [Serializable]
    public class Stats
    {
        public float TotalSpendingsInEuro;

        /// <summary>
        /// Every evaluation recorded for each kind of event, in the order they came.
        /// </summary>
        public Dictionary<PaymentEvents.Type, List<int>> Evaluations = new Dictionary<PaymentEvents.Type, List<int>>();

        public void AddEvaluation(PaymentEvents.Type type, int evaluation)
        {
            if (!Evaluations.TryGetValue(type, out List<int> results))
            {
                results = new List<int>();
                Evaluations[type] = results;
            }

            results.Add(evaluation);
        }

        public int GetEvaluationCount(PaymentEvents.Type type)
        {
            return Evaluations.TryGetValue(type, out List<int> results) ? results.Count : 0;
        }
    }
}
