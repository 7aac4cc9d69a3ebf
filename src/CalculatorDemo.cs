/*
 * Opens the calculator reset to zero on button press; its OK callback writes the result into a
 * text and hides the calculator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalculatorDemo : MonoBehaviour
{
    public Calculator calc;
    public Text numberText;

    void Start()
    {
        calc.OKcallback = (string f) =>
        {
            numberText.text = f;
            calc.gameObject.SetActive(false);
        };
    }

    public void OnCalcButtonPressed()
    {
        calc.gameObject.SetActive(true);
        calc.reset(0);
    }
}
