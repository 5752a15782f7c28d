using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The typed commands a player's taps come as: wait, call, tap, show, scene, quit.
public static class Host
{
    public static void Start(string dataDir, bool online)
    {
        EngineHost.Reset();
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Application.internetReachability = online
            ? NetworkReachability.ReachableViaLocalAreaNetwork
            : NetworkReachability.NotReachable;
        Scenes.RegisterAll();
        EngineHost.LoadScene("TitleScene");
        EngineHost.Step();
    }

    /// <summary>Runs one command line; false after quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "call":
                    Call(words[1], words.Skip(2).ToArray());
                    EngineHost.Step();
                    break;
                case "tap":
                    Tap(int.Parse(words[1]), int.Parse(words[2]));
                    EngineHost.Step();
                    break;
                case "show":
                    Show(output);
                    break;
                case "scene":
                    EngineHost.LoadScene(words[1]);
                    EngineHost.Step();
                    break;
                case "quit":
                    EngineHost.Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (TargetInvocationException e)
        {
            // the game's own exception: reported and the game goes on, as in Unity
            output.WriteLine("exception: " + e.InnerException);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            output.WriteLine("bad command: " + line + " (" + e.Message + ")");
        }
        catch (Exception e)
        {
            output.WriteLine("exception: " + e);
        }
        return true;
    }

    /// <summary>Invokes a public method of the live component of a type, as a button's onClick does.</summary>
    public static void Call(string target, string[] args)
    {
        var dot = target.LastIndexOf('.');
        if (dot <= 0)
        {
            throw new ArgumentException("expected TYPE.METHOD");
        }
        // TYPE#N: the Nth live one (from 0), as a tap picks one of several buttons
        var name = target.Substring(0, dot).Split('#');
        var type = FindType(name[0]);
        var component = UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(name.Length > 1 ? int.Parse(name[1]) : 0);
        if (component == null)
        {
            throw new ArgumentException("no live " + type.Name);
        }
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == target.Substring(dot + 1))
            .Where(m => args.Length <= m.GetParameters().Length
                && m.GetParameters().Skip(args.Length).All(p => p.IsOptional))
            .OrderBy(m => m.GetParameters().Length)
            .FirstOrDefault();
        if (method == null)
        {
            throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
        }
        var parameters = method.GetParameters();
        var values = new object[parameters.Length];
        for (var i = 0; i < parameters.Length; i++)
        {
            values[i] = i < args.Length ? Parse(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        method.Invoke(component, values);
    }

    /// <summary>Taps a map tile: the tile's OnClick.</summary>
    public static void Tap(int gridNo, int columnNo)
    {
        var tile = UnityEngine.Object.FindObjectsOfType<BaseObjectTileController>()
            .FirstOrDefault(t => t.GridNo == gridNo && t.ColumnNo == columnNo);
        if (tile == null)
        {
            throw new ArgumentException("no tile at " + gridNo + " " + columnNo);
        }
        try
        {
            tile.OnClick();
        }
        catch (Exception e)
        {
            // the game's own exception, told apart from a mistyped command as for call
            throw new TargetInvocationException(e);
        }
    }

    /// <summary>Prints the active texts on screen (path: text) and the open popups.</summary>
    public static void Show(TextWriter output)
    {
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text) && OnScreen(text.transform))
            {
                output.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", " / "));
            }
        }
        foreach (var popup in OpenPopups())
        {
            output.WriteLine("popup: " + popup);
        }
    }

    /// <summary>The popups on screen: active, and not hidden at scale zero.</summary>
    public static List<string> OpenPopups()
    {
        var open = new List<string>();
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            var type = behaviour.GetType();
            if (!type.Name.EndsWith("PopupController") || !behaviour.isActiveAndEnabled)
            {
                continue;
            }
            var panelField = type.GetField("panel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var panel = panelField?.GetValue(behaviour) as Transform ?? behaviour.transform;
            if (OnScreen(panel) && panel.gameObject.activeInHierarchy)
            {
                open.Add(type.Name);
            }
        }
        return open;
    }

    // Not inside a panel shrunk to nothing (a closed popup).
    static bool OnScreen(Transform transform)
    {
        for (var t = transform; t != null; t = t.parent)
        {
            if (t.localScale.x == 0f || t.localScale.y == 0f)
            {
                return false;
            }
        }
        return true;
    }

    static string PathOf(Transform transform)
    {
        var path = transform.name;
        for (var parent = transform.parent; parent != null; parent = parent.parent)
        {
            path = parent.name + "/" + path;
        }
        return path;
    }

    static Type FindType(string name)
    {
        var type = typeof(BaseSceneController).Assembly.GetType(name)
            ?? typeof(UnityEngine.Object).Assembly.GetType("UnityEngine." + name);
        if (type == null || !typeof(Component).IsAssignableFrom(type))
        {
            throw new ArgumentException("no component type " + name);
        }
        return type;
    }

    static object Parse(string word, Type type)
    {
        if (type == typeof(string))
        {
            return word;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, word);
        }
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }
}
