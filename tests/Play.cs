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

    // Restarts the program on the same data folder.
    public void Restart() { Host.Boot(data); }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Assert.Empty(Engine.errors);
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
