/*
 * Runs a money-counting quiz. StartGame opens the panel asynchronously, then a random amount
 * between 10 and 100 euros, rounded to five cents, is shown as money while four choices go to the
 * questionnaire. A correct answer shows a congratulations popup whose right button builds the next
 * question, and records completion in stats, achievements, analytics and the save. isStarting
 * blocks repeated starts until the panel is open and the answer handler attached.
 */
using Achievements;
using Analytics;
using AldaRio.Audio;
using AldaRio.General;
using Money;
using Peldenor.Localisation;
using Popup;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class CountAmountMinigame : MonoBehaviour
{
    private bool isStarting = false;
    // Canvas of the minigame
    [SerializeField] private Canvas minigameCanvas;

    // Button to end the minigame
    [SerializeField] private Button endGameButton;
    // amount of money that must be ounted - used for analytics
    float amountInEuro;

    private const float UPPER_RANDOM_NUMBER = 100f;
    private const float LOWER_RANDOM_NUMBER = 10f;

    public void StartGame()
    {
        // Ignores further calls while StartAsync is still awaiting the panel; the flag is cleared
        // only at the end of StartAsync.
        if (isStarting)
            return;

        isStarting = true;

        // Not awaited, so the canvas is shown and the end button wired before the panel finishes
        // opening.
        StartAsync();
        minigameCanvas.gameObject.SetActive(true);

        // Whenever the end button is clicked, close the minigame
        endGameButton.onClick.RemoveAllListeners();
        endGameButton.onClick.AddListener(EndGame);
    }

    private void EndGame()
    {
        minigameCanvas.gameObject.SetActive(false);
    }

    private async Task StartAsync()
    {
        await PanelManager.Instance.OpenPanelAsync(PanelTag.COUNT_MINIGAME);
        CreateQuestion();

        // Clearing before subscribing stops repeated starts from stacking ShowPerfectMessage
        // handlers.
        QuestionnaireManager.Instance.OnCorrectAsnwerSelected = null;
        QuestionnaireManager.Instance.OnCorrectAsnwerSelected += ShowPerfectMessage;
        isStarting = false;
    }

    float GetRandomFloat(float min, float max)
    {
        float val = Random.Range(min, max);
        return RoundToNearestFiveCents(val);
    }
    float RoundToNearestFiveCents(float value)
    {
        // Example: 37.43 * 20 = 748.6, which rounds to 749, and 749 / 20 = 37.45.
        return Mathf.Round(value * 20f) / 20f; // Multiply by 20, round to nearest whole, divide by 20
    }

    // Create a question with the correct answer
    public void CreateQuestion()
    {
        float correctAmount = GetRandomFloat(LOWER_RANDOM_NUMBER, UPPER_RANDOM_NUMBER);
        amountInEuro = correctAmount;

        List<float> potentialAmounts = new() { correctAmount };

        // Pick 3 other random amounts
        while (potentialAmounts.Count < 4)
        {
            float potentialAmount = GetRandomFloat(LOWER_RANDOM_NUMBER, UPPER_RANDOM_NUMBER);



            // Five-cent steps make repeats likely, so a duplicate is dropped and the loop draws
            // again until four distinct amounts exist.
            if (!potentialAmounts.Contains(potentialAmount))
            {
                potentialAmounts.Add(potentialAmount);
            }
        }

        // Randomize the list
        potentialAmounts = potentialAmounts.OrderBy(x => Random.value).ToList();

        // Get the index of the correct answer
        int correctAnswerIndex = potentialAmounts.IndexOf(correctAmount);

        // Two-decimal text, so 37.5 shows as 37.50; the correct index refers to this shuffled
        // order.
        string[] answers = potentialAmounts.Select(x => x.ToString("F2")).ToArray();

        CreateQuestionInfo questionInfo = new()
        {
            questionText = LocalisationManager.T("What is the amount shown on screen?"),
            answers = answers,
            correctAnswerIndex = correctAnswerIndex
        };

        QuestionnaireManager.Instance.CreateQuestion(questionInfo);
        // The same correct amount is broken into money and shown in the drop zone for the player
        // to count.
        var breakdown = MoneyManager.Instance.GenerateRandomBreakdown(correctAmount, false);
        ShowMoneyInfo showMoneyInfo = new(Position.DROPZONE, breakdown);
        MoneyGameobjectManager.Instance.ShowMoney(showMoneyInfo);

    }

    void ShowPerfectMessage()
    {
        var popupInfo = PopupManager.GetCongratulationsInfo();
        // Continuing from the popup starts a new round without reopening the panel.
        popupInfo.RightButtonCreateInfo.OnClickAction = () => { CreateQuestion(); };

        PopupManager.ShowPopup(popupInfo);

        OnGameCompleted();
    }

    private void OnGameCompleted()
    {
        AudioManager.PlayAudio(AudioTag.PERFECT);

        // Update the number of money counting minigame completed
        Player.Stats.AddEvaluation(PaymentEvents.Type.COUNT_MONEY_MINIGAME, 1);
        AchievementManager.Instance.CheckAchievements();


        // Analytics
        AnalyticsManager.SendAnalytics(PaymentEvents.Type.COUNT_MONEY_MINIGAME, 1, amountInEuro);
        SaveManager.SaveGame();
    }
}
