// Test helpers: start the example's scenes on the engine stand-in in a fresh record folder, and
// drive them as a player would.
using System;
using System.IO;
using System.Linq;
using FENTEDOR.Data;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static string Folder;

    /// <summary>
    /// Loads the Menu as the example does, with an optional saved record; seed runs before the
    /// Facebook answers arrive.
    /// </summary>
    public static void Start(Action<PlayerData> record = null, Action seed = null, float run = 0.2f, string folder = null)
    {
        Folder = folder ?? Directory.CreateTempSubdirectory().FullName;
        if (record != null)
        {
            var data = new PlayerData();
            record(data);
            File.WriteAllText(Path.Combine(Folder, "playerData.json"), JsonUtility.ToJson(data));
        }
        Host.Reset(Folder);
        Scenes.Register();
        Host.LoadScene("Menu");
        seed?.Invoke();
        Host.Run(run);
    }

    public static void Restart() { Start(folder: Folder); }

    public static PlayerData Saved { get { return JsonUtility.FromJson<PlayerData>(File.ReadAllText(Path.Combine(Folder, "playerData.json"))); } }

    public static GameObject Find(string name) { return Host.Find(name); }
    public static void Click(string name) { Host.Click(Find(name)); }
    public static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    public static bool Active(string name) { return Find(name).activeInHierarchy; }
    public static bool Interactable(string name) { return Find(name).GetComponent<Button>().interactable; }
    public static bool Logged(string text) { return Host.Logs.Any(l => l.Contains(text)); }

    public static void ToGame()
    {
        Click("Button_Play");
        Host.Run(0.3f);
    }

    public static void Kick()
    {
        Click("Button_Kick");
        Host.Run(0.2f);
    }

    /// <summary>
    /// A kick into the goal, then the grace period until the reset.
    /// </summary>
    public static void Goal()
    {
        Kick();
        Host.Trigger(Find("Ball"), Find("Goal"));
        Host.Run(2.1f);
    }

    /// <summary>
    /// A kick that the main keeper saves, then the grace period.
    /// </summary>
    public static void KeeperSave()
    {
        Kick();
        Host.Collide(Find("Ball"), Find("Keeper1"));
        Host.Run(2.1f);
    }

    /// <summary>
    /// Runs frames until the first item of that name flies, then the ball goes through it.
    /// </summary>
    public static void Pick(string item)
    {
        for (int i = 0; i < 1500 && Find(item + "(Clone)") == null; i++)
        {
            Host.Frame();
        }
        Host.Trigger(Find("Ball"), Find(item + "(Clone)"));
        Host.Run(0.1f);
    }
}
