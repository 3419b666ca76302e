// Helpers the scene builders use to make objects as a Unity scene would hold them.
using System.Reflection;
using Manager;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>A scrolling view; the lists go in a child, whose parent the scripts scroll.</summary>
    public static Transform ScrollView(string name, Transform parent)
    {
        return Add<ScrollRect>(name, parent).transform;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static GameObject Prefab(string name)
    {
        return Player.Prefab(new GameObject(name));
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button named after the method it calls on target.</summary>
    public static Button Button(string name, Transform parent, Object target, string method = null)
    {
        Button b = Add<Button>(name, parent);
        b.onClick.AddPersistentListener(target, method ?? name);
        return b;
    }

    /// <summary>A toggle with its label as child 0.</summary>
    public static Toggle Toggle(string name, Transform parent, string label)
    {
        Toggle t = Add<Toggle>(name, parent);
        Text(name + "Label", t.transform, label);
        return t;
    }

    public static Dropdown Dropdown(string name, Transform parent)
    {
        Dropdown d = Add<Dropdown>(name, parent);
        d.captionText = Text("Label", d.transform);
        return d;
    }

    public static Slider Slider(string name, Transform parent, float min, float max, float value)
    {
        Slider s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        s.value = value;
        return s;
    }

    /// <summary>A tutorial hint: an ArrowManager with its bar, text, Bengali image and toggle, and its Stats.</summary>
    public static Stats Arrow(string name, Transform parent, string hint)
    {
        ArrowManager arrow = Add<ArrowManager>(name, parent);
        arrow.content = Add<Image>("Bar", arrow.transform);
        arrow.contentText = Text("Hint", arrow.transform, hint);
        arrow.bengaliContent = Add<Image>("BengaliHint", arrow.transform);
        arrow.switchInBengali = Toggle("InBengali", arrow.transform, "In Bengali");
        var stats = new Stats();
        typeof(Stats).GetField("arrow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(stats, arrow);
        return stats;
    }

    public static readonly Color Green = new Color(0, 0.8f, 0);
}
