// host/: the start. Does the engine's part for the game: a fresh start, the scenes, frames between
// commands, taps, typing, drags, and a printed screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the game from text commands: Main boots once, then hands each console line to Run, which
/// acts on UI objects found by path under the Canvas and then advances frames so the effect shows
/// before the next command.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".towerball");
        string platform = null;
        // The bound i + 1 < args.Length means a flag is read only when a value follows it, so a
        // trailing flag is ignored; ++i steps over the value so it is never taken for a flag.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--platform") platform = args[++i];
        }
        Console.OutputEncoding = Encoding.UTF8;
        Boot(data, platform);
        string line;
        // Input ends at end of stream or at a line that trims to "quit"; blank lines are skipped,
        // and Run's results carry their own trailing newline, so Write adds none.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0) Console.Write(Run(line));
        }
    }

    // A fresh start of the program: nothing from an earlier start but the data folder.
    public static void Boot(string data, string platform = null)
    {
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        // With no platform given this is Android; any other name must match a RuntimePlatform
        // member exactly, or Enum.Parse throws.
        Application.platform = platform == null ? RuntimePlatform.Android : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform);
        // These resets clear static state from an earlier Boot in the same process, so a restart
        // on the same data folder starts like a new program.
        Engine.Reset();
        IronSource.Reset();
        Store.Reset();
        Social.localUser = new UnityEngine.SocialPlatforms.GameCenter.GameCenterLocalUser();
        Controller._instance = null;
        Menu.ball = null;
        Menu.year = Menu.month = Menu.day = Menu.hour = Menu.min = Menu.sec = 0;
        PlayerPrefs.Load();
        Scenes.Register();
        Engine.BuildScene("menu");
        // One frame lets the menu scene run before the first command is read.
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    // Runs one command, then frames; returns what it prints.
    public static string Run(string line)
    {
        // Splitting into at most three words keeps spaces in the last one, so "type name hello
        // world" sets the text "hello world"; an empty line would leave no words[0], which is why
        // Main skips blank lines.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap":
                string refused = Tap(words[1]);
                Frames(1);
                // Tap returns null when the click went through, and then nothing is printed.
                return refused == null ? string.Empty : "[tap] refused: " + words[1] + " " + refused + "\n";
            case "type":
                InputField field = Find(words[1]) == null ? null : Find(words[1]).GetComponent<InputField>();
                if (field == null) return "[type] no input field at " + words[1] + "\n";
                field.text = words.Length > 2 ? words[2] : string.Empty;
                Frames(1);
                return string.Empty;
            case "drag":
                Drag(float.Parse(words[1], CultureInfo.InvariantCulture));
                return string.Empty;
            case "wait":
                // Seconds become a rounded frame count, for example 1.5 seconds at a deltaTime of
                // 1/60 gives 90 frames.
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.deltaTime));
                return string.Empty;
            case "screen":
                return Screen();
        }
        return "unknown command: " + words[0] + "\n";
    }

    // Holds the mouse and moves it DX along "Mouse X" over five frames, then lets go.
    public static void Drag(float dx)
    {
        // The first frame presses without moving, so the press is seen before any motion; a drag
        // of 30 then moves 6 on each of five frames.
        Input.Set(true, 0);
        Frames(1);
        for (int i = 0; i < 5; i++)
        {
            Input.Set(true, dx / 5);
            Frames(1);
        }
        Input.Release();
        Frames(1);
    }

    static GameObject Canvas()
    {
        Canvas c = UnityEngine.Object.FindObjectOfType<Canvas>();
        return c == null ? null : c.gameObject;
    }

    // A path below the Canvas; a part that is a number and no child's name picks the child at that index.
    public static GameObject Find(string path)
    {
        // Each path part is first looked up as a child name; only when no child has that name is a
        // number taken as an index, so "list/2" picks the third child of list.
        GameObject go = Canvas();
        foreach (string part in path.Split('/'))
        {
            if (go == null) return null;
            Transform t = go.transform.Find(part);
            int index;
            if (t == null && int.TryParse(part, out index) && index < go.transform.childCount) t = go.transform.GetChild(index);
            go = t == null ? null : t.gameObject;
        }
        return go;
    }

    // Clicks the Button or EventTrigger at PATH; returns why not, or null.
    public static string Tap(string path)
    {
        GameObject go = Find(path);
        // The checks run in this order, so the reason given is the first one that fails, and
        // nothing is clicked unless all pass.
        if (go == null) return "(not found)";
        if (!go.activeInHierarchy) return "(inactive)";
        string blocked = Blocked(go);
        if (blocked != null) return blocked;
        Button b = go.GetComponent<Button>();
        if (b != null)
        {
            // A Button takes precedence over an EventTrigger on the same object.
            b.onClick.Invoke();
            return null;
        }
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger == null) return "(nothing to click)";
        // Only PointerDown entries run; a trigger with no such entry still counts as clicked.
        foreach (EventTrigger.Entry e in trigger.triggers)
            if (e.eventID == EventTriggerType.PointerDown) e.callback.Invoke(new BaseEventData());
        return null;
    }
    static string Blocked(GameObject go)
    {
        Button b = go.GetComponent<Button>();
        if (b != null && !b.interactable) return "(not interactable)";
        // The walk starts at the object itself and climbs through every ancestor, so any
        // CanvasGroup on the way that blocks no raycasts stops the tap.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && !g.blocksRaycasts) return "(under " + t.name + ", which blocks no raycasts)";
        }
        return null;
    }

    // The scene's name, each active Text and Slider below the Canvas, and the clickable Buttons.
    public static string Screen()
    {
        // The output is the scene line, one indented line per Text or Slider, then a single
        // buttons line.
        StringBuilder sb = new StringBuilder("scene " + Engine.activeScene + "\n");
        List<string> buttons = new List<string>();
        GameObject canvas = Canvas();
        if (canvas != null) List(canvas.transform, string.Empty, sb, buttons);
        sb.Append("buttons: " + string.Join(" ", buttons) + "\n");
        return sb.ToString();
    }
    static int Named(Transform parent, string name)
    {
        int n = 0;
        for (int i = 0; i < parent.childCount; i++) if (parent.GetChild(i).name == name) n++;
        return n;
    }
    static void List(Transform t, string path, StringBuilder sb, List<string> buttons)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            // An inactive child is skipped together with its whole subtree.
            if (!c.gameObject.activeSelf) continue;
            // Siblings of one name (cloned cells) are told apart by index, as tap takes them.
            string p = path + (Named(t, c.name) > 1 ? i.ToString() : c.name);
            Text text = c.GetComponent<Text>();
            if (text != null && text.enabled) sb.Append("  " + p + ": " + text.text + "\n");
            Slider slider = c.GetComponent<Slider>();
            if (slider != null) sb.Append("  " + p + " [slider]: " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
            // A button is listed only if Blocked would let Tap reach it, so the list matches what
            // tap accepts.
            if ((c.GetComponent<Button>() != null || c.GetComponent<EventTrigger>() != null) && Blocked(c.gameObject) == null) buttons.Add(p);
            // Children are listed depth first, right after their parent, each under its full path.
            List(c, p + "/", sb, buttons);
        }
    }
}
