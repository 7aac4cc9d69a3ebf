/// <summary>
/// Accumulates a month's spending in cents, tracking the optional part, and reports euros; for
/// example 1250 total and 300 optional give 9.50 obligatory.
/// </summary>
public class MonthEconomics
{
    int AmountSpent;
    int OptionalSpending;

    public void AddSpenting(int amount, bool isOptional)
    {
        AmountSpent += amount;
        if (isOptional)
        {
            OptionalSpending += amount;
        }
        
    }

    public float GetAmountSpent()
    {
        return AmountSpent / 100f;
    }

    public float GetOptionalSpending()
    {
        return OptionalSpending / 100f;
    }

    public float GetObligatorySpending()
    {
        return (AmountSpent - OptionalSpending) / 100f;
    }
}
