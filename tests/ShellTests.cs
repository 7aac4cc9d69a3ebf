/*
 * Tests of the game's start-up shell: scene loads keep a single engine and game manager, the
 * chosen language survives a restart, scene changes and additive loads run behind a fade and
 * report their end by message, player accounts are copied, and the calculator, exit and preference
 * wiping work. Each test starts from the clean world that Play builds and drives frames through
 * Host. Tests that hook events or switch language undo it, in finally blocks or by reloading
 * English, so later tests are unaffected.
 */
using System.Collections.Generic;
using System.Linq;
using Peldenor.Framework;
using Peldenor.Localisation;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShellTests : Play
{
    [Fact]
    public void StartUpKeepsOneEngineAndOneGameManager()
    {
        // Loading Menu is expected to remove this key, which is checked after that load.
        PlayerPrefs.SetString("Account", "someone");
        int updates = 0;
        System.Action count = () => updates++;
        // Counts AppEngine's per-frame updates; the handler is removed in finally so it does not
        // outlive the test.
        AppEngine.ManagedUpdate += count;
        try
        {
            // A script that reads the manager before the manager's Awake keeps it.
            Engine.RegisterScene("ReadsTheManagerFirst", () => { new GameObject("GameManager").AddComponent<GameManager>(); _ = GameManager.Instance; });
            Load("ReadsTheManagerFirst");
            Assert.NotNull(Get<GameManager>());

            Load("Menu");
            Assert.False(PlayerPrefs.HasKey("Account"));
            Assert.Equal("v 1.0.0", Text("Version"));
            Assert.True(updates > 0);
            int before = updates;
            // Three frame lengths of time must give exactly three more updates, one per frame.
            Host.Run(Host.FrameTime * 3);
            Assert.Equal(before + 3, updates);

            GameManager manager = GameManager.Instance;
            string log;
            // Reloading Menu builds a second AppEngine, which must log its refusal and leave the
            // first engine and the same GameManager in place.
            using (var capture = new ConsoleCapture())
            {
                Load("Menu");
                log = capture.Text;
            }
            Assert.Contains("You can not have more than one instance of the AppEngine.", log);
            Assert.Single(Object.FindObjectsByType<AppEngine>(FindObjectsInactive.Include, FindObjectsSortMode.None));
            Assert.Single(Object.FindObjectsByType<GameManager>(FindObjectsInactive.Include, FindObjectsSortMode.None));
            Assert.Same(manager, GameManager.Instance);
        }
        finally { AppEngine.ManagedUpdate -= count; }
    }

    [Fact]
    public void TheChosenLanguageIsUsedAndKept()
    {
        Load("Menu");
        Assert.Equal("Continue", LocalisationManager.T("Continue"));
        Host.Click("Deutsch");
        Assert.Equal("Weiter", LocalisationManager.T("Continue"));
        // An unknown key comes back unchanged.
        Assert.Equal("no such text", LocalisationManager.T("no such text"));
        Assert.Equal("de", PlayerPrefs.GetString("Language"));

        // The check below shows that the Language key belongs to the first folder only, not to
        // every folder.
        Application.Quit();
        LocalisationManager.LoadDicionary("en");
        string folder = Application.persistentDataPath;
        Application.persistentDataPath = folder + "-elsewhere";
        Assert.False(PlayerPrefs.HasKey("Language"));
        Application.persistentDataPath = folder;
        // Destroying the kept manager makes the next Menu load start fresh, so German can only
        // come from the stored preference.
        foreach (var manager in Object.FindObjectsByType<GameManager>(FindObjectsInactive.Include, FindObjectsSortMode.None)) Object.Destroy(manager.gameObject);

        Load("Menu");
        Assert.Equal("Weiter", LocalisationManager.T("Continue"));
        // Resets the shared dictionary so later tests see English.
        LocalisationManager.LoadDicionary("en");
    }

    [Fact]
    public void ScenesLoadBehindTheFade()
    {
        Load("Menu");
        Host.Click("PlayDemo");
        // Mid-fade the fade image exists; 1.5 s later Demo has replaced Menu and the fade is gone.
        Host.Run(0.3f);
        Assert.NotNull(Host.Find("ScreenFadeImage"));
        Host.Run(1.5f);
        Assert.NotNull(Host.Find("OpenCalculator"));
        Assert.Null(Host.Find("PlayDemo"));
        Assert.Null(Host.Find("ScreenFadeImage"));

        // Calling LoadScene directly shows Menu after only 0.1 s.
        GameManager.Instance.LoadScene("Menu");
        Host.Run(0.1f);
        Assert.NotNull(Host.Find("PlayDemo"));
    }

    [Fact]
    public void TheFrameworkChangesAndAddsScenesByMessage()
    {
        var ended = new List<bool>();
        var added = new List<(string, bool)>();
        System.Action<bool> onEnded = ended.Add;
        System.Action<string, bool> onAdded = (name, done) => added.Add((name, done));
        MessageKit<bool>.addObserver(MessageType.ChangeSceneEnded, onEnded);
        MessageKit<string, bool>.addObserver(MessageType.AddSceneEnded, onAdded);
        try
        {
            Load("Menu");
            MessageKit<string>.post(MessageType.ChangeScene, "Demo");
            // A second change while the first is still running is refused and reported with false.
            MessageKit<string>.post(MessageType.ChangeScene, "CountAmount");
            Assert.Equal(new[] { false }, ended);
            // An additive load ending during the change does not let another change in.
            MessageKit<string>.post(MessageType.AddScene, "Menu");
            Host.Run(0.3f);
            // This change is still refused: the additive load has ended, but the first change is
            // still in progress.
            MessageKit<string>.post(MessageType.ChangeScene, "CountAmount");
            Assert.Equal(new[] { false, false }, ended);
            // An alpha between 0.1 and 0.99 shows the fade is part-way through.
            Assert.InRange(Host.Find("SceneFade").GetComponent<CanvasGroup>().alpha, 0.1f, 0.99f);
            Assert.NotNull(Host.Find("PlayDemo"));
            Host.Run(1);
            // The first change ends with true, and the fade is back to fully clear.
            Assert.Equal(new[] { false, false, true }, ended);
            Assert.NotNull(Host.Find("OpenCalculator"));
            Assert.Equal(0f, Host.Find("SceneFade").GetComponent<CanvasGroup>().alpha);

            MessageKit<string>.post(MessageType.AddScene, "Menu");
            Host.Run(0.1f);
            // Both additive loads, the one made during the change and this one, report success,
            // and the added Menu sits beside Demo.
            Assert.Equal(new[] { ("Menu", true), ("Menu", true) }, added);
            Assert.NotNull(Host.Find("OpenCalculator"));
            Assert.NotNull(Host.Find("PlayDemo"));
        }
        finally
        {
            MessageKit<bool>.removeObserver(MessageType.ChangeSceneEnded, onEnded);
            MessageKit<string, bool>.removeObserver(MessageType.AddSceneEnded, onAdded);
        }
    }

    [Fact]
    public void PlayerAccountsAreCopied()
    {
        var accounts = new List<PlayerAccount> { new PlayerAccount { id = 1, firstName = "Ana" } };
        GameManager.SetPlayerAccounts(accounts);
        // Clearing the caller's list must not touch the stored accounts, so the setter must keep
        // its own copy.
        accounts.Clear();
        Assert.Equal("Ana", GameManager.PlayerAccounts.Single().firstName);
    }

    [Fact]
    public void TheCalculatorEditsAndHandsOnItsNumber()
    {
        Load("Demo");
        Host.Click("OpenCalculator");
        Assert.Equal("0", Text("CalculatorDisplay"));
        // The display goes 4, 42, back to 4, then 47 and 470.
        foreach (string key in new[] { "Digit4", "Digit2", "Back", "Digit7", "Digit0" }) Host.Click(key);
        Assert.Equal("470", Text("CalculatorDisplay"));
        // OK writes the display value into the Number text and closes the calculator.
        Host.Click("OK");
        Assert.Equal("470", Text("Number"));
        Assert.Null(Host.Find("Calculator"));
    }

    [Fact]
    public void ExitQuitsAndDeletePlayerPrefsWipes()
    {
        Load("Menu");
        Host.Click("Deutsch");
        bool quit = false;
        // Application.quitting is hooked to prove that Exit quits, and unhooked in finally.
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try { Host.Click("Exit"); }
        finally { Application.quitting -= onQuit; }
        Assert.True(quit);
        // Quitting leaves the preferences file in this test's data folder.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));

        Load("Demo");
        // The Language key set by the Deutsch click is no longer present after Demo loads.
        Assert.False(PlayerPrefs.HasKey("Language"));
        // English is reloaded because the click switched the shared dictionary to German.
        LocalisationManager.LoadDicionary("en");
    }
}
