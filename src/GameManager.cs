/*
 * Keeps a single persistent GameManager across scenes; on start it applies the saved language,
 * English if none, and loads the player save. It also holds a static copy of player accounts and
 * loads scenes asynchronously.
 */
using Peldenor.Localisation;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Falls back to a scene search when accessed before any Awake has set the
                // instance.
                instance = FindFirstObjectByType<GameManager>();
            }
            return instance;
        }
    }

    private static List<PlayerAccount> playerAccounts = new();

    public static List<PlayerAccount> PlayerAccounts => playerAccounts;

    void Awake()
    {
        // A second GameManager, for example from a reloaded scene, destroys itself so the first
        // keeps its state.
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        var language = "en";
        if (PlayerPrefs.HasKey("Language"))
        {
            language = PlayerPrefs.GetString("Language");
        }
        ChangeLanguage(language);
        Player.LoadSave(SaveManager.LoadGame());


    }

    // Change the game language
    public void ChangeLanguage(string locale)
    {
        LocalisationManager.LoadDicionary(locale);

        // Save the language the player selects
        PlayerPrefs.SetString("Language", locale);

    }

    // Build a list of player accounts in the game
    public static void SetPlayerAccounts(List<PlayerAccount> accounts)
    {
        // Copies the list, so later changes to the caller's list leave the stored accounts
        // untouched.
        playerAccounts = new List<PlayerAccount>(accounts);
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadSceneAsync(scene);
    }
}
