/*
 * Base class for xUnit tests that drive the program through Player commands. The constructor
 * points PERSISTENT_DATA_PATH at a fresh temp folder, captures console output, and resets the
 * static state of Engine and Unibiller. Dispose restores the console and deletes the folder.
 * Start, Load, EnterMainView and OpenPage each build on the one before, and the static helpers
 * query the scene that results. Test parallelization is turned off because tests share static
 * state and process environment variables.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new start of the program, with its own data folder, through the player.
public abstract class Run : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps this folder name apart from every other test's.
    /// </summary>
    protected readonly string data = Path.Combine(Path.GetTempPath(), "touch-app-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Saved here so that Dispose can restore the real console.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected Run()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        // Cleared so that no value set by an earlier test carries into this run.
        Environment.SetEnvironmentVariable("GRAPHICS_DEVICE_NAME", null);
        Console.SetOut(output);
        Engine.Reset();
        Unibiller.Reset();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("GRAPHICS_DEVICE_NAME", null);
        // The folder may never have been created if nothing wrote to it.
        if( Directory.Exists(data) )
            Directory.Delete(data, true);
    }

    // Starts again on the same data folder, as the program would be started a second time.
    protected void Start()
    {
        Engine.Reset();
        Player.Start();
        Player.Do("frames 2");
    }

    protected void SavePrefs(string prefs)
    {
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "prefs.txt"), prefs);
    }

    protected static void Do(params string[] commands)
    {
        foreach( string command in commands )
            Player.Do(command);
    }

    // Behind the purchase: the level is loaded as the store's view button would.
    protected void Load(int level)
    {
        Start();
        Engine.LoadLevel(level);
        Do("frames 1");
    }

    protected void EnterMainView()
    {
        Start();
        Do("tap mainMenu_Collider", "frames 120");
    }

    protected void OpenPage(string spot)
    {
        EnterMainView();
        Do("tap " + spot, "frames 300");
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();
    protected static bool Active(string name) => Find(name) != null;
    /// <summary>
    /// Searches Engine.Objects instead of calling GameObject.Find. First throws
    /// InvalidOperationException when no object has the name.
    /// </summary>
    protected static GameObject Any(string name) => Engine.Objects.First(o => o.name == name);
    protected static float Alpha(string name) => Any(name).GetComponent<UIWidget>().color.a;
    protected static Transform MainView => Find("Main").transform;
    protected static float Yaw => MainView.eulerAngles.y;
    /// <summary>
    /// Gives the alpha of the colour GUI drew last, or 0 when nothing has been drawn.
    /// </summary>
    protected static float Overlay => GUI.drawn.Count == 0 ? 0f : GUI.drawn.Last().color.a;
}
