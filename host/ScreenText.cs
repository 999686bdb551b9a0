/*
 * Writes the current screen to standard output as indented text. Show picks its roots: either the
 * one named object, or every parentless object from PlayerLoop. Print then walks each hierarchy
 * depth first, skipping inactive subtrees, and writes one line for each object that Describe finds
 * something to report about. With no name, Show also prints the immediate-mode GUI drawn last
 * frame and, when a GameManager instance exists, the turret plates and the spawned enemies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints the phone's screen as text: the active UI (texts, buttons and whether they can be
/// pressed, toggles, input fields, fills) and, in a map scene, the plates and the enemies.
/// </summary>
public static class ScreenText
{
    public static void Show(string name)
    {
        var roots = new List<GameObject>();
        if (name != null)
        {
            GameObject go = Program.FindActive(name);
            if (go == null)
            {
                return;
            }
            roots.Add(go);
        }
        else
        {
            // Only parentless objects become roots; their children are reached through Print's
            // recursion.
            foreach (GameObject go in PlayerLoop.AllObjects(false))
            {
                if (go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
        }
        foreach (GameObject root in roots)
        {
            Print(root.transform, 0);
        }
        // The GUI list and the board belong to the whole screen, so they are printed only when no
        // name is given.
        if (name == null)
        {
            PrintGui();
        }
        if (name == null && GameManager.inst != null)
        {
            PrintBoard();
        }
    }

    /// <summary>The immediate-mode GUI of the last frame: windows, labels, buttons, toggles, text fields.</summary>
    private static void PrintGui()
    {
        List<GUI.Control> drawn = GUI.Drawn;
        for (int i = 0; i < drawn.Count; i++)
        {
            GUI.Control c = drawn[i];
            switch (c.kind)
            {
                case "window":
                    Console.WriteLine("window \"" + c.name + "\"");
                    break;
                case "label":
                    // A label directly followed by a field of the same name is that field's
                    // caption and is skipped, because the field line prints the name. A label
                    // "Name" followed by field "Name" holding "Bob" prints only: Name: [input]
                    // "Bob".
                    if (i + 1 < drawn.Count && drawn[i + 1].kind == "field" && drawn[i + 1].name == c.name)
                    {
                        break;
                    }
                    Console.WriteLine("  \"" + c.name + "\"");
                    break;
                case "button":
                    Console.WriteLine("  " + c.name + ": [button]");
                    break;
                case "toggle":
                    Console.WriteLine(c.name + ": " + (c.value == "on" ? "[x]" : "[ ]"));
                    break;
                case "field":
                    Console.WriteLine("  " + c.name + ": [input] \"" + c.value + "\"");
                    break;
            }
        }
    }

    private static void Print(Transform t, int depth)
    {
        // Returning at the first inactive object skips its whole subtree.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string line = Describe(t.gameObject);
        if (line != null)
        {
            // Depth grows only when this object printed a line, so children line up under the
            // nearest printed ancestor. Panel (text) > Layout (nothing) > Button prints Button one
            // step in, not two.
            Console.WriteLine(new string(' ', depth * 2) + line);
            depth++;
        }
        foreach (Transform child in t)
        {
            Print(child, depth);
        }
    }

    private static string Describe(GameObject go)
    {
        // Gathers one tag for each UI component found and joins them after the name, such as: Ok:
        // [button] "OK". An object with no tags returns null and gets no line.
        var parts = new List<string>();
        Button button = go.GetComponent<Button>();
        // A disabled Button is left out entirely; an enabled one that is not interactable is shown
        // as "can't press".
        if (button != null && button.enabled)
        {
            parts.Add(button.interactable ? "[button]" : "[button, can't press]");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            parts.Add(toggle.isOn ? "[x]" : "[ ]");
        }
        InputField field = go.GetComponent<InputField>();
        if (field != null)
        {
            parts.Add("[input] \"" + field.text + "\"");
        }
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            // Line breaks become " / " so each object stays on one output line.
            parts.Add("\"" + text.text.Replace("\n", " / ") + "\"");
        }
        Image image = go.GetComponent<Image>();
        // Only partial fills are shown; a fillAmount of 1 adds nothing.
        if (image != null && image.fillAmount < 1f)
        {
            parts.Add("fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            parts.Add("slider " + slider.value + "/" + slider.maxValue);
        }
        return parts.Count == 0 ? null : go.name + ": " + string.Join(" ", parts);
    }

    private static void PrintBoard()
    {
        GameManager gm = GameManager.inst;
        // Either container may be null and is then skipped.
        foreach (TurretContainer container in new[] { gm.platesContainer, gm.slotsContainer })
        {
            if (container == null)
            {
                continue;
            }
            foreach (TurretPlate plate in container.plates)
            {
                // A plate of a scene loaded this frame has not started: it has read no save yet.
                if (plate.SaveData == null)
                {
                    continue;
                }
                Turret turret = plate.Target;
                // Locked takes precedence; an unlocked plate without a turret prints "empty".
                string what = plate.IsLocked ? "locked" : turret == null ? "empty" : turret.Type + " lv " + turret.Lv;
                Console.WriteLine("plate " + plate.name + ": " + what);
            }
        }
        foreach (Enemy enemy in gm.spawnedEnemies)
        {
            // Destroyed enemies still in the list compare equal to null under Unity's object
            // equality, so they are skipped.
            if (enemy != null)
            {
                Console.WriteLine("enemy " + enemy.name + ": hp " + enemy.currentHp.ToString("0", CultureInfo.InvariantCulture));
            }
        }
    }
}
