using UnityEngine;

/// <summary>
/// Shows or hides the tablet's display.
/// </summary>
public class TabletDisplayController : MonoBehaviour
{
    [SerializeField] private GameObject display;

    public void ToggleDisplay()
    {
        display.SetActive(!display.activeSelf);
    }
}
