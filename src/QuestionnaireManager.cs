/*
 * Fills a fixed set of answer buttons with one question. Only the button at correctAnswerIndex
 * calls OnCorrectAsnwerSelected; the other shown buttons do nothing when clicked. Each call clears
 * every button's listeners, so no button keeps the action of an earlier question.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a question with one button per answer; only the correct answer's button calls
/// OnCorrectAsnwerSelected.
/// </summary>
public class QuestionnaireManager : MonoBehaviour
{
    [SerializeField] private TMP_Text questionText;
    [SerializeField] private Button[] answerButtons;

    public Action OnCorrectAsnwerSelected;

    /// <summary>
    /// Set in Awake; a caller before then gets the first one found in the scene.
    /// </summary>
    private static QuestionnaireManager instance;
    public static QuestionnaireManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindFirstObjectByType<QuestionnaireManager>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void CreateQuestion(CreateQuestionInfo info)
    {
        questionText.text = info.questionText;

        for (int i = 0; i < answerButtons.Length; i++)
        {
            Button button = answerButtons[i];
            button.onClick.RemoveAllListeners();
            // Buttons beyond the answers are hidden.
            button.gameObject.SetActive(i < info.answers.Length);
            // With four buttons and three answers, button 3 is hidden and gets no listener.
            if (i >= info.answers.Length) continue;

            // Each button needs a TMP_Text among its children.
            button.GetComponentInChildren<TMP_Text>().text = info.answers[i];
            // An index outside the answers wires no button, so then no answer counts as correct.
            if (i == info.correctAnswerIndex)
            {
                button.onClick.AddListener(() => OnCorrectAsnwerSelected?.Invoke());
            }
        }
    }
}
