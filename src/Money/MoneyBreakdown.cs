/*
 * Tracks a sum of money as a list of entries, each pairing a denomination with how many pieces of
 * it there are, plus a cached total in cents. AddDenomination and RemoveDenomination match entries
 * by cent value, adjust the counts and move the cached total in step with them. The total
 * properties instead rebuild that cache from the entries on every read. The + and - operators
 * merge two breakdowns by cent value into a fresh instance filled through AddDenomination, and the
 * formatting methods read the same list to build text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Money
{
    [Serializable]
    public class MoneyBreakdown
    {
        #region Properties

        public int TotalValueInCents
        {
            get
            {
                // The total is recomputed from the entries on every read.
                UpdateValueInCents();
                return totalValueInCents;
            }
        }

        /// <summary>
        /// Same recomputation as TotalValueInCents, then divided by 100: 1250 cents gives 12.5.
        /// </summary>
        public float TotalValueInEuros
        {
            get
            {
                UpdateValueInCents();
                return totalValueInCents / 100f;
            }
        }

        /// <summary>
        /// Counts pieces, not denominations: 3x50¢ plus 1x€5 gives 4.
        /// </summary>
        public int TotalItems => breakdown.Sum(dc => dc.count);

        /// <summary>
        /// Exposes the live list, so callers can't add or remove entries but can still change an
        /// entry's count in place.
        /// </summary>
        public IReadOnlyList<DenominationCount> Breakdown => breakdown;

        #endregion

        #region Editor Fields

        [SerializeField] private List<DenominationCount> breakdown;
        [SerializeField] private int totalValueInCents;

        #endregion

        #region Constructors

        /// <summary>
        /// The given total is stored with no entries behind it, so the first read of either total
        /// property replaces it with the sum of an empty list, 0.
        /// </summary>
        public MoneyBreakdown(int totalValueInCents)
        {
            this.totalValueInCents = totalValueInCents;
            breakdown = new List<DenominationCount>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the cached total from scratch as the sum of each entry's value times its count,
        /// discarding whatever the constructor, Add or Remove left there.
        /// </summary>
        private void UpdateValueInCents()
        {
            totalValueInCents = 0;
            foreach (DenominationCount denominationCount in breakdown)
            {
                totalValueInCents += denominationCount.TotalValue;
            }
        }

        // Copy constructor
        public MoneyBreakdown(MoneyBreakdown other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            totalValueInCents = other.totalValueInCents;
            breakdown = new List<DenominationCount>();

            // Each entry is copied into a new DenominationCount, so later count changes on either
            // instance don't reach the other.
            foreach (DenominationCount dc in other.breakdown)
            {
                breakdown.Add(new DenominationCount(dc.denomination, dc.count));
            }
        }

        public void AddDenomination(MoneyDenomination denomination, int count = 1)
        {
            // Zero or negative counts are ignored, so the operators and the wallet can pass a
            // count of 0 without creating empty entries.
            if (count <= 0) return;

            // Entries match on cent value alone, so two denominations with the same value but a
            // different name or coin flag share one entry, which keeps the first one's name.
            DenominationCount existingEntry = breakdown.FirstOrDefault(dc =>
                dc.denomination.ValueInCents == denomination.ValueInCents);

            if (existingEntry != null)
            {
                existingEntry.count += count;
            }
            else
            {
                breakdown.Add(new DenominationCount(denomination, count));
            }

            // The comparer calls CompareTo with its arguments swapped, and CompareTo itself orders
            // by descending value, so the two reversals cancel: for 5 and 50 the lambda returns
            // 5.CompareTo(50), which is -1, and the list ends up smallest value first.
            breakdown.Sort((a, b) => b.denomination.CompareTo(a.denomination));

            totalValueInCents += denomination.ValueInCents * count;
        }

        public void RemoveDenomination(MoneyDenomination denomination, int count = 1)
        {
            DenominationCount existingEntry = breakdown.FirstOrDefault(dc =>
                dc.denomination.ValueInCents == denomination.ValueInCents);

            // An unknown denomination or too few pieces leaves everything untouched and gives the
            // caller no signal; taking 3 from an entry of 2 does nothing.
            if (existingEntry == null || existingEntry.count < count)
                return;

            existingEntry.count -= count;
            // Emptied entries are dropped so the list never holds a zero count; no re-sort is
            // needed because removing an entry keeps the remaining order.
            if (existingEntry.count == 0)
            {
                breakdown.Remove(existingEntry);
            }

            totalValueInCents -= denomination.ValueInCents * count;
        }

        public int GetCount(MoneyDenomination denomination)
        {
            // A missing denomination yields 0 through the null-conditional and the fallback.
            return breakdown.FirstOrDefault(dc =>
                dc.denomination.ValueInCents == denomination.ValueInCents)?.count ?? 0;
        }

        public List<DenominationCount> GetBills()
        {
            // Both filters keep the list's sorted order.
            return breakdown.Where(dc => !dc.denomination.IsCoin).ToList();
        }

        public List<DenominationCount> GetCoins()
        {
            return breakdown.Where(dc => dc.denomination.IsCoin).ToList();
        }

        /// <summary>
        /// Compares the cached field with a fresh sum of the entries. A mismatch comes from a
        /// nonzero constructor total or from counts changed directly on entries, and reading either
        /// total property removes it by overwriting the cache.
        /// </summary>
        public bool IsValid()
        {
            int calculatedTotal = breakdown.Sum(dc => dc.denomination.ValueInCents * dc.count);
            return calculatedTotal == totalValueInCents;
        }

        public void Clear()
        {
            breakdown.Clear();
            totalValueInCents = 0;
        }

        public string GetFormattedString(bool separateBillsAndCoins = true)
        {
            // With no entries the recomputed total is 0, so this message reads €0.00.
            if (breakdown.Count == 0)
                return $"No breakdown for €{TotalValueInEuros:F2}";

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine($"Breakdown for €{TotalValueInEuros:F2} ({TotalItems} items):");

            if (separateBillsAndCoins)
            {
                List<DenominationCount> bills = GetBills();
                List<DenominationCount> coins = GetCoins();

                if (bills.Count > 0)
                {
                    sb.AppendLine("Bills:");
                    foreach (DenominationCount bill in bills)
                    {
                        sb.AppendLine($"  {bill.count}x {bill.denomination.Name}");
                    }
                }

                if (coins.Count > 0)
                {
                    sb.AppendLine("Coins:");
                    foreach (DenominationCount coin in coins)
                    {
                        sb.AppendLine($"  {coin.count}x {coin.denomination.Name}");
                    }
                }
            }
            else
            {
                foreach (DenominationCount dc in breakdown)
                {
                    sb.AppendLine($"  {dc.count}x {dc.denomination.Name}");
                }
            }

            // TrimEnd drops the newline left by the last AppendLine.
            return sb.ToString().TrimEnd();
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            return GetFormattedString();
        }

        #endregion

        #region Calculational Operations

        /// <summary>
        /// The result starts empty and is filled through AddDenomination, so its cached total and
        /// ordering come from that method and not from either operand. Example: 2x50¢ plus 1x50¢
        /// and 1x€5 gives 3x50¢ and 1x€5, for 650 cents.
        /// </summary>
        public static MoneyBreakdown operator +(MoneyBreakdown left, MoneyBreakdown right)
        {
            if (left == null || right == null)
                throw new ArgumentNullException("Cannot add null MoneyBreakdown objects");

            MoneyBreakdown result = new MoneyBreakdown(0);

            // Use dictionary to merge denominations efficiently
            var mergedDenominations = new Dictionary<int, (MoneyDenomination denomination, int count)>();

            // Add from left
            foreach (DenominationCount dc in left.breakdown)
            {
                // Keys are cent values, matching AddDenomination's rule; where both sides hold a
                // value, the left side's denomination is kept.
                mergedDenominations[dc.denomination.ValueInCents] = (dc.denomination, dc.count);
            }

            // Add from right
            foreach (DenominationCount dc in right.breakdown)
            {
                if (mergedDenominations.ContainsKey(dc.denomination.ValueInCents))
                {
                    var existing = mergedDenominations[dc.denomination.ValueInCents];
                    mergedDenominations[dc.denomination.ValueInCents] = (existing.denomination, existing.count + dc.count);
                }
                else
                {
                    mergedDenominations[dc.denomination.ValueInCents] = (dc.denomination, dc.count);
                }
            }

            // Add all merged denominations to result
            foreach (var (denomination, count) in mergedDenominations.Values)
            {
                result.AddDenomination(denomination, count);
            }

            return result;
        }

        public static MoneyBreakdown operator -(MoneyBreakdown left, MoneyBreakdown right)
        {
            if (left == null || right == null)
                throw new ArgumentNullException("Cannot subtract null MoneyBreakdown objects");

            // This first guard uses the operands' cached totals and runs before any
            // per-denomination check.
            var resultTotalValue = left.totalValueInCents - right.totalValueInCents;
            if (resultTotalValue < 0)
                throw new InvalidOperationException("Subtraction would result in negative money value");

            MoneyBreakdown result = new MoneyBreakdown(0);

            // Create dictionary with left side counts
            var resultCounts = new Dictionary<int, (MoneyDenomination denomination, int count)>();

            foreach (DenominationCount dc in left.breakdown)
            {
                resultCounts[dc.denomination.ValueInCents] = (dc.denomination, dc.count);
            }

            // Subtract corresponding items from right side
            foreach (DenominationCount dc in right.breakdown)
            {
                // Left must hold at least as many of each right-hand denomination: from 2x50¢,
                // taking 1x50¢ leaves 1x50¢, taking 2x50¢ removes the key, and taking 3x50¢
                // throws.
                if (resultCounts.ContainsKey(dc.denomination.ValueInCents))
                {
                    var existing = resultCounts[dc.denomination.ValueInCents];
                    int newCount = existing.count - dc.count;

                    if (newCount > 0)
                    {
                        resultCounts[dc.denomination.ValueInCents] = (existing.denomination, newCount);
                    }
                    else if (newCount == 0)
                    {
                        resultCounts.Remove(dc.denomination.ValueInCents);
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            $"Cannot subtract {dc.count} of {dc.denomination.Name} when only {existing.count} available");
                    }
                }
                else
                {
                    // A denomination present only on the right is as short as too few of it.
                    throw new InvalidOperationException(
                        $"Cannot subtract {dc.count} of {dc.denomination.Name} when only 0 available");
                }
            }

            // Add remaining items to result
            foreach (var (denomination, count) in resultCounts.Values)
            {
                // Denominations found only on the left pass through unchanged.
                result.AddDenomination(denomination, count);
            }

            return result;
        }
        #endregion
        
    }

    [Serializable]
    public class DenominationCount
    {
        /// <summary>
        /// These are public mutable fields, so changing count here bypasses the owning breakdown's
        /// cached total.
        /// </summary>
        public MoneyDenomination denomination;
        public int count;

        public DenominationCount(MoneyDenomination denomination, int count)
        {
            this.denomination = denomination;
            this.count = count;
        }

        /// <summary>
        /// Value of all the pieces in cents; 3 of a 20-cent coin gives 60.
        /// </summary>
        public int TotalValue => denomination.ValueInCents * count;

        public override string ToString()
        {
            return $"{count}x {denomination.Name}";
        }
    }
}
