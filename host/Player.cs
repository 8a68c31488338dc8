// The host's stand-in for the player: one command a line, turned into the input the scripts read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every command ends in engine frames, and the changed map, filled by Scenes.Widget and keyed by
/// the widget component, lets the set command run a widget's handler the way its OnValueChanged
/// would.
/// </summary>
public static class Player
{
    // What each widget's OnValueChanged calls in the scene files.
    public static readonly Dictionary<UnityEngine.Object, Action> changed = new Dictionary<UnityEngine.Object, Action>();

    /// <summary>
    /// The first word picks the command and rest joins every word after the second, so "click
    /// Shooter.Method 3" sends Method with rest "3". Commands that change state fall through to the
    /// frame step at the end; wait, screen and unknown commands return before it.
    /// </summary>
    public static void Do(string line)
    {
        // Empty entries are dropped, so extra spaces do not shift the words and a blank line does
        // nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        string rest = string.Join(" ", w.Skip(2));
        switch (w[0])
        {
            case "click":
                string[] target = w[1].Split('.');
                // The target must hold a dot, type name then method; an argument is passed only
                // when a third word exists, converted by Arg to the method's first parameter type.
                Engine.Send(Find(target[0]), target[1], w.Length > 2 ? new[] { Arg(Find(target[0]), target[1], rest) } : new object[0]);
                break;
            case "set":
                Set(w[1], rest);
                break;
            case "level":
                // GameManager survives scene loads, so the level set here is still there when
                // My_Arcade_Mode is built.
                GameManager.Instance.Selected_Level = int.Parse(w[1]);
                SceneManager.LoadScene("My_Arcade_Mode");
                break;
            case "press":
            case "drag":
            case "release":
                // Coordinates are fractions of the screen: "press 0.5 0.25" touches at half the
                // width and a quarter of the height; the flags are true for press and for release,
                // both false for drag.
                Input.Touch(Number(w[1]) * Screen.width, Number(w[2]) * Screen.height, w[0] == "press", w[0] == "release");
                break;
            case "key":
                Input.Key(w[1] == "r" ? KeyCode.R : KeyCode.Escape);
                break;
            case "wait":
                // Seconds become frames by rounding: with a FrameTime of 0.02, "wait 1" runs 50
                // frames, and "wait 0.01" gives 0.5, which Math.Round takes to 0, so it runs none.
                for (int i = 0; i < Math.Round(Number(w[1]) / Engine.FrameTime); i++)
                    Engine.Frame();
                return;
            case "screen":
                Show();
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // One frame for the input; a scene loaded in it gets its first frame too.
        int loads = Engine.loads;
        Engine.Frame();
        if (Engine.loads != loads)
            Engine.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Component Find(string typeName)
    {
        // Searches the whole hierarchy of every root object and takes the first component whose
        // type name, without namespace, matches exactly; no match makes First throw.
        return Engine.objects.Where(go => go.transform.parent == null).SelectMany(go => go.GetComponentsInChildren<Component>())
            .First(c => c.GetType().Name == typeName);
    }

    static object Arg(Component c, string method, string value)
    {
        // The method is found by name alone and needs at least one parameter; for an int parameter
        // the text "5" becomes 5.
        Type type = c.GetType().GetMethod(method).GetParameters()[0].ParameterType;
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static void Set(string field, string value)
    {
        string[] path = field.Split('.');
        Component c = Find(path[0]);
        // The second part names a field holding the widget, for example "set
        // MenuController.sensivitySlider 0.7".
        object widget = c.GetType().GetField(path[1]).GetValue(c);
        if (widget is Slider slider)
            slider.value = Number(value);
        else if (widget is InputField input)
            input.text = value;
        else if (widget is Toggle toggle)
            toggle.isOn = bool.Parse(value);
        else if (widget is Dropdown dropdown)
            dropdown.value = int.Parse(value);
        // The handler runs after the value is written; a widget with none registered is changed
        // silently.
        if (changed.TryGetValue((UnityEngine.Object)widget, out Action call))
            call();
    }

    /// <summary>The scene's name, then each UI object on view with its text or value.</summary>
    static void Show()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy))
        {
            Transform t = go.transform;
            // A UI object is listed only with a parent and a non-zero x scale, so the canvas root
            // is left out; depth counts ancestors between the parent and the root, so a child of
            // the canvas has no indent and each level below adds two spaces.
            if (t is RectTransform && t.parent != null && t.localScale.x != 0f)
            {
                int depth = 0;
                for (Transform p = t.parent; p.parent != null; p = p.parent)
                    depth++;
                Console.WriteLine(new string(' ', 2 * depth) + go.name + Value(go));
            }
            else if (go.GetComponent<Rigidbody>() != null || go.GetComponent<SpriteRenderer>()?.enabled == true)
            {
                Console.WriteLine($"{go.name} at {t.position}");
            }
        }
    }

    static string Value(GameObject go)
    {
        // The first match in this order wins, so an object with both a Text and a Button prints
        // only its text.
        if (go.GetComponent<Text>() != null)
            return ": " + go.GetComponent<Text>().text;
        if (go.GetComponent<InputField>() != null)
            return ": " + go.GetComponent<InputField>().text;
        if (go.GetComponent<Slider>() != null)
            return " = " + go.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture);
        if (go.GetComponent<Dropdown>() != null)
            return " = " + go.GetComponent<Dropdown>().value;
        if (go.GetComponent<Toggle>() != null)
            return go.GetComponent<Toggle>().isOn ? " [on]" : " [off]";
        if (go.GetComponent<Button>() != null)
            return go.GetComponent<Button>().interactable ? " (button)" : " (button, disabled)";
        return "";
    }
}
