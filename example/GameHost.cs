// The host's part: what the player program does around the game. It starts the engine stand-in,
// runs frames, finds controls in the live UI and delivers clicks, typing, checks, tabs and keys,
// and prints the UI tree. The example's command loop and the tests both drive the game through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class GameHost
{
    public const float FrameStep = 0.1f;

    /// <summary>The main view's root, handed to a screen's Create where it takes a GameObject.</summary>
    public GameObject MainView { get { return MainUIHandle.Instance.gameObject; } }

    /// <summary>
    /// Starts the engine with the game's Resources and a data folder, boots the game against the
    /// game server on the given port and runs frames until the login answer has put up the main view.
    /// </summary>
    public GameHost(string dataPath, int serverPort)
    {
        EngineHost.Start(Path.Combine(AppContext.BaseDirectory, "Resources"), dataPath);
        GameBoot.ServerPort = serverPort;
        new GameObject("Boot").AddComponent<GameBoot>();
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while (!GameBoot.LoggedIn && watch.ElapsedMilliseconds < 5000) { Frames(1); System.Threading.Thread.Sleep(2); }
        Settle();
        if (!GameBoot.LoggedIn) throw new InvalidOperationException("no login answer from the game server");
    }

    public void Frames(int count) { for (int i = 0; i < count; i++) EngineHost.Step(FrameStep); }

    /// <summary>
    /// Hands out what the server answers, a frame per message, until the line has been quiet for a
    /// moment (at most a few seconds of real time); game time moves on only by those frames.
    /// </summary>
    public void Settle()
    {
        Frames(1);
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while ((Network.QueuedCount > 0 || Network.MillisecondsSinceTraffic < 100) && watch.ElapsedMilliseconds < 3000)
        {
            if (Network.QueuedCount > 0) Frames(1);
            else System.Threading.Thread.Sleep(2);
        }
        Frames(1);
    }
    public void Wait(float seconds) { EngineHost.Run(seconds, FrameStep); Settle(); }
    public void Shutdown() { EngineHost.Shutdown(); }

    /// <summary>
    /// Calls the static Create of a game class ("Class"), or another static method ("Class.Method"),
    /// passing the main view where a parameter takes a GameObject. Optional parameters left out take
    /// their defaults; a params array takes the remaining words; an ItemProperty is given by item id.
    /// </summary>
    public object Open(string className, params string[] args)
    {
        string[] names = className.Split('.');
        string methodName = names.Length > 1 ? names[1] : "Create";
        Type type = typeof(GameScriptProxy).Assembly.GetType(names[0]) ?? throw new ArgumentException("no class " + names[0]);
        MethodInfo create = type.GetMethods(BindingFlags.Static | BindingFlags.Public)
            .Where(m => m.Name == methodName && Takes(m, args.Length))
            .FirstOrDefault() ?? throw new ArgumentException(className + " has no " + methodName + " for " + args.Length + " arguments");
        int next = 0;
        object[] values = create.GetParameters().Select(p => p.ParameterType == typeof(GameObject) ? MainView
            : p.ParameterType == typeof(dfControl) ? MainView.GetComponent<dfControl>()
            : p.IsDefined(typeof(ParamArrayAttribute)) ? args.Skip(next).ToArray<object>()
            : next >= args.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[next++])
            : p.ParameterType == typeof(ItemProperty) ? GameData.itemList[long.Parse(args[next++])]
            : Convert.ChangeType(args[next++], p.ParameterType)).ToArray();
        object result = create.Invoke(null, values);
        Settle();
        return result;
    }

    static bool Takes(MethodInfo m, int count)
    {
        ParameterInfo[] ps = m.GetParameters().Where(p => p.ParameterType != typeof(GameObject) && p.ParameterType != typeof(dfControl)).ToArray();
        bool rest = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute));
        return count >= ps.Count(p => !p.IsOptional && !p.IsDefined(typeof(ParamArrayAttribute))) && (rest || count <= ps.Length);
    }

    /// <summary>
    /// The visible control whose name or path ends with the given name or path; the newest wins,
    /// or with "#n" after it the n-th in the tree's order (1 up), for rows of the same name.
    /// </summary>
    public dfControl Find(string nameOrPath)
    {
        int hash = nameOrPath.LastIndexOf('#');
        int nth = hash > 0 ? int.Parse(nameOrPath.Substring(hash + 1)) : 0;
        string name = hash > 0 ? nameOrPath.Substring(0, hash) : nameOrPath;
        List<dfControl> found = new List<dfControl>();
        foreach (GameObject root in EngineHost.Roots())
            foreach (dfControl c in root.GetComponentsInChildren<dfControl>())
                if (c.IsVisible && (c.name == name || PathOf(c.transform).EndsWith("/" + name)))
                    found.Add(c);
        if (found.Count == 0 || nth > found.Count) throw new ArgumentException("no visible control " + nameOrPath);
        return nth > 0 ? found[nth - 1] : found[found.Count - 1];
    }
    public T Find<T>(string nameOrPath) where T : dfControl { return (T)Find(nameOrPath); }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    public void Click(string nameOrPath) { Find(nameOrPath).DoClick(); Settle(); }
    public void Type(string nameOrPath, string text) { Find<dfTextbox>(nameOrPath).Text = text; Settle(); }
    public void Check(string nameOrPath) { dfCheckbox box = Find<dfCheckbox>(nameOrPath); box.IsChecked = !box.IsChecked; Settle(); }
    public void Tab(string nameOrPath, int index) { Find<dfTabstrip>(nameOrPath).SelectedIndex = index; Settle(); }
    public void Scroll(string nameOrPath, float y) { Find<dfScrollPanel>(nameOrPath).ScrollPosition = new Vector2(0f, y); Settle(); }
    /// <summary>Presses the key: it is down in the second frame, and what that opens starts in the third.</summary>
    public void Key(KeyCode key) { EngineHost.PressKey(key); Frames(3); }

    /// <summary>The live UI tree: active objects and visible controls with their text, sprite and checked state.</summary>
    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in EngineHost.Roots()) Print(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf) return;
        dfControl control = go.GetComponent<dfControl>();
        if (control != null && !control.IsVisible) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        if (control != null) sb.Append(" [").Append(control.GetType().Name).Append(']');
        string text = (control as dfLabel)?.Text ?? (control as dfButton)?.Text ?? (control as dfTextbox)?.Text ?? (control as dfRichTextLabel)?.Text;
        if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text).Append('"');
        if (control is dfSprite sprite && !string.IsNullOrEmpty(sprite.SpriteName)) sb.Append(" sprite=").Append(sprite.SpriteName);
        if (control is dfCheckbox box) sb.Append(box.IsChecked ? " [x]" : " [ ]");
        sb.AppendLine();
        foreach (Transform child in t) Print(child, depth + 1, sb);
    }
}
