using Achievements;
using AldaRio.Audio;
using AldaRio.General;
using Analytics;
using Money;
using Peldenor.Localisation;
using Popup;
using TMPro;
using UnityEngine;

namespace PaymentEvents
{
    /// <summary>
    /// Runs one payment: shows the bill with the player's money in the wallet, then takes what the
    /// player put in the drop zone and gives the change back.
    /// </summary>
    public class PaymentEventManager : MonoBehaviour
    {
        [SerializeField] private TMP_Text nameText;
        [SerializeField] private TMP_Text descriptionText;
        [SerializeField] private TMP_Text costText;

        /// <summary>
        /// A randomized cost lies within this share of the average cost, on either side.
        /// </summary>
        [SerializeField] private float costVariation = 0.2f;

        private static PaymentEventManager instance;
        public static PaymentEventManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<PaymentEventManager>();
                }

                return instance;
            }
        }

        private PaymentEvent currentEvent;
        private int costInCents;

        private void Awake()
        {
            instance = this;
        }

        public void StartEvent(PaymentEvent paymentEvent)
        {
            currentEvent = paymentEvent;
            costInCents = paymentEvent.AverageCostInCents;
            if (paymentEvent.IsCostRandomized)
            {
                float cost = costInCents * Random.Range(1f - costVariation, 1f + costVariation);
                // Whole 5 cents, the smallest coin the player is paid in.
                costInCents = Mathf.RoundToInt(cost / 5f) * 5;
            }

            if (Player.GetMoneyBreakdown().TotalValueInCents < costInCents)
            {
                PopupManager.ShowPopup(PopupManager.GetInsufficientFundsInfo());
                return;
            }

            PanelManager.Instance.OpenPanel(PanelTag.PAYMENT_EVENT);
            nameText.text = LocalisationManager.T(paymentEvent.Name);
            descriptionText.text = LocalisationManager.T(paymentEvent.Description);
            costText.text = (costInCents / 100f).ToString("F2") + "€";
            MoneyGameobjectManager.Instance.ShowMoney(new ShowMoneyInfo(Position.WALLET, Player.GetMoneyBreakdown()));
        }

        /// <summary>
        /// Too little in the drop zone is refused; enough is paid, and what is over comes back as
        /// change.
        /// </summary>
        public void Pay()
        {
            MoneyBreakdown payment = MoneyDropZone.Instance.GetMoneyBreakdown();
            int changeInCents = payment.TotalValueInCents - costInCents;
            if (changeInCents < 0)
            {
                PopupManager.ShowPopup(PopupManager.GetUnderpaidInfo());
                return;
            }

            int evaluation = changeInCents == 0 ? GameResult.PERFECT : GameResult.OVERPAID;
            PopupCreateInfo resultInfo = changeInCents == 0
                ? PopupManager.GetPerfectPaymentInfo()
                : PopupManager.GetOverpaidInfo(changeInCents / 100f);
            resultInfo.RightButtonCreateInfo.OnClickAction = () => PanelManager.Instance.OpenPanel(PanelTag.CALENDAR);
            PopupManager.ShowPopup(resultInfo);
            AudioManager.PlayAudio(AudioTag.PERFECT);

            MoneyBreakdown change = MoneyRandomizer.BreakdownMoney(changeInCents);
            Player.ChangeMoneyBreakdown(Player.GetMoneyBreakdown() - payment + change);
            MoneyGameobjectManager.Instance.HideAllMoney();

            Player.AddSpenting(costInCents, currentEvent.IsEventOptional);
            Player.Stats.AddEvaluation(currentEvent.Type, evaluation);
            AchievementManager.Instance.CheckAchievements();
            AnalyticsManager.SendAnalytics(currentEvent.Type, evaluation, costInCents);
            SaveManager.SaveGame();
        }
    }
}
