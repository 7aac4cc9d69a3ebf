using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Money
{
    /// <summary>
    /// Builds a breakdown one piece at a time, weighted towards the largest denomination that still
    /// fits the remainder.
    /// </summary>
    public static class MoneyRandomizer
    {
        /// <summary>
        /// Breaks down an amount given in cents into real Euro denominations.
        /// </summary>
        /// <param name="totalCents">Amount in cents to be broken down</param>
        /// <param name="availableDenominations">Which money denominations can be used</param>
        /// <param name="settings">
        /// Settings that impact the likelines of getting a certain random combination of bills and coins
        /// </param>
        /// <returns>A MoneyBreakdown which can be used to get the total and how many bills and coins were used</returns>
        public static MoneyBreakdown BreakdownMoney(
            int totalCents,
            MoneyDenomination[] availableDenominations,
            RandomizerSettings settings = default)
        {
            // A default(RandomizerSettings), with every chance at 0, counts as unset and is
            // replaced by Default.
            if (settings.Equals(default(RandomizerSettings)))
            {
                settings = RandomizerSettings.Default;
            }
            
            var breakdown = new MoneyBreakdown(0);
            int remainingCents = totalCents;
            // Caps the number of pieces drawn. If the cap is reached while cents remain, the
            // breakdown falls short of totalCents.
            const int MAX_ITERATIONS = 1000;
            int iterations = 0;

            while (remainingCents > 0 && iterations < MAX_ITERATIONS)
            {
                iterations++;

                MoneyDenomination[] availableForCurrentStep =
                    GetAvailableDenominations(remainingCents, availableDenominations);

                if (availableForCurrentStep.Length == 0)
                {
                    // Happens once the remainder is below the smallest available denomination.
                    // Those cents stay uncovered.
                    break;
                }

                // Only denominations no larger than the remainder are offered, so remainingCents
                // never goes below 0.
                MoneyDenomination selectedDenomination = SelectRandomDenomination(availableForCurrentStep, settings);

                breakdown.AddDenomination(selectedDenomination, 1);
                remainingCents -= selectedDenomination.ValueInCents;
            }

            return breakdown;
        }
        
        /// <summary>
        /// Breaks down an amount given in cents into real Euro denominations.
        /// Uses only the most common bills and coins.
        /// </summary>
        /// <param name="totalCents">Amount in cents to be broken down</param>
        /// <param name="settings">
        /// Settings that impact the likelines of getting a certain random combination of bills and coins
        /// </param>
        /// <returns>A MoneyBreakdown which can be used to get the total and how many bills and coins were used</returns>
        public static MoneyBreakdown BreakdownMoney(
            int totalCents,
            RandomizerSettings settings = default)
        {
            return BreakdownMoney(totalCents, EuroDenominations.Common, settings);
        }

        private static MoneyDenomination[] GetAvailableDenominations(
            int remainingCents,
            MoneyDenomination[] allDenominations)
        {
            // Sorted descending so that index 0 is the largest fitting piece and gets
            // highestChance.
            return allDenominations
                .Where(d => d.ValueInCents <= remainingCents)
                .OrderByDescending(d => d.ValueInCents)
                .ToArray();
        }

        private static MoneyDenomination SelectRandomDenomination(
            MoneyDenomination[] availableDenominations,
            RandomizerSettings settings)
        {
            if (availableDenominations.Length == 1)
            {
                return availableDenominations[0];
            }

            float[] probabilities = CalculateProbabilities(availableDenominations.Length, settings);

            // The float overload of Random.Range includes 1, so randomValue can reach the top of
            // the cumulative sum.
            float randomValue = Random.Range(0f, 1f);

            float cumulative = 0f;
            for (int i = 0; i < availableDenominations.Length && i < probabilities.Length; i++)
            {
                cumulative += probabilities[i];
                if (randomValue <= cumulative)
                {
                    return availableDenominations[i];
                }
            }

            // Reached if float rounding leaves the cumulative sum just under randomValue. Falls
            // back to the largest piece.
            return availableDenominations[0];
        }

        private static float[] CalculateProbabilities(int denominationCount, RandomizerSettings settings)
        {
            var probabilities = new float[denominationCount];

            // Only the three largest fitting denominations get a weight. The rest keep 0, so the
            // loop in SelectRandomDenomination never picks them.
            int effectiveChoices = Mathf.Min(3, denominationCount);

            switch (effectiveChoices)
            {
                case 1:
                    probabilities[0] = 1f;
                    break;

                case 2:
                    probabilities[0] = settings.highestChance;
                    // Second weight is the complement of the first, e.g. 0.7 leaves 0.3.
                    probabilities[1] = 1f - settings.highestChance;
                    break;

                case 3:
                    probabilities[0] = settings.highestChance;
                    probabilities[1] = settings.secondChance;
                    // The third weight takes whatever is left, so thirdChance has no effect here.
                    // For 700 cents with Common, Default gives €5 0.7, €2 0.2 and €1 0.1.
                    probabilities[2] = 1f - settings.highestChance - settings.secondChance;
                    break;

                default:
                    probabilities[0] = settings.highestChance;
                    probabilities[1] = settings.secondChance;
                    probabilities[2] = settings.thirdChance;

                    float remainingProb = 1f - settings.highestChance - settings.secondChance - settings.thirdChance;
                    int remainingChoices = effectiveChoices - 3;

                    if (remainingChoices > 0)
                    {
                        float probPerRemaining = remainingProb / remainingChoices;
                        for (int i = 3; i < effectiveChoices; i++)
                        {
                            probabilities[i] = probPerRemaining;
                        }
                    }

                    break;
            }

            return probabilities;
        }

        [System.Serializable]
        public struct RandomizerSettings
        {
            /// <summary>
            /// Range only limits the inspector sliders. Values set from code, e.g. through
            /// SetRandomizerSettings, are not clamped here.
            /// </summary>
            [Range(0.4f, 0.9f)] public float highestChance;
            [Range(0.1f, 0.4f)] public float secondChance;
            [Range(0.05f, 0.3f)] public float thirdChance;
            
            public static RandomizerSettings Default => new()
            {
                highestChance = 0.7f,
                secondChance = 0.2f,
                thirdChance = 0.1f
            };
        }
    }
}
