/*
 * Describes one kind of bill or coin by its cent value, display name and coin flag, none of which
 * change after construction. CompareTo puts larger values first, and ToString shows coins below
 * one euro in cents and everything else in whole euros. As a struct without an Equals override, it
 * compares by all three fields when used as a dictionary key.
 */
using System;
using UnityEngine;

namespace Money
{
    [Serializable]
    public struct MoneyDenomination : IComparable<MoneyDenomination>
    {
        #region Editor Fields

        [SerializeField] private int valueInCents;
        [SerializeField] private string name;
        [SerializeField] private bool isCoin;

        #endregion

        #region Properties

        public int ValueInCents => valueInCents;
        public string Name => name;
        public bool IsCoin => isCoin;

        public float ValueInEuros => valueInCents / 100f;

        #endregion

        #region Constructors

        public MoneyDenomination(int valueInCents, string displayName, bool isCoin = false)
        {
            this.valueInCents = valueInCents;
            this.name = displayName;
            this.isCoin = isCoin;
        }

        #endregion

        #region Methods

        public int CompareTo(MoneyDenomination other)
        {
            return other.valueInCents.CompareTo(valueInCents); // Descending order
        }

        public override string ToString()
        {
            if (isCoin) // Coins in cents or euros as needed
            {
                // A 50-cent coin prints as 50¢ and a 200-cent coin as €2.
                return valueInCents < 100 ? $"{valueInCents}¢" : $"€{ValueInEuros:F0}";
            }

            return $"€{ValueInEuros:F0}"; // Bills in euros
        }

        #endregion
    }
}
