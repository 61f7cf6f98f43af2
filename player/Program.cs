// The start: the host's part of Unity. It registers the five scene builders with the engine
// stand-in, loads scene 0 and runs the frame loop on commands typed one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const string Usage =
        "usage: player [--width W] [--height H] [--dpi D] [--tv] [--data DIR]\n" +
        "  --width/--height/--dpi  the phone's screen (default 1080 x 1920 at 480 dpi)\n" +
        "  --tv                    run as an Android TV\n" +
        "  --data DIR              folder of the saved settings and progress\n" +
        "                          (default ./playerdata)\n" +
        "commands (one a line on standard input): show, click NAME, wait SECONDS, key NAME, link URL, quit";

    /// <summary>
    /// Returns 0 after a normal run or after printing help, and 2 on bad options. The screen size,
    /// TV flag and data folder are set on Host before the scenes are registered and scene 0 is
    /// loaded.
    /// </summary>
    public static int Main(string[] args)
    {
        int width = 1080, height = 1920;
        float dpi = 480f;
        bool tv = false;
        string data = null;
        try
        {
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // Each value-taking option reads args[++i], which consumes the next argument.
                    // For example, "--width" given last makes the index equal args.Length, so the
                    // read throws IndexOutOfRangeException, which the catch below reports as a
                    // missing value.
                    case "--width": width = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--height": height = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    // The invariant culture makes "2.5" parse the same whatever the machine's
                    // locale is.
                    case "--dpi": dpi = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    case "--tv": tv = true; break;
                    case "--data": data = args[++i]; break;
                    case "-h": case "--help": Console.WriteLine(Usage); return 0;
                    default: throw new FormatException("unknown option " + args[i]);
                }
            }
            // The check runs after the loop, so the order of the options does not matter. Zero or
            // a negative value ends the program with code 2.
            if (width <= 0 || height <= 0 || dpi <= 0) throw new FormatException("the screen size and dpi must be positive");
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
        {
            Console.Error.WriteLine(e is IndexOutOfRangeException ? "an option is missing its value" : e.Message);
            Console.Error.WriteLine(Usage);
            return 2;
        }

        Host.SetScreen(width, height, dpi);
        Host.TVMode = tv;
        // Without --data, the folder is playerdata under the working directory. CreateDirectory
        // also accepts a folder that already exists.
        Host.DataPath = data ?? Path.Combine(Environment.CurrentDirectory, "playerdata");
        Directory.CreateDirectory(Host.DataPath);

        // Builders must be registered before LoadScene(0) asks for scene 0.
        Scenes.RegisterAll();
        SceneManager.LoadScene(0);
        Host.Run(Console.In);
        return 0;
    }
}
