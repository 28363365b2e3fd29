// The example host: it does the engine's part for the scripts in src/ (with the engine stand-in in
// stubs/), loads the Menu scene and plays a host script, one command a line. See README.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Returns 2 when no script file is given; otherwise it returns 0 even when script lines fail,
    /// since each failing line is only reported.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- FILE [DATA_FOLDER]");
            return 2;
        }
        // The data folder is the second argument or, by default, a fixed folder under the system
        // temp path; it is made absolute before Host.Reset gets it.
        Host.Reset(Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "kickout-example-data")));
        Scenes.Register();
        // The Menu scene is loaded and one frame runs before the script's first line is read.
        Host.LoadScene("Menu");
        Host.Frame();
        // Each line is trimmed, and blank lines and lines starting with # are skipped. A lazy read
        // streams the file one line at a time.
        foreach (var line in File.ReadLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
        {
            // Each command is echoed with a "> " prefix, so its output follows it in the log.
            Console.WriteLine("> " + line);
            try
            {
                // Tokens are runs of non-space characters or double-quoted strings, so quoted
                // arguments keep their spaces. For example, type "Name Field" "Jo Doe" gives
                // ["type", "Name Field", "Jo Doe"]. The quotes are trimmed off, so "" becomes an
                // empty argument.
                Run(Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray());
            }
            catch (Exception e)
            {
                // A missing argument, a bad number or a name that can't be found ends only this
                // line; the script goes on with the next one.
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// a[0] is the command and the rest are positional arguments. Too few arguments throw
    /// IndexOutOfRangeException, which Main catches and prints.
    /// </summary>
    static void Run(string[] a)
    {
        switch (a[0])
        {
            case "load": SceneManager.LoadScene(a[1]); Host.Frame(); break;
            case "click": Host.Click(Host.Find(a[1])); break;
            case "enter": Host.PointerEnter(Host.Find(a[1])); break;
            case "exit": Host.PointerExit(Host.Find(a[1])); break;
            case "trigger": Host.Trigger(Host.Find(a[1]), Host.Find(a[2])); break;
            case "collide": Host.Collide(Host.Find(a[1]), Host.Find(a[2])); break;
            // The invariant culture makes "0.5" parse the same whatever the machine's locale is.
            case "wait": Wait(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
            // Only the exact word "on" turns the state on; any other word turns it off.
            case "focus": Host.Focus(a[1] == "on"); break;
            case "pause": Host.Pause(a[1] == "on"); break;
            case "type": Host.Type(a[1], a[2]); break;
            case "press": Host.Press(a[1]); break;
            case "show": Show(a[1]); break;
            case "user": Graph.SetUser(a[1], a[2]); break;
            case "friend": Graph.AddFriend(a[1], a[2], int.Parse(a[3])); break;
            case "product": Graph.AddProduct(a[1], a[2], a[3], a[4], int.Parse(a[5])); break;
            case "cancel-share": Graph.CancelNextShare(); break;
            // Prints each friend's name and score, with "(picture)" when a profile picture has
            // been set.
            case "scores": Host.Find("FB Manager").GetComponent<FB_Friends>().scoreList.ForEach(f => Console.WriteLine(f.name + " " + f.score + (f.profilePic != null ? " (picture)" : ""))); break;
            case "record": Console.WriteLine(JsonUtility.ToJson(Data_Manager.Instance.playerData)); break;
            default: Console.WriteLine("unknown command: " + a[0]); break;
        }
    }

    /// <summary>
    /// Runs the frames of that time, paced to the clock as the engine's frames are.
    /// </summary>
    static void Wait(float seconds)
    {
        // The stopwatch starts before the first frame, so each frame's deadline is measured from
        // the call.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The frame count is seconds / Host.Step, rounded with banker's rounding. If Step were
        // 0.02, then wait 1 runs 50 frames and wait 0.01 gives 0.5, which rounds to 0 and runs no
        // frame.
        for (int i = 1; i <= Math.Round(seconds / Host.Step); i++)
        {
            Host.Frame();
            // After frame i the thread sleeps until i × Step has passed since the start. When
            // frames run behind, no sleep happens, so they catch up back to back and every frame
            // still runs.
            var ahead = TimeSpan.FromSeconds(i * Host.Step) - clock.Elapsed;
            if (ahead > TimeSpan.Zero) System.Threading.Thread.Sleep(ahead);
        }
    }

    /// <summary>
    /// Prints what the player would see of every object of that name.
    /// </summary>
    static void Show(string name)
    {
        // Writes one line for each object with that name; a name that matches nothing prints
        // nothing.
        foreach (var go in Host.Objects(name))
        {
            string line = name + ": active=" + go.activeInHierarchy;
            var text = go.GetComponent<Text>();
            var mesh = go.GetComponent<TextMesh>();
            var button = go.GetComponent<Button>();
            var image = go.GetComponent<Image>();
            var animation = go.GetComponent<Animation>();
            var camera = go.GetComponent<Camera>();
            var skin = go.GetComponent<SkinnedMeshRenderer>();
            // A Text component's string takes priority over a TextMesh's; an object with neither
            // gets no text field.
            line += text != null ? " text=\"" + text.text + "\"" : mesh != null ? " text=\"" + mesh.text + "\"" : "";
            line += button != null ? " interactable=" + button.interactable : "";
            line += image != null ? " alpha=" + image.color.a : "";
            // The reported clip is the first name in Scenes.Clips that the Animation reports as
            // playing. A playing clip whose name is not in that list shows as none.
            line += animation != null ? " clip=" + (Scenes.Clips.FirstOrDefault(animation.IsPlaying) ?? "none") : "";
            line += camera != null ? " fieldOfView=" + camera.fieldOfView : "";
            // Lists one texture name per material, in material order; a material without a main
            // texture adds an empty entry.
            line += skin != null ? " textures=" + string.Join(",", skin.materials.Select(m => m.mainTexture?.name)) : "";
            Console.WriteLine(line + " position=" + go.transform.position);
        }
    }
}
