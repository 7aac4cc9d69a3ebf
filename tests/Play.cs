/*
 * Base class for the game's tests: its constructor wipes every root object, gives each test a new
 * data folder and resets pointer, session and clock state, and its helpers load scenes, step
 * frames and read text or fields off the screen. Tests share this global state, which is why
 * parallel test runs are switched off.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AldaRio.PointerNavigation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from an empty world and runs the game's scenes as the example does.</summary>
public abstract class Play
{
    static Play() => Scenes.Register();

    protected Play()
    {
        // Inactive objects are included, and destroying a root also removes its children.
        foreach (Transform t in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            if (t && t.parent == null) UnityEngine.Object.Destroy(t.gameObject);
        // A new GUID for each test keeps saved preferences from carrying over between tests.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "euro-game-tests", Guid.NewGuid().ToString());
        typeof(PointerNavigationController).GetProperty("IsEnabled").SetValue(null, false);
        Player.ResetSession();
        Host.RealTime = false;
    }

    /// <summary>
    /// After 0.2 s of frames, a 'New Month' popup, if one is shown and closeMonthPopup is true, is
    /// dismissed and 1.2 s more are run so it is gone.
    /// </summary>
    protected static void Load(string scene, bool closeMonthPopup = true)
    {
        SceneManager.LoadSceneAsync(scene);
        Host.Run(0.2f);
        if (closeMonthPopup && Host.Find("LargePopupTitle")?.GetComponent<TMPro.TMP_Text>().text == "New Month")
        {
            Host.Click("LargePopupButton");
            Host.Run(1.2f);
        }
    }

    /// <summary>Runs frames on the clock until the condition holds (the server answers on its own time).</summary>
    protected static bool RunUntil(Func<bool> condition)
    {
        // Runs at most 250 frames with a 20 ms sleep each, about five seconds of wall time, and
        // returns the condition's last value.
        for (int i = 0; i < 250 && !condition(); i++)
        {
            Engine.Frame(Host.FrameTime);
            System.Threading.Thread.Sleep(20);
        }
        return condition();
    }

    /// <summary>Takes what the game and the server stand-in print while it is open.</summary>
    protected sealed class ConsoleCapture : IDisposable
    {
        readonly StringWriter writer = new StringWriter();
        readonly TextWriter console = Console.Out;
        /// <summary>
        /// The writer is synchronized because output may come from other threads, and Dispose
        /// restores the writer that was current at construction.
        /// </summary>
        public ConsoleCapture() => Console.SetOut(TextWriter.Synchronized(writer));
        public string Text => writer.ToString();
        public void Dispose() => Console.SetOut(console);
    }

    protected static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindFirstObjectByType<T>();

    protected static string Text(string name) =>
        Host.Find(name)?.GetComponent<TMPro.TMP_Text>()?.text ?? Host.Find(name)?.GetComponent<UnityEngine.UI.Text>()?.text;

    protected static object Field(object target, string name)
    {
        // Searching one level at a time with DeclaredOnly finds private fields of base classes
        // too, and MissingFieldException is thrown if no level declares the name.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null) return field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }
}
