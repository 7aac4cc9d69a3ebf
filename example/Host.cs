// The host's typed commands: what a player's mouse and keyboard and the passing of time are to
// the game. Time passes only with "wait" and for one frame after each other command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public const float FrameTime = 1f / 30f;

    /// <summary>Frames keep to the clock, so real delays (Task.Delay, the server) pass with them.</summary>
    public static bool RealTime;

    static readonly System.Random dropSpread = new System.Random();

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += FrameTime)
        {
            Engine.Frame(FrameTime);
            if (RealTime) Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "scene": SceneManager.LoadSceneAsync(argument); break;
            case "click": Click(argument); break;
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(argument, true)); break;
            case "drag":
                string[] names = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Drag(names[0], names[1]);
                break;
            case "wait": Run(float.Parse(argument, CultureInfo.InvariantCulture)); return;
            case "show": Console.Write(Show()); return;
            case "quit": Application.Quit(); return;
            default: Console.WriteLine("Unknown command: " + words[0]); return;
        }
        Run(FrameTime);
    }

    /// <summary>The first active object of that name (a copy's "(Clone)" may be left out) that passes the test.</summary>
    public static GameObject Find(string name, Func<GameObject, bool> test = null) =>
        Object.FindObjectsByType<Transform>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Select(t => t.gameObject)
            .FirstOrDefault(g => (g.name == name || g.name == name + "(Clone)") && (test == null || test(g)));

    public static void Click(string name)
    {
        Button button = Find(name, g => g.GetComponent<Button>() != null)?.GetComponent<Button>();
        if (button == null) Console.WriteLine("No active button " + name);
        else button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>Picks up a piece that does not lie on the target yet and drops it inside the target.</summary>
    public static void Drag(string name, string onto)
    {
        var target = (RectTransform)Find(onto)?.transform;
        GameObject piece = target == null ? null : Find(name, g => g.GetComponent<IBeginDragHandler>() != null && !Inside(Center(g), target));
        if (piece == null)
        {
            Console.WriteLine("Nothing to drag: " + name + " onto " + onto);
            return;
        }
        Vector2 from = Center(piece);
        Vector2 to = (Vector2)Center(target.gameObject) + new Vector2(target.rect.width, target.rect.height) * ((float)dropSpread.NextDouble() - 0.5f) * 0.5f;
        var data = new PointerEventData(EventSystem.current) { position = from };
        foreach (IBeginDragHandler handler in piece.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
        data.delta = to - from;
        data.position = to;
        foreach (IDragHandler handler in piece.GetComponents<IDragHandler>()) handler.OnDrag(data);
        foreach (IEndDragHandler handler in piece.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
    }

    static Vector3 Center(GameObject go)
    {
        var rect = (RectTransform)go.transform;
        return rect.TransformPoint(rect.rect.center);
    }

    static bool Inside(Vector3 point, RectTransform rect)
    {
        var corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        return point.x >= corners[0].x && point.x <= corners[2].x && point.y >= corners[0].y && point.y <= corners[2].y;
    }

    /// <summary>Every active button and text, with its object's name, in the order of the scene.</summary>
    public static string Show()
    {
        var lines = new StringBuilder();
        foreach (GameObject go in Object.FindObjectsByType<Transform>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).Select(t => t.gameObject))
        {
            Button button = go.GetComponent<Button>();
            if (button != null) lines.AppendLine("[" + go.name + "]" + (button.interactable ? "" : " (not interactable)"));
            string text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
            if (!string.IsNullOrEmpty(text)) lines.AppendLine(go.name + ": " + text.Replace(Environment.NewLine, " / "));
        }
        // Draggable pieces are images, so each is named with what it lies on in its canvas.
        Graphic[] graphics = Object.FindObjectsByType<Graphic>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        foreach (GameObject piece in graphics.Select(g => g.gameObject).Where(g => g.GetComponent<IBeginDragHandler>() != null))
        {
            Graphic under = graphics.LastOrDefault(g => g.GetComponentInParent<IBeginDragHandler>() == null && g.raycastTarget
                && g.GetComponentInParent<Canvas>() == piece.GetComponentInParent<Canvas>() && Inside(Center(piece), g.rectTransform));
            lines.AppendLine(piece.name + " on " + (under != null ? under.name : "nothing"));
        }
        // An image that lets the pointer through (the navigation pointer) is named with the control under it.
        foreach (Image pointer in graphics.OfType<Image>().Where(g => !g.raycastTarget && EventSystem.current != null))
        {
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Center(pointer.gameObject) }, hits);
            lines.AppendLine(pointer.name + " over " + (hits.Count > 0 ? hits[0].gameObject.name : "nothing"));
        }
        if (Camera.main != null) lines.AppendLine("camera at " + Camera.main.transform.position);
        return lines.ToString();
    }
}
