/*
 * Shows the player's total money in euros and refreshes it whenever the player's money breakdown
 * changes.
 */
using Money;
using TMPro;
using UnityEngine;

public class WalletBalanceViewer : MonoBehaviour
{
    [SerializeField] private TMP_Text text;

    void Awake()
    {
        // Subscribing here and unsubscribing in OnDestroy keeps the static event from calling a
        // destroyed viewer.
        Player.OnBreakdownChange += ShowMoneyBreakdown;
    }

    // Start is called before the first frame update
    void Start()
    {
        ShowMoneyBreakdown(Player.GetMoneyBreakdown());
    }

    private void OnDestroy()
    {
        Player.OnBreakdownChange -= ShowMoneyBreakdown;
    }

    private void ShowMoneyBreakdown(MoneyBreakdown moneyBreakdown)
    {
        float amountInEuro = moneyBreakdown.TotalValueInEuros;
        text.text = amountInEuro.ToString() + "€";
    }
}
