/*
 * Exposes a public QuitApp method that closes the running application.
 */
using UnityEngine;

public class ExitApp : MonoBehaviour
{
    public void QuitApp()
    {
        Application.Quit();
    }
}
