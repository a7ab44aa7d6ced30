using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, on a save file of its own, with the game's statics as at launch.</summary>
public abstract class GameTest : IDisposable
{
    static readonly List<(FieldInfo field, object value)> launch = typeof(MenuControl).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
    protected readonly string save = Path.GetTempFileName();
    protected readonly List<string> log = new List<string>();
    protected readonly SecurityCode code = new SecurityCode();

    protected GameTest()
    {
        BillingService.Paid = false;
        Host.Output = log.Add;
    }

    /// <summary>A fresh run of the program: statics as at launch, the menu loaded and started.</summary>
    protected void Launch(bool pads = false, bool tap = false)
    {
        foreach (var (field, value) in launch) field.SetValue(null, value);
        Game.Boot(save, 1, pads, tap);
        Host.Frame();
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands) Game.Command(c);
    }

    protected void Saved(params (string key, string value)[] values) =>
        File.WriteAllLines(save, values.Select(v => v.key + "\t" + code.Encrypt(v.value)));

    protected string Stored(string key) => code.Decrypt(PlayerPrefs.GetString(key));

    protected static T Find<T>() where T : Component => Host.ActiveComponents<T>().FirstOrDefault();

    protected static string Text(string path) => GameObject.Find(path).GetComponent<SpriteText>().Text;

    protected static void Wait(Func<bool> until, float seconds)
    {
        for (float t = 0; t < seconds && !until(); t += Host.FrameStep) Host.Frame();
        Assert.True(until(), "timed out");
    }

    public void Dispose()
    {
        File.Delete(save);
        Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
    }
}
