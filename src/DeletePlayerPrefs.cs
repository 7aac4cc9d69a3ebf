/*
 * Wipes every stored PlayerPrefs key and saves the deletion on Awake.
 */
using UnityEngine;

public class DeletePlayerPrefs : MonoBehaviour
{
    void Awake()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
