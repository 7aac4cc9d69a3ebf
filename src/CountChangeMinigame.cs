/*
 * Runs a change-counting quiz. StartGame shows the canvas and opens a panel asynchronously, then
 * hooks the questionnaire's correct-answer callback and asks a question. Each question picks a
 * product not used in the current cycle and one of that product's payments, and shows the money in
 * the drop zone. It then offers four shuffled euro answers, one of them the correct change. A
 * correct answer shows a congratulations popup whose right button starts the next question, and
 * records audio, stats, achievements, analytics and a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Achievements;
using Analytics;
using AldaRio.Audio;
using AldaRio.General;
using Money;
using static Player;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class CountChangeMinigame : MonoBehaviour
{
    [SerializeField] private Image productImage;
    [SerializeField] private TMPro.TMP_Text costText;
    [SerializeField] private TMPro.TMP_Text productTitleText;
    [SerializeField] private MoneyDropZone moneyDropZone;
    [SerializeField] private ProductList productList;
    private Product currentProduct;
    private MoneyBreakdown currentPayment;
    /// <summary>
    /// Set in StartGame and cleared only after StartAsync has awaited the panel, so StartGame calls
    /// made in between return early.
    /// </summary>
    private bool isStarting;
    private float correctChangeInEuro;
    /// <summary>
    /// Indices handed out since the last reset, so no product repeats until every product has
    /// appeared once.
    /// </summary>
    private List<int> usedProductIndeces = new List<int>();
    [SerializeField] private Canvas minigameCanvas;
    [SerializeField] private Button endGameButton;
    public void StartGame()
    {
        if (isStarting)
        {
            return;
        }
        
        isStarting = true;
        StartAsync();
        minigameCanvas.gameObject.SetActive(true);
        // Clearing before adding keeps repeated StartGame calls from stacking several EndGame
        // listeners on the button.
        endGameButton.onClick.RemoveAllListeners();
        endGameButton.onClick.AddListener(EndGame);
    }

    private void EndGame()
    {
        minigameCanvas.gameObject.SetActive(false);
    }

    private async Task StartAsync()
    {
        await PanelManager.Instance.OpenPanelAsync(PanelTag.COUNT_CHANGE_MINIGAME);
        
        // Nulling the delegate first drops every earlier subscriber, including one left by a
        // previous start, so ShowPerfectMessage runs once per correct answer.
        QuestionnaireManager.Instance.OnCorrectAsnwerSelected = null;
        QuestionnaireManager.Instance.OnCorrectAsnwerSelected += ShowPerfectMessage;
        StartQuestion();
        
        isStarting = false;
    }

    private Product GetRandomProduct()
    {
        List<int> availableIndices = Enumerable.Range(0, productList.Products.Length)
            .Where(i => !usedProductIndeces.Contains(i))
            .ToList();
        
        // With three products, after three picks no index is left, so the history is cleared and
        // all three become available again.
        if (availableIndices.Count == 0)
        {
            usedProductIndeces.Clear();
            availableIndices = Enumerable.Range(0, productList.Products.Length).ToList();
        }

        int randomIndex = UnityEngine.Random.Range(0, availableIndices.Count);
        int selectedProductIndex = availableIndices[randomIndex];
        usedProductIndeces.Add(selectedProductIndex);
        
        return productList.Products[selectedProductIndex];
    }

    private MoneyBreakdown GetRandomMoneyBreakDown(Product product)
    {
        int randomIndex = UnityEngine.Random.Range(0, product.ChangeMinigameMoneyBreakdown.Length);
        return product.ChangeMinigameMoneyBreakdown[randomIndex];
    }
    
    private void ShowProduct(Product product)
    {
        productTitleText.text = Peldenor.Localisation.LocalisationManager.T(product.Title);
        productImage.sprite = product.Image;
        costText.text = product.Cost.ToString("F2") + "€";
    }
    
    private float GetRandomFloat(float min, float max)
    {
        float randomValue = UnityEngine.Random.Range(min, max);
        return RoundToNearestFiveCents(randomValue);
    }

    private float RoundToNearestFiveCents(float value)
    {
        // Scales to twentieths of a euro, rounds, and scales back: 3.37 becomes 67.4, then 67,
        // then 3.35.
        return Mathf.Round(value * 20f) / 20f;
    }
    
    private void CreateChangeQuestion()
    {
        // Rounding strips float error from the subtraction; paying 10.00 for a 7.35 product gives
        // 2.65.
        float correctChange = RoundToNearestFiveCents(currentPayment.TotalValueInEuros - currentProduct.Cost);
        correctChangeInEuro = correctChange;

        // Generate answer options with sensible spacing
        List<float> answerOptions = new List<float> { correctChange };
        
        // Generate wrong answers until there are four options
        while (answerOptions.Count < 4)
        {
            // Generate wrong answers that are meaningful
            float wrongAnswer1 = RoundToNearestFiveCents(correctChange + GetRandomFloat(0.5f, 5f));
            // The upper bound is capped at the correct change so this candidate doesn't fall far
            // below zero; non-positive results are rejected below.
            float wrongAnswer2 = RoundToNearestFiveCents(correctChange - GetRandomFloat(0.5f, Mathf.Min(correctChange, 3f)));
            float wrongAnswer3 = GetRandomFloat(0.1f, 10f);
            
            List<float> candidates = new List<float> { wrongAnswer1, wrongAnswer2, wrongAnswer3 };
            
            // A batch may add fewer than three options when candidates clash, so the outer loop
            // keeps drawing batches until there are four.
            foreach (float wrong in candidates)
            {
                if (answerOptions.Count >= 4) break;
                
                // Ensure wrong answer is positive and differs from existing options
                if (wrong > 0 && !answerOptions.Any(x => Mathf.Abs(x - wrong) < 0.01f))
                {
                    answerOptions.Add(wrong);
                }
            }
        }

        // Shuffle answers
        answerOptions = answerOptions.OrderBy(x => UnityEngine.Random.value).ToList();
        // Wrong answers were kept only if they differ from the correct change by at least 0.01, so
        // after the shuffle exactly one option matches.
        int correctAnswerIndex = answerOptions.FindIndex(x => Mathf.Abs(x - correctChange) < 0.01f);
        
        // Two decimals in the current culture's number format, matching the cost text.
        string[] answerTexts = answerOptions.Select(x => x.ToString("F2") + "€").ToArray();
        
        CreateQuestionInfo createQuestionInfo = new CreateQuestionInfo()
        {
            questionText = Peldenor.Localisation.LocalisationManager.T("What is the correct change for this purchase?"),
            answers = answerTexts,
            correctAnswerIndex = correctAnswerIndex
        };
        
        QuestionnaireManager.Instance.CreateQuestion(createQuestionInfo);
    }
    
    public void StartQuestion()
    {
        currentProduct = GetRandomProduct();
        ShowProduct(currentProduct);
        
        currentPayment = GetRandomMoneyBreakDown(currentProduct);
        
        ShowMoneyInfo showMoneyInfo = new ShowMoneyInfo(Position.DROPZONE, currentPayment);
        MoneyGameobjectManager.Instance.ShowMoney(showMoneyInfo);
        
        CreateChangeQuestion();
    }
    
    private void ShowPerfectMessage()
    {
        var congratulationsInfo = Popup.PopupManager.GetCongratulationsInfo();
        
        // The popup's button loops straight into a new question without reopening the panel.
        congratulationsInfo.RightButtonCreateInfo.OnClickAction = () =>
        {
            StartQuestion();
        };
        Popup.PopupManager.ShowPopup(congratulationsInfo);
        
        // Results are recorded as soon as the answer is correct, before the popup button is
        // pressed.
        OnGameEnd();
    }

    private void OnGameEnd()
    {
        AudioManager.PlayAudio(AudioTag.PERFECT);

        Stats.AddEvaluation(PaymentEvents.Type.COUNT_CHANGE_MINIGAME, GameResult.PERFECT);
        
        AchievementManager.Instance.CheckAchievements();
        
        // Sends the change amount from the question just answered.
        AnalyticsManager.SendAnalytics(PaymentEvents.Type.COUNT_CHANGE_MINIGAME, GameResult.PERFECT, correctChangeInEuro);
        
        SaveManager.SaveGame();
    }
}
