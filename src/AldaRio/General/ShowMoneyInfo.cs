/*
 * Immutable pairing of a Position and a money breakdown. The constructor passes the given
 * breakdown to MoneyBreakdown's constructor rather than storing it.
 */
namespace AldaRio.General {
public readonly struct ShowMoneyInfo {
    public readonly Position Position;
    public readonly Money.MoneyBreakdown MoneyBreakdown;

    public ShowMoneyInfo(Position position, Money.MoneyBreakdown moneyBreakdown) {
        Position = position;
        MoneyBreakdown = new Money.MoneyBreakdown(moneyBreakdown);
    }
}
}
