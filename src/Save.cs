using System;
using System.Collections.Generic;
using Statistics;

/// <summary>
/// What is kept of the player: the money as MoneyBreakdown JSON, the stats and the achievement names.
/// </summary>
[Serializable]
public class Save
{
    public string SerializableMoneyBreakdown;
    public Stats Stats;
    public List<string> Achievements;
}
