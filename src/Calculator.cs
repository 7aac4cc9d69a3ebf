using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number pad: the digit and back buttons edit the shown number, OK hands the shown text to
/// OKcallback.
/// </summary>
public class Calculator : MonoBehaviour
{
    [SerializeField] private Text display;
    /// <summary>
    /// Indexed by their digit, 0 to 9.
    /// </summary>
    [SerializeField] private Button[] digitButtons;
    [SerializeField] private Button backButton;
    [SerializeField] private Button okButton;

    public Action<string> OKcallback;

    private void Awake()
    {
        for (int i = 0; i < digitButtons.Length; i++)
        {
            int digit = i;
            digitButtons[i].onClick.AddListener(() => PressDigit(digit));
        }

        backButton.onClick.AddListener(PressBack);
        okButton.onClick.AddListener(() => OKcallback?.Invoke(display.text));
    }

    public void reset(float value)
    {
        display.text = value.ToString();
    }

    private void PressDigit(int digit)
    {
        display.text = display.text == "0" ? digit.ToString() : display.text + digit;
    }

    private void PressBack()
    {
        display.text = display.text.Length > 1 ? display.text.Substring(0, display.text.Length - 1) : "0";
    }
}
