// The console a user drives the player with: one command a line, acting on the active objects
// by name as a tap or a keypress would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Host
{
    /// <summary>
    /// Printed by Execute for an unknown verb and by Program at start; wait and quit are listed,
    /// but Program takes them before Execute is called.
    /// </summary>
    public const string Commands = "show | click NAME [N] | toggle NAME [N] | select NAME VALUE | type NAME TEXT | slide NAME VALUE | link NAME WORD | key escape | pause | resume | load SCENE | wait SECONDS | quit";

    /// <summary>Runs one command; wait and quit are the caller's, as they steer the frame loop.</summary>
    public static void Execute(string line)
    {
        // A split into at most two parts keeps every word after the verb in rest: "type
        // dictionaryInputField big cat" gives the verb type and rest "dictionaryInputField big
        // cat".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "show": Show(); break;
            case "click": Use<Button>(rest, b => b.onClick.Invoke()); break;
            case "toggle": Use<Toggle>(rest, t => t.isOn = !t.isOn); break;
            case "select":
                Use<Dropdown>(First(rest), d =>
                {
                    // A matching option text wins. Otherwise the value is read as an index:
                    // "select selectedClassDD 2" sets value 2 unless an option is titled "2", and
                    // text that is neither throws from int.Parse.
                    int index = d.options.FindIndex(o => o.text == Second(rest));
                    d.value = index >= 0 ? index : int.Parse(Second(rest));
                });
                break;
            case "type": Use<InputField>(First(rest), f => f.text = Second(rest)); break;
            // The invariant culture makes 1.5 read with a dot whatever the machine's locale.
            case "slide": Use<Slider>(First(rest), s => s.value = float.Parse(Second(rest), CultureInfo.InvariantCulture)); break;
            case "link":
                // Any stops at the first active TextPic of that name whose Tap accepts the word;
                // the message shows only when none does, including when no object has the name.
                if (!Named<TextPic>(First(rest)).Any(t => t.Tap(Second(rest))))
                    Console.WriteLine("No link " + rest);
                break;
            case "key":
                if (rest == "escape") Input.Press(KeyCode.Escape);
                else Console.WriteLine("Unknown key " + rest);
                break;
            case "pause": Player.Pause(true); break;
            case "resume": Player.Pause(false); break;
            case "load": Player.Load(rest); break;
            default: Console.WriteLine("Commands: " + Commands); break;
        }
    }

    /// <summary>
    /// This is the name part up to the first space, so select, type, slide and link take names
    /// without spaces, unlike click and toggle.
    /// </summary>
    static string First(string rest) { return rest.Split(' ', 2)[0]; }

    /// <summary>
    /// This is everything after the first space, or "" when there is none.
    /// </summary>
    static string Second(string rest) { return rest.Split(' ', 2).ElementAtOrDefault(1) ?? ""; }

    /// <summary>The T components of the active objects of that name, in scene order.</summary>
    public static IEnumerable<T> Named<T>(string name)
    {
        // The name match is exact and case-sensitive. Objects of that name without a T are
        // dropped, so the index in Use counts only holders of T.
        return Player.LiveObjects().Where(go => go.name == name).Select(go => go.GetComponent<T>()).Where(c => c != null);
    }

    /// <summary>Acts on the Nth active object of that name holding T, as a user can: enabled and interactable.</summary>
    static void Use<T>(string nameAndIndex, Action<T> act) where T : Behaviour
    {
        string[] parts = nameAndIndex.Split(' ');
        int n = 1;
        string name = nameAndIndex;
        // A trailing number is a 1-based index and the rest is the name. "click CloseButton 2"
        // picks the second match, and "click Notification View" is a plain name. An index of 0 or
        // below finds nothing and reports no such object.
        if (parts.Length > 1 && int.TryParse(parts[^1], out int index))
        {
            n = index;
            name = string.Join(" ", parts[..^1]);
        }
        T target = Named<T>(name).ElementAtOrDefault(n - 1);
        // An enabled component on a non-interactable Selectable is refused, as a user's tap would
        // be, and act does not run.
        if (target == null) Console.WriteLine("No " + typeof(T).Name + " named " + nameAndIndex);
        else if (!target.enabled || (target is Selectable s && !s.interactable)) Console.WriteLine(nameAndIndex + " is disabled");
        else act(target);
    }

    static void Show()
    {
        foreach (GameObject go in Player.LiveObjects())
        {
            int depth = 0;
            // Ancestors are counted to indent two spaces a level; a root object gets none.
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            string line = new string(' ', depth * 2) + go.name;
            foreach (Component c in go.GetComponents<Component>()) line += Describe(c);
            Console.WriteLine(line);
        }
    }

    static string Describe(Component c)
    {
        // This is worked out for every component, but only the button, toggle and dropdown cases
        // append it.
        string off = c is Behaviour b && (!b.enabled || (c is Selectable s && !s.interactable)) ? ", disabled" : "";
        switch (c)
        {
            // Newlines are escaped so each object stays on one output line.
            case Text t: return " \"" + t.text.Replace("\n", "\\n") + "\"" + (t.enabled ? "" : " (hidden)");
            case Button _: return " [button" + off + "]";
            case Toggle t: return " [toggle " + (t.isOn ? "on" : "off") + off + "]";
            case Dropdown d: return " [dropdown " + d.value + ": " + string.Join(" | ", d.options.Select(o => o.text)) + off + "]";
            case InputField f: return " [input \"" + f.text + "\"]";
            case Slider sl: return " [slider " + sl.value.ToString(CultureInfo.InvariantCulture) + "]";
            // The line shows the sprite's pixel size when there is a sprite and the colour when it
            // is not plain white.
            case Image i: return " [image" + (i.sprite != null ? " " + i.sprite.rect.width + "x" + i.sprite.rect.height : "") + (i.color == Color.white ? "" : " " + i.color) + (i.enabled ? "" : " hidden") + "]";
            default: return "";
        }
    }
}
