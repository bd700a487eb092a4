using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start of the game through host/, in a new data folder, with its printed lines kept.
public class Play : IDisposable
{
    static readonly TextWriter stdout = Console.Out;
    public readonly StringWriter printed = new StringWriter();
    public readonly string data = Path.Combine(Path.GetTempPath(), "towerball-test-" + Guid.NewGuid().ToString("N"));

    public Play(string platform = null, string culture = "en-US")
    {
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Console.SetOut(printed);
        Host.Boot(data, platform);
    }

    // Runs host commands; returns what they and the game printed meanwhile.
    public string Do(params string[] commands)
    {
        int from = printed.GetStringBuilder().Length;
        foreach (string c in commands) printed.Write(Host.Run(c));
        return printed.ToString().Substring(from);
    }

    public string Text(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    public static Transform Tower { get { return Controller._instance.transform; } }

    // The highest layer of the tower that the ball has not passed.
    public static Transform NextLayer(int skip = 0)
    {
        for (int i = 0; i < Tower.childCount; i++)
        {
            BoxCollider slab = Tower.GetChild(i).GetComponent<BoxCollider>();
            if ((slab == null || slab.enabled) && skip-- == 0) return Tower.GetChild(i);
        }
        return null;
    }

    // Drags the tower so that the layer's slot at this angle stands under the ball (its gap is at 300°-330°).
    public void Turn(Transform layer, float angle)
    {
        float yaw = Tower.localEulerAngles.y + layer.localEulerAngles.y;
        float delta = ((-angle - yaw) % 360 + 540) % 360 - 180;
        Do("drag " + (-delta / 6).ToString(CultureInfo.InvariantCulture));
    }

    // Sets a layer below the next one turned from it by the given angle, as the tower builder may.
    public static void Align(int below, float angle)
    {
        Transform next = NextLayer(), layer = NextLayer(below);
        layer.localEulerAngles = new Vector3(0, next.localEulerAngles.y + angle, 0);
    }

    // The ball drops through the next layer's gap onto a tile of the layer below it.
    public void Drop()
    {
        Align(1, 90);
        Turn(NextLayer(), 315);
        Do("wait 1.5");
    }

    public static Ball Ball { get { return GameObject.FindGameObjectWithTag("Ball").GetComponent<Ball>(); } }

    // Turns a Normal tile of the next layer into a Death tile and puts it under the ball.
    public Transform HitDeath(int tile)
    {
        Transform layer = NextLayer();
        Transform death = layer.Find("part").GetChild(tile);
        death.tag = "Death";
        Turn(layer, death.localEulerAngles.y);
        Do("wait 1.5");
        return death;
    }

    // Waits for the game-over panel.
    public void Dead() { Until(() => Host.Find("complexPlane").activeSelf, 5); }

    // Runs frames until the condition holds, for at most the given seconds.
    public void Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Frames(1);
        Assert.True(condition());
    }

    // Restarts the program on the same data folder.
    public void Restart() { Host.Boot(data); }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Assert.Empty(Engine.errors);
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
