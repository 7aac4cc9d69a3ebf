using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Also runs in the editor, so the label follows buttonText while you edit.
/// </summary>
[ExecuteInEditMode]
public class ButtonSetup : MonoBehaviour
{
    public string buttonText;
    public KeyCode keycode;
    // Use this for initialization
    void Start()
    {
        transform.Find("Text").GetComponent<Text>().text = buttonText;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Find("Text").GetComponent<Text>().text = buttonText;
    }
}
