/*
 * Generates random euro breakdowns through one globally reachable component.
 * GenerateRandomBreakdown can first raise the amount using the inspector thresholds, then converts
 * it to cents and picks the Common or All pool. It passes both, with the stored settings, to
 * MoneyRandomizer.BreakdownMoney. Instance is null until this component's Awake has run.
 */
using Money;
using UnityEngine;

namespace Money
{
    public class MoneyManager : MonoBehaviour
    {
        [Header("Input Settings")] [SerializeField]
        private float euroAmount = 75f;

        [SerializeField] private bool useCommonDenominations = true;

        [Header("Randomizer Settings")]
        [SerializeField] private MoneyRandomizer.RandomizerSettings randomizerSettings =
            MoneyRandomizer.RandomizerSettings.Default;
        
        /// <summary>
        /// An amount in the range from Treshold up to but not including Value is raised to Value;
        /// entries are checked in array order and the first match wins.
        /// </summary>
        [SerializeField] private Threshold[] thresholds;

        [System.Serializable]
        private struct Threshold
        {
            public float Treshold;
            public float Value;
        }

        private static MoneyManager instance;

        public static MoneyManager Instance => instance;

        private void Awake()
        {
            // Whichever instance runs Awake last replaces any earlier one as Instance.
            instance = this;
        }

        public MoneyBreakdown GenerateRandomBreakdown(
            float euroAmount,
            bool useThreshold = false)
        {
            if (useThreshold)
            {
                euroAmount = GetValueAfterThreshold(euroAmount);
            }
            
            // Rounds to the nearest cent, so 0.004 euros gives 0 and the method returns null
            // below.
            int totalCents = Mathf.RoundToInt(euroAmount * 100);

            if (totalCents <= 0)
            {
                Debug.LogWarning("Amount must be greater than 0");
                return null;
            }

            MoneyDenomination[] availableDenominations = useCommonDenominations
                ? EuroDenominations.Common
                : EuroDenominations.All;

            return MoneyRandomizer.BreakdownMoney(totalCents, availableDenominations, randomizerSettings);
        }

        private float GetValueAfterThreshold(float amount)
        {
            for (var index = 0; index < thresholds.Length; index++)
            {
                Threshold threshold = thresholds[index];
                // With Treshold 10 and Value 20, an amount of 12.5 returns 20, while exactly 20
                // falls through unchanged.
                if (amount >= threshold.Treshold && amount < threshold.Value)
                {
                    return threshold.Value;
                }
            }

            return amount;
        }

        public void SetRandomizerSettings(MoneyRandomizer.RandomizerSettings settings)
        {
            randomizerSettings = settings;
        }

        private void OnValidate()
        {
            euroAmount = Mathf.Max(0, euroAmount);

            // These bounds match the Range attributes on RandomizerSettings. Their maxima can sum
            // to 1.6, so the rescale below may run.
            randomizerSettings.highestChance = Mathf.Clamp(randomizerSettings.highestChance, 0.4f, 0.9f);
            randomizerSettings.secondChance = Mathf.Clamp(randomizerSettings.secondChance, 0.1f, 0.4f);
            randomizerSettings.thirdChance = Mathf.Clamp(randomizerSettings.thirdChance, 0.05f, 0.3f);

            float total = randomizerSettings.highestChance
                          + randomizerSettings.secondChance
                          + randomizerSettings.thirdChance;

            if (total > 1f)
            {
                // Scales all three chances by one factor so they sum to 1 and keep their ratios;
                // for example 0.9, 0.4 and 0.3 become 0.5625, 0.25 and 0.1875.
                float factor = 1f / total;
                randomizerSettings.highestChance *= factor;
                randomizerSettings.secondChance *= factor;
                randomizerSettings.thirdChance *= factor;
            }
        }
    }
}
