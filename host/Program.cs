/*
 * Drives the game from a text script. Main starts the player loop on the first scene, runs one
 * frame, then reads standard input a line at a time and passes each line that is not blank and not
 * a # comment to Run, which dispatches on the first word. Tap and type try the immediate-mode GUI
 * first, then UI components found by name; tap and drag can also send mouse messages to objects
 * with a Collider. Most commands end by advancing frames, so the game reacts before the next line
 * is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host: loads the first scene and runs frames as Unity does, and reads a player's typed
/// touches, one command a line, from standard input:
/// tap NAME, drag FROM TO, type NAME TEXT, wait SECONDS, show [NAME], pause, resume, quit.
/// </summary>
public static class Program
{
    /// <summary>The name of the first scene, the one holding SplashScene.</summary>
    public const string FirstScene = "Splash";

    public static int Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        PlayerLoop.Start(FirstScene);
        // One frame runs before any command is read, so the scene loaded by Start has been updated
        // once before the first tap or show.
        Frames(1);
        string line;
        // The next line is read only while the game has not quit. A null from ReadLine, at end of
        // input, also ends the loop, and Main returns 0.
        while (!PlayerLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // Each command is echoed with a "> " prefix, so the output interleaves the script with
            // the game's responses.
            Console.WriteLine("> " + line);
            Run(line);
        }
        return 0;
    }

    private static void Frames(int count)
    {
        // Stops early once the game has quit, even in the middle of a long wait.
        for (int i = 0; i < count && !PlayerLoop.HasQuit; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    private static void Run(string line)
    {
        // Splits into at most three words, so the third keeps its inner spaces: "type name hello
        // world" gives type, name and "hello world". Main already trimmed the line and skipped
        // empty ones, so words[0] always exists.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "tap":
                Tap(arg);
                break;
            case "drag":
                Drag(arg, words.Length > 2 ? words[2] : null);
                break;
            case "type":
                TypeText(arg, words.Length > 2 ? words[2] : "");
                break;
            case "wait":
                // Converts seconds to a frame count at the loop's FrameTime, rounded to the
                // nearest frame; with no argument it waits 1 second. For example, with a FrameTime
                // of 0.02, "wait 0.5" runs 25 frames.
                Frames((int)Math.Round(float.Parse(arg ?? "1", CultureInfo.InvariantCulture) / PlayerLoop.FrameTime));
                break;
            case "show":
                ScreenText.Show(arg);
                break;
            case "pause":
                // Sends the same OnApplicationPause message the engine sends on pause and resume,
                // then runs a frame so the handlers take effect.
                PlayerLoop.Broadcast("OnApplicationPause", true);
                Frames(1);
                break;
            case "resume":
                PlayerLoop.Broadcast("OnApplicationPause", false);
                Frames(1);
                break;
            case "quit":
                Application.Quit();
                Frames(1);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>The active object with that name, or whose path ends with it ("dialog/Close").</summary>
    internal static GameObject FindActive(string name)
    {
        if (name == null)
        {
            return null;
        }
        // GameObject.Find returns only active objects, and a name containing a slash is matched as
        // a path.
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            Console.WriteLine(name + " is not there");
        }
        return go;
    }

    private static void Tap(string name)
    {
        // A matching immediate-mode GUI button wins; one frame runs and the object lookup is
        // skipped.
        if (GUI.Press(name))
        {
            Console.WriteLine("tapped " + name);
            Frames(1);
            return;
        }
        GameObject go = FindActive(name);
        if (go == null)
        {
            return;
        }
        // UI pointer handling is tried before the collider fallback. Every case that found an
        // object ends with the frame at the bottom.
        if (PointerInput.Tap(go))
        {
            Console.WriteLine("tapped " + name);
        }
        else if (go.GetComponent<Collider>() != null)
        {
            // The mouse position is set before the messages so the handlers see the touched point.
            // One frame separates down and up, as a real tap spans frames.
            Input.mousePosition = ScreenPoint(go);
            go.SendMessage("OnMouseDown");
            Frames(1);
            go.SendMessage("OnMouseUp");
            Console.WriteLine("tapped " + name);
        }
        else
        {
            Console.WriteLine(name + " takes no touch");
        }
        Frames(1);
    }

    private static void Drag(string from, string to)
    {
        GameObject a = FindActive(from);
        // The second lookup runs only if the first succeeded, so a missing "from" prints one "is
        // not there". A null b covers both misses.
        GameObject b = a == null ? null : FindActive(to);
        if (b == null)
        {
            return;
        }
        // Collider objects get the mouse messages: down at a's point, then the pointer moves to
        // b's point and OnMouseDrag goes to a, then up, with a frame between each step. Everything
        // else goes to PointerInput.Drag.
        if (a.GetComponent<Collider>() != null)
        {
            Input.mousePosition = ScreenPoint(a);
            a.SendMessage("OnMouseDown");
            Frames(1);
            Input.mousePosition = ScreenPoint(b);
            a.SendMessage("OnMouseDrag");
            Frames(1);
            a.SendMessage("OnMouseUp");
            Console.WriteLine("dragged " + from + " to " + to);
        }
        else if (PointerInput.Drag(a, b, ScreenPoint(a), ScreenPoint(b)))
        {
            Console.WriteLine("dragged " + from + " to " + to);
        }
        else
        {
            Console.WriteLine(from + " can't be dragged");
        }
        Frames(1);
    }

    private static Vector3 ScreenPoint(GameObject go)
    {
        Camera cam = Camera.main;
        // UI objects and scenes without a main camera use the transform position as it is. World
        // objects are projected through Camera.main into screen coordinates.
        return cam == null || go.transform is RectTransform ? go.transform.position : cam.WorldToScreenPoint(go.transform.position);
    }

    private static void TypeText(string name, string text)
    {
        // Same order as Tap: a GUI text field first, then an InputField. Missing text arrives as
        // "", which empties the field.
        if (GUI.Type(name, text))
        {
            Console.WriteLine("typed into " + name);
            Frames(1);
            return;
        }
        GameObject go = FindActive(name);
        InputField field = go == null ? null : go.GetComponent<InputField>();
        if (field == null)
        {
            Console.WriteLine(name + " takes no text");
            return;
        }
        field.text = text;
        Console.WriteLine("typed into " + name);
        Frames(1);
    }
}
