/*
 * Defines two fixed sets of euro denominations, each ordered from highest to lowest value in
 * cents, with bills flagged as non-coins. MoneyManager uses one of them as the pool for random
 * breakdowns. Restoring a saved breakdown looks values up only in All, so a count whose value is
 * not in All is dropped on load.
 */
using UnityEngine;

namespace Money
{
    public static class EuroDenominations
    {
        /// <summary>
        /// Fifteen entries from 50000 down to 1 cent: values of 500 cents and above are bills, 200
        /// and below are coins.
        /// </summary>
        public static readonly MoneyDenomination[] All = new MoneyDenomination[]
        {
            new(valueInCents: 50000, displayName: "€500 Bill", isCoin: false),
            new(valueInCents: 20000, displayName: "€200 Bill", isCoin: false),
            new(valueInCents: 10000, displayName: "€100 Bill", isCoin: false),
            new(valueInCents: 5000, displayName: "€50 Bill", isCoin: false),
            new(valueInCents: 2000, displayName: "€20 Bill", isCoin: false),
            new(valueInCents: 1000, displayName: "€10 Bill", isCoin: false),
            new(valueInCents: 500, displayName: "€5 Bill", isCoin: false),
            new(valueInCents: 200, displayName: "€2 Coin", isCoin: true),
            new(valueInCents: 100, displayName: "€1 Coin", isCoin: true),
            new(valueInCents: 50, displayName: "50¢ Coin", isCoin: true),
            new(valueInCents: 20, displayName: "20¢ Coin", isCoin: true),
            new(valueInCents: 10, displayName: "10¢ Coin", isCoin: true),
            new(valueInCents: 5, displayName: "5¢ Coin", isCoin: true),
            new(valueInCents: 2, displayName: "2¢ Coin", isCoin: true),
            new(valueInCents: 1, displayName: "1¢ Coin", isCoin: true)
        };

        /// <summary>
        /// Ten-entry subset of All, from 5000 down to 5 cents. It leaves out the three largest
        /// bills and the 1 and 2 cent coins, so a leftover such as 3 cents cannot be covered and
        /// the randomizer stops short of the full amount.
        /// </summary>
        public static readonly MoneyDenomination[] Common = new MoneyDenomination[]
        {
            new(valueInCents: 5000, displayName: "€50 Bill", isCoin: false),
            new(valueInCents: 2000, displayName: "€20 Bill", isCoin: false),
            new(valueInCents: 1000, displayName: "€10 Bill", isCoin: false),
            new(valueInCents: 500, displayName: "€5 Bill", isCoin: false),
            new(valueInCents: 200, displayName: "€2 Coin", isCoin: true),
            new(valueInCents: 100, displayName: "€1 Coin", isCoin: true),
            new(valueInCents: 50, displayName: "50¢ Coin", isCoin: true),
            new(valueInCents: 20, displayName: "20¢ Coin", isCoin: true),
            new(valueInCents: 10, displayName: "10¢ Coin", isCoin: true),
            new(valueInCents: 5, displayName: "5¢ Coin", isCoin: true)
        };
    }
}
