using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

namespace Money
{
    /// <summary>
    /// Serializable version of money breakdown for persistence
    /// </summary>
    [Serializable]
    public class SerializableDenominationCount
    {
        /// <summary>
        /// A denomination is identified by value alone. Its name and coin flag come back from
        /// EuroDenominations.All on load.
        /// </summary>
        public int valueInCents;
        public int count;
        
        public SerializableDenominationCount(int valueInCents, int count)
        {
            this.valueInCents = valueInCents;
            this.count = count;
        }
    }
    
    /// <summary>
    /// Serializable container for MoneyBreakdown that can be saved as JSON or reconstructed
    /// </summary>
    [Serializable]
    public class SerializableMoneyBreakdown
    {
        /// <summary>
        /// Only value and count pairs are saved, with no separate total.
        /// </summary>
        public List<SerializableDenominationCount> denominations;
        
        public SerializableMoneyBreakdown()
        {
            denominations = new List<SerializableDenominationCount>();
        }
        
        /// <summary>
        /// Convert from MoneyBreakdown to SerializableMoneyBreakdown
        /// </summary>
        public static SerializableMoneyBreakdown FromMoneyBreakdown(MoneyBreakdown breakdown)
        {
            var serializable = new SerializableMoneyBreakdown();
            // One entry per DenominationCount, kept in the same order.
            foreach (DenominationCount denomCount in breakdown.Breakdown)
            {
                serializable.denominations.Add(new SerializableDenominationCount(
                    denomCount.denomination.ValueInCents, 
                    denomCount.count
                ));
            }
            return serializable;
        }
        
        /// <summary>
        /// Convert to MoneyBreakdown by finding matching MoneyDenomination objects in EuroDenominations
        /// </summary>
        public MoneyBreakdown ToMoneyBreakdown()
        {
            var breakdown = new MoneyBreakdown(0);
            
            foreach (SerializableDenominationCount denom in denominations)
            {
                // Find the matching denomination from system arrays
                var matchingDenomination = Array.Find(EuroDenominations.All, 
                    d => d.ValueInCents == denom.valueInCents);
                
                // Only entries whose value exists in EuroDenominations.All are added. Because All
                // is searched, values from either table restore.
                if (matchingDenomination.ValueInCents == denom.valueInCents)
                {
                    breakdown.AddDenomination(matchingDenomination, denom.count);
                }
            }
            
            return breakdown;
        }
        
        /// <summary>
        /// Convert this serializable money breakdown to JSON string
        /// </summary>
        public string ToJson()
        {
            // JsonUtility writes only public fields of [Serializable] types, so this class and
            // SerializableDenominationCount both need the attribute. Passing true pretty-prints
            // the output.
            return UnityEngine.JsonUtility.ToJson(this, true);
        }
        
        /// <summary>
        /// Create serializable money breakdown from JSON string
        /// </summary>
        public static SerializableMoneyBreakdown FromJson(string json)
        {
            return UnityEngine.JsonUtility.FromJson<SerializableMoneyBreakdown>(json);
        }
    }

    /// <summary>
    /// Extensions for MoneyBreakdown serialization
    /// </summary>
    public static class MoneyBreakdownExtensions
    {
        /// <summary>
        /// Convert this money breakdown to JSON string for saving
        /// </summary>
        public static string ToJson(this MoneyBreakdown breakdown)
        {
            return SerializableMoneyBreakdown.FromMoneyBreakdown(breakdown).ToJson();
        }
        
        /// <summary>
        /// Create money breakdown from JSON string
        /// </summary>
        public static MoneyBreakdown FromJson(string json)
        {
            return SerializableMoneyBreakdown.FromJson(json).ToMoneyBreakdown();
        }
    }
}
