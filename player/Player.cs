// The host's part: starts the program at level 0, plays frames with the touches and keys of the
// typed commands, and plays NGUI's event camera (OnPress, OnClick) for those touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// Maps a finger id to the collider it pressed, from Began until Ended. Start clears it, so a
    /// restart forgets fingers that were still down.
    /// </summary>
    static readonly Dictionary<int, Collider> pressed = new Dictionary<int, Collider>();

    /// <summary>
    /// Runs one command per input line until input ends or Engine.quit is set.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while( !Engine.quit && (line = Console.ReadLine()) != null )
            Do(line);
    }

    /// <summary>
    /// The order matters: Install names the layers and hooks the level builder before level 0
    /// loads.
    /// </summary>
    public static void Start()
    {
        pressed.Clear();
        Levels.Install();
        Engine.LoadLevel(0);
    }

    /// <summary>
    /// Input is set first and the UI messages go out before Engine.Frame. This lets OnPress and
    /// OnClick run ahead of that frame's updates, which already see the touches.
    /// </summary>
    public static void Step(Touch[] touches, params KeyCode[] keys)
    {
        Input.Set(touches, keys);
        foreach( var touch in touches )
            SendTouchToUI(touch);
        Engine.Frame();
    }

    static void SendTouchToUI(Touch touch)
    {
        // A touch that begins on nothing is not recorded, so its end sends nothing. Moved touches
        // send nothing at all.
        if( touch.phase == TouchPhase.Began && UIHit(touch.position) is Collider hit )
        {
            pressed[touch.fingerId] = hit;
            hit.gameObject.SendMessage("OnPress", true);
        }
        else if( touch.phase == TouchPhase.Ended && pressed.Remove(touch.fingerId, out Collider down) && down != null )
        {
            // The release always sends OnPress false to the pressed object. OnClick follows only
            // if the finger lifts over that same collider, so sliding off cancels the click.
            down.gameObject.SendMessage("OnPress", false);
            if( UIHit(touch.position) == down )
                down.gameObject.SendMessage("OnClick");
        }
    }

    // The nearest collider that a UI camera (one on layer ly_gui) sees at the screen point.
    static Collider UIHit(Vector2 point)
    {
        // Each UI camera casts with its own culling mask, and the nearest hit over all of them
        // wins. With no hit the collider is null.
        RaycastHit best = new RaycastHit { distance = float.PositiveInfinity };
        foreach( var camera in Cameras().Where(c => c.gameObject.layer == LayerMask.NameToLayer("ly_gui")) )
            if( Physics.Raycast(camera.ScreenPointToRay(point), out RaycastHit hit, float.PositiveInfinity, camera.cullingMask) && hit.distance < best.distance )
                best = hit;
        return best.collider;
    }

    /// <summary>
    /// The list is copied, so the cameras are fixed at the moment of the call.
    /// </summary>
    static IEnumerable<Camera> Cameras() =>
        Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList();

    // Where the object shows, through the first camera that draws its layer.
    public static Vector3? ScreenPoint(GameObject target)
    {
        // Aims at the collider's centre when the object has one, otherwise at its position.
        Vector3 at = target.GetComponent<Collider>() is Collider c ? c.transform.TransformPoint(c.center) : target.transform.position;
        foreach( var camera in Cameras().Where(cam => (cam.cullingMask & (1 << target.layer)) != 0) )
        {
            Vector3 p = camera.WorldToScreenPoint(at);
            // A positive z means the point is in front of the camera. A point behind one camera
            // moves on to the next.
            if( p.z > 0f )
                return p;
        }
        return null;
    }

    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if( words.Length == 0 )
            return;
        // Everything after the command word, so names with spaces survive tap and show.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        // Words that are not numbers become NaN, which fails the numeric checks below and falls
        // through to the usage line.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        switch( words[0] )
        {
            // Fractions round up: frames 2.5 steps three times. NaN fails the >= 0 test.
            case "frames" when n.Length == 1 && n[0] >= 0:
                for( int i = 0; i < n[0]; i++ )
                    Step(new Touch[0]);
                break;
            case "tap" when rest.Length > 0:
                Tap(rest);
                break;
            case "drag" when (n.Length == 4 || n.Length == 5) && !n.Any(float.IsNaN):
                // One finger moves in a straight line, over 10 frames by default. drag 0 0 100 0
                // puts it at x 50 halfway through.
                Gesture(n.Length == 5 ? (int)n[4] : 10, t => new[] { new Vector2(n[0] + (n[2] - n[0]) * t, n[1] + (n[3] - n[1]) * t) });
                break;
            case "pinch" when (n.Length == 4 || n.Length == 5) && !n.Any(float.IsNaN):
                Gesture(n.Length == 5 ? (int)n[4] : 10, t =>
                {
                    // Two fingers lie on a horizontal line through X, Y, spread from D1 to D2
                    // apart. pinch 500 300 100 300 starts them at x 450 and 550.
                    float half = (n[2] + (n[3] - n[2]) * t) / 2f;
                    return new[] { new Vector2(n[0] - half, n[1]), new Vector2(n[0] + half, n[1]) };
                });
                break;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings.
            case "key" when Enum.TryParse(rest, out KeyCode key):
                Step(new Touch[0], key);
                break;
            case "show" when rest.Length > 0:
                Show(rest);
                break;
            case "state":
                State();
                break;
            default:
                Console.WriteLine("? commands: frames N | tap NAME | drag X1 Y1 X2 Y2 [N] | pinch X Y D1 D2 [N] | key NAME | show NAME | state");
                break;
        }
    }

    static void Tap(string name)
    {
        var target = GameObject.Find(name);
        // The tap fails when the object is not found or no camera drawing its layer has it in
        // front.
        if( (target == null ? null : ScreenPoint(target)) is not Vector3 p )
        {
            Console.WriteLine("? " + name + " is not active on the screen");
            return;
        }
        // Press and release in two frames at one point, so UI scripts see OnPress true, OnPress
        // false, then OnClick.
        Step(new[] { new Touch(0, p, TouchPhase.Began) });
        Step(new[] { new Touch(0, p, TouchPhase.Ended) });
    }

    // Fingers down at the gesture's start, moved over the given frames, up at its end.
    static void Gesture(int frames, Func<float, Vector2[]> fingersAt)
    {
        // The count is raised to at least 1, so the division below never divides by zero.
        frames = Math.Max(frames, 1);
        // This takes frames + 2 steps: Began at t 0, Moved for each of the frames, then Ended with
        // t clamped to 1. With 10 frames that is 12 steps.
        for( int i = 0; i <= frames + 1; i++ )
        {
            var phase = i == 0 ? TouchPhase.Began : i <= frames ? TouchPhase.Moved : TouchPhase.Ended;
            // A finger's id is its array index, so pinch's two fingers are ids 0 and 1.
            Step(fingersAt(Math.Min(i, frames) / (float)frames).Select((p, finger) => new Touch(finger, p, phase)).ToArray());
        }
    }

    static void Show(string name)
    {
        // The fallback searches Engine.Objects by the last path part, a list that also holds
        // inactive objects. show Page/Button falls back to an object named Button.
        var target = GameObject.Find(name) ?? Engine.Objects.FirstOrDefault(o => o.name == name.Split('/').Last());
        if( target == null )
        {
            Console.WriteLine("? no object " + name);
            return;
        }
        var t = target.transform;
        Console.WriteLine(name + ": " + (target.activeInHierarchy ? "active" : "inactive") + ", position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale
            + (target.activeInHierarchy && ScreenPoint(target) is Vector3 p ? ", on screen at " + new Vector2(p.x, p.y).ToScreenString() : ""));
        var enabled = target.GetComponents<Behaviour>().Where(b => b.enabled).Select(b => b.GetType().Name);
        Console.WriteLine("  enabled: " + string.Join(" ", enabled));
        // Lists the widgets of the object and of all its descendants.
        var widgets = Engine.Objects.Where(o => o.transform == t || IsUnder(o.transform, t)).SelectMany(o => o.GetComponents<UIWidget>());
        if( widgets.Any() )
            Console.WriteLine("  widgets' alpha: " + string.Join(" ", widgets.Select(w => w.color.a.ToString("0.00", CultureInfo.InvariantCulture))));
        if( target.GetComponent<Collider>() is Collider collider )
            Console.WriteLine("  collider: " + (collider.enabled ? "on" : "off"));
        if( target.GetComponent<Renderer>() is Renderer renderer )
            Console.WriteLine("  lightmap index " + renderer.lightmapIndex + ", material _Alpha " + renderer.material.GetFloat("_Alpha").ToString("0.00", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Walks up the parents one by one. An object is never under itself.
    /// </summary>
    static bool IsUnder(Transform t, Transform root) => t.parent != null && (t.parent == root || IsUnder(t.parent, root));

    static string ToScreenString(this Vector2 p) => FormattableString.Invariant($"({p.x:0}, {p.y:0})");

    /// <summary>
    /// Prints the level, quality level, saved preference lines and the alpha of the last texture
    /// GUI drew, since the last one drawn is on top.
    /// </summary>
    static void State()
    {
        Console.WriteLine("level " + Engine.loadedLevel + ", quality level " + QualitySettings.GetQualityLevel());
        Console.WriteLine("saved prefs: " + (File.Exists(PlayerPrefs.FilePath) ? string.Join(" ", File.ReadAllLines(PlayerPrefs.FilePath)) : "none"));
        if( GUI.drawn.Count > 0 )
            Console.WriteLine("screen overlay alpha " + GUI.drawn.Last().color.a.ToString("0.00", CultureInfo.InvariantCulture));
    }
}
